/*
 * Holds the event arguments for agent service messages: registration carries the machine's display
 * name and email, and access carries a user name. ToString gives each back in the same "|" form as
 * the service's message lines.
 */
using System;

namespace SoltaroControllerLiberary.InterfaceAppServiceMessage
{
    public class RegisterEventArgs : EventArgs
    {
        public string MachineDisplayName { get; }
        public string EmailAddress { get; }

        public RegisterEventArgs(string machineDisplayName, string emailAddress)
        {
            MachineDisplayName = machineDisplayName;
            EmailAddress = emailAddress;
        }

        public override string ToString()
        {
            return MachineDisplayName + "|" + EmailAddress;
        }
    }

    /// <summary>
    /// Used both when access starts and when it ends.
    /// </summary>
    public class BeingAccessEventArgs : EventArgs
    {
        /// <summary>
        /// Who is accessing this computer.
        /// </summary>
        public string UserName { get; }

        public BeingAccessEventArgs(string userName)
        {
            UserName = userName;
        }

        public override string ToString()
        {
            return UserName;
        }
    }
}
