/*
 * Drives the agent's main window through its start-up paths and checks which panels, labels and
 * menu texts it shows. Each test builds an Agent from command-line arguments, a service flag, an
 * optional version string and name/value pairs of stored settings that Key can later read back.
 * Because the form updates on its own, each test waits with Eventually before asserting. Text,
 * Visible and OnUi read control state on the UI thread. Service messages are sent as Name or
 * Name|value strings, and the agent is disposed when its using block ends.
 */
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FenteRel.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnSignInWithoutServiceAndShowsTheUpdateCheck()
        {
            // Creates the Run key first so the test can open it later and read the value the agent
            // writes; without the key, OpenSubKey could return null.
            Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run").Close();
            using (var agent = new Agent(new string[0], service: false))
            {
                // The up-to-date text must appear while the upgrading panel is still showing,
                // which proves the update check ran before the panel hides.
                Agent.Eventually(() => agent.Text("lblUpdateStatus") == "RemoteDesktop Agent is up to date" && agent.Visible("pnlUpgrading"));
                Agent.Eventually(() => !agent.Visible("pnlUpgrading"));
                Assert.True(agent.Visible("pnlLogin"));
                Assert.False(agent.Visible("pnlConnected"));
                // Start-up at sign-in is stored as the executable path plus the minimized
                // argument, the same argument the tray test passes.
                using (RegistryKey run = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
                    Assert.Equal(Application.ExecutablePath + " minimized", run.GetValue("remotedesktop-agent"));
            }
        }

        [Fact]
        public void ServiceMessagesDriveTheConnectedView()
        {
            // After the version, the arguments are name/value pairs; isr set to 1 with a token,
            // user and email makes the agent open on the connected view.
            using (var agent = new Agent(new string[0], true, "1.0.0", "isr", "1", "agt", "token", "agun", "user-1", "email", "ann@example.com", "agdn", "Office PC"))
            {
                Agent.Eventually(() => agent.Visible("pnlConnected") && !agent.Visible("pnlGLoading"));
                Assert.Equal("Office PC", agent.Text("lblMachineName"));
                Assert.Equal("ann@example.com", agent.Text("lblEmailAddress"));
                // The status texts begin with five spaces, and the asserts must match them
                // exactly.
                Assert.Equal("     Ready to Connect", agent.Text("lblReadyToConnectStatus"));

                agent.Send("AccessDisabled");
                Agent.Eventually(() => agent.Text("lblReadyToConnectStatus") == "     Access is Disabled");
                // The menu item is read on the UI thread through OnUi, and its label always offers
                // the opposite of the current access state.
                Assert.Equal("Enable Remote Access", agent.OnUi(() => agent.Get<ToolStripMenuItem>("tsmPauseAccess").Text));
                agent.Send("AccessEnabled");
                Agent.Eventually(() => agent.Text("lblReadyToConnectStatus") == "     Ready to Connect");
                Assert.Equal("Disable Remote Access", agent.OnUi(() => agent.Get<ToolStripMenuItem>("tsmPauseAccess").Text));

                agent.Send("MachineNameUpdated|Home PC");
                agent.Send("EmailUpdated|ann@work.example.com");
                Agent.Eventually(() => agent.Text("lblMachineName") == "Home PC" && agent.Text("lblEmailAddress") == "ann@work.example.com");

                // A dropped link with the registration and access still on record waits busy.
                agent.StopService();
                Agent.Eventually(() => agent.Visible("pnlGLoading"));
            }
        }

        [Fact]
        public void UnenrolledShowsSignInWithTheReasonAndClearsTheRegistration()
        {
            // Uses the same registration as above but without agdn, so no machine name is stored.
            using (var agent = new Agent(new string[0], true, "1.0.0", "isr", "1", "agt", "token", "agun", "user-1", "email", "ann@example.com"))
            {
                Agent.Eventually(() => agent.Visible("pnlConnected"));
                agent.Send("Unenrolled|This computer was removed from your account");
                Agent.Eventually(() => agent.Visible("pnlLogin"));
                Assert.True(agent.Visible("pnlLoginFailed"));
                // Unenrolling writes isr back to 0 straight away.
                Assert.Equal("0", Agent.Key("isr"));
                // The stand-in reports the cleared key as not registered, with no reason.
                Agent.Eventually(() => agent.Output().Contains("service: NotRegistered|"));
                // The pause gives the NotRegistered reply time to be handled, so the asserts below
                // confirm that it leaves the unenroll reason and the cleared agt and email values
                // unchanged.
                Thread.Sleep(500);
                Assert.Equal("This computer was removed from your account", agent.Text("lblLoginFailedError"));
                Assert.Equal("", Agent.Key("agt"));
                Assert.Equal("", Agent.Key("email"));
            }
        }

        [Fact]
        public void MinimizedStaysInTheTrayUntilOpenAndExitEndsTheAgent()
        {
            // The minimized argument starts the agent hidden, with only the tray menu reachable.
            using (var agent = new Agent(new[] { "minimized" }, service: false))
            {
                Agent.Eventually(() => !agent.Visible("pnlUpgrading"));
                Assert.False(agent.OnUi(() => agent.Form.Visible));
                agent.Click("tsm_open");
                Assert.True(agent.OnUi(() => agent.Form.Visible));
                // Closing the form hides it without disposing it, so the tray's open item can show
                // the same form again.
                agent.OnUi(() => agent.Form.Close());
                Assert.False(agent.OnUi(() => agent.Form.Visible || agent.Form.IsDisposed));
                agent.Click("tsm_open");
                Assert.True(agent.OnUi(() => agent.Form.Visible));
                // The exit item ends the agent, and WaitEnded allows up to 10000 ms for that to
                // happen.
                agent.Click("exitToolStripMenuItem");
                Assert.True(agent.WaitEnded(10000));
            }
        }

        [Fact]
        public void NewerUpdateShowsTheBannerAndAnUnreadableConfigLetsTheStartGoOn()
        {
            // An offered version of 9.0.0 counts as newer, so the update banner appears.
            using (var agent = new Agent(new string[0], false, "9.0.0"))
            {
                Agent.Eventually(() => agent.Visible("pnlUpdateBanner"));
                // The banner slides in over 400 ms, pumping messages as it goes.
                Thread.Sleep(1000);
            }
            // A version string that can't be parsed is treated as no update, so the check still
            // reports up to date and start-up goes on to sign-in.
            using (var agent = new Agent(new string[0], false, "not a version"))
            {
                Agent.Eventually(() => agent.Text("lblUpdateStatus") == "RemoteDesktop Agent is up to date");
                Agent.Eventually(() => !agent.Visible("pnlUpgrading"));
                Assert.False(agent.Visible("pnlUpdateBanner"));
                Assert.True(agent.Visible("pnlLogin"));
            }
        }
    }
}
