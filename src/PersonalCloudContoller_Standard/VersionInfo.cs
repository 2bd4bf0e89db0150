/*
 * Holds a fixed version string and a display flag as compile-time constants.
 */
namespace PersonalCloudContoller_Standard
{
    public static class VersionInfo
    {
        public const string Ver = "1.0.0";
        public const bool Display = true;
    }
}
