using System;

namespace PersonalCloudController_Standard
{
    public class UpdateDisplayNameEventArgs : EventArgs
    {
        public string DisplayName { get; }
        public string Email { get; }

        public UpdateDisplayNameEventArgs(string displayName, string email)
        {
            DisplayName = displayName;
            Email = email;
        }

        public override string ToString()
        {
            return DisplayName + "|" + Email;
        }
    }

    public class NotRegisteredEventArgs : EventArgs
    {
        public string Reason { get; }
        /// <summary>
        /// True when the service removed this agent, so the stored registration must go too.
        /// </summary>
        public bool Unenrolled { get; }

        public NotRegisteredEventArgs(string reason, bool unenrolled)
        {
            Reason = reason;
            Unenrolled = unenrolled;
        }
    }

    public class LicInfoEventArgs : EventArgs
    {
        public DateTime? Lic_Exp { get; set; }
        /// <summary>
        /// "1" while the account is on trial.
        /// </summary>
        public string On_trial { get; set; }

        public override string ToString()
        {
            return "|lic_exp:" + Lic_Exp?.ToString("yyyy-MM-dd") + "|on_trial:" + On_trial;
        }
    }
}
