namespace PersonalCloudController_Standard
{
    public static class Controller
    {
        /// <summary>
        /// The machine's display name as the service last reported it.
        /// </summary>
        public static string MachineDisplayName { get; set; }
    }
}
