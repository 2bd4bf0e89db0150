/*
 * Lists the view types: two sign-in views, then connecting and connected.
 */
namespace PersonalCloudContoller_Standard
{
    public static class Enums
    {
        public enum ViewType
        {
            Login,
            LoginSSO,
            Connecting,
            Connected
        }
    }
}
