using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using BraveRen;
using RemoteDesktopClient;
using Xunit;

namespace FenteRel.Tests
{
    public class RemoteAccessTests
    {
        private static Agent Registered()
        {
            var agent = new Agent(new string[0], true, "1.0.0", "isr", "1", "agt", "token", "agun", "user-1", "email", "ann@example.com", "enableaccess", "1");
            Agent.Eventually(() => agent.Visible("pnlConnected") && !agent.Visible("pnlGLoading"));
            return agent;
        }

        [Fact]
        public void BeingAccessedShowsWhoInABarThatNotBeingAccessedCloses()
        {
            using (Agent agent = Registered())
            {
                agent.Send("BeingAccess|carol@example.com");
                BeingAccessedNotification bar = agent.OpenForm<BeingAccessedNotification>();
                // The bar must stay above other windows.
                Assert.True(agent.OnUi(() => bar.TopMost));
                // The first bar goes on after the user's name with a longer sentence, so only its
                // start is compared.
                Assert.StartsWith("carol@example.com is accessing this computer. You can turn", agent.OnUi(() => Agent.Field<Label>(bar, "lblMessage").Text));
                Assert.Equal("0", Agent.Key("accessAck"));

                agent.Send("BeingAccess|dave@example.com");
                // A second BeingAccess line replaces the bar with a new form rather than updating
                // it, and Single() also fails if two bars are open at once.
                Agent.Eventually(() => agent.OnUi(() => Application.OpenForms.OfType<BeingAccessedNotification>().Single() != bar));
                bar = agent.OpenForm<BeingAccessedNotification>();
                // The whole text is compared here, so the replacing bar has no "You can turn"
                // sentence.
                Assert.Equal("dave@example.com is accessing this computer", agent.OnUi(() => Agent.Field<Label>(bar, "lblMessage").Text));

                agent.Send("NotBeingAccess|dave@example.com");
                // NotBeingAccess must leave no bar open at all.
                Agent.Eventually(() => agent.OnUi(() => !Application.OpenForms.OfType<BeingAccessedNotification>().Any()));
            }
        }

        [Theory]
        [InlineData("btnConfirmAction", true)]
        [InlineData("timeout", true)]
        [InlineData("btnCancelAction", false)]
        public void RestartRequestIsConfirmedByRestartOrTimeoutOnly(string answer, bool confirmed)
        {
            using (Agent agent = Registered())
            {
                agent.Send("RestartRequested");
                RestartPrompt prompt = agent.OpenForm<RestartPrompt>();
                // For the timeout row, no button is pressed; the private countdown field
                // timeRemaining is set to 1 so the prompt closes by running out.
                if (answer == "timeout")
                    agent.OnUi(() => typeof(RestartPrompt).GetField("timeRemaining", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(prompt, 1));
                else
                    agent.OnUi(() => Agent.Field<Button>(prompt, answer).PerformClick());
                Agent.Eventually(() => agent.OnUi(() => !Application.OpenForms.OfType<RestartPrompt>().Any()));
                // In the cancel row there is no line to wait for, so a fixed pause gives any
                // ConfirmRestart time to reach the service before its absence is asserted.
                Thread.Sleep(1000);
                Assert.Equal(confirmed, agent.Output().Contains("agent: ConfirmRestart"));
            }
        }

        [Fact]
        public void AccessIsDisabledAndEnabledFromTheWindowAndTheTray()
        {
            // Keeps the starting folder so that it can be set back once the agent is disposed.
            string folder = Environment.CurrentDirectory;
            // As at autostart, the agent runs from another working folder than its own.
            Environment.CurrentDirectory = Path.GetTempPath();
            using (Agent agent = Registered())
            {
                // Reads notifyIcon1's icon on the UI thread at each call, so every comparison sees
                // the icon shown at that moment.
                Func<System.Drawing.Icon> trayIcon = () => agent.OnUi(() => agent.Get<NotifyIcon>("notifyIcon1").Icon);
                agent.Click("rbEnableDisableAccess");
                Agent.Eventually(() => agent.Text("lblReadyToConnectStatus") == "     Access is Disabled");
                Assert.Contains("agent: DisableAccess", agent.Output());
                System.Drawing.Icon offline = trayIcon();
                agent.Click("tsmPauseAccess");
                Agent.Eventually(() => agent.Text("lblReadyToConnectStatus") == "     Ready to Connect");
                Assert.Contains("agent: EnableAccess", agent.Output());
                // When access is enabled, the tray shows the very same Icon object as the window.
                Assert.Same(agent.Form.Icon, trayIcon());
                agent.Click("rbEnableDisableAccess");
                Agent.Eventually(() => agent.Text("lblReadyToConnectStatus") == "     Access is Disabled");
                // Disabling a second time must give back the same icon object captured at the
                // first disable, not a newly loaded one.
                Assert.Same(offline, trayIcon());
            }
            Environment.CurrentDirectory = folder;
        }

        [Fact]
        public void FailedStartRetryOpensThePathSettingsThatStoreThePath()
        {
            using (Agent agent = Registered())
            {
                agent.Send("FailedToStart|the folder /srv/remote does not exist");
                // The failure dialog is found by its title, because it is a plain Form and not a
                // form type of its own.
                Form message = agent.OpenForm<Form>(f => f.Text == "RemoteDesktop Agent Failed to start");
                agent.OnUi(() => message.Controls.OfType<Button>().Single(b => b.Text == "Retry").PerformClick());
                LocalPathMapping paths = agent.OpenForm<LocalPathMapping>();
                agent.OnUi(() =>
                {
                    Agent.Field<TextBox>(paths, "txtPath").Text = "/srv/remote-files";
                    Agent.Field<Button>(paths, "btnSave").PerformClick();
                });
                // Saving in the path settings must store the typed path under local_path.
                Agent.Eventually(() => Agent.Key("local_path") == "/srv/remote-files");
            }
        }

        [Theory]
        [InlineData(5, "1", true, "5 days left")]
        [InlineData(-1, "0", true, "Licence expired")]
        [InlineData(null, "0", true, "Licence expired")]
        [InlineData(30, "0", false, null)]
        public void LicenceStatusSetsTheTicker(int? daysLeft, string onTrial, bool ticker, string text)
        {
            // Rows trace as follows: 5 days ahead on trial shows "5 days left"; one day ago, or no
            // date at all, shows "Licence expired" and sets _limitReached; 30 days ahead and not
            // on trial hides the ticker.
            using (Agent agent = Registered())
            {
                string expiry = daysLeft == null ? "" : DateTime.Today.AddDays(daysLeft.Value).ToString("yyyy-MM-dd");
                agent.Send("LicStatus|" + expiry + "|" + onTrial);
                // Lines arrive in order on one connection, so once the email label shows this
                // address, the LicStatus line sent before it has been handled.
                agent.Send("EmailUpdated|licence@example.com");
                Agent.Eventually(() => agent.Text("lblEmailAddress") == "licence@example.com");
                Assert.Equal(ticker, agent.Visible("pnlTrailExpirationTicker"));
                // _limitReached is true only in the rows that expect "Licence expired".
                Assert.Equal(text == "Licence expired", agent.Get<bool>("_limitReached"));
                if (ticker)
                    Assert.Equal(text, agent.Text("lblLicRemainingDays"));
            }
        }

        [Fact]
        public void LicenceMessagesWhileHiddenGrowTheWindowOnceForTheTicker()
        {
            using (var agent = new Agent(new[] { "minimized" }))
            {
                // This is the window's height before any licence line arrives.
                int height = agent.OnUi(() => agent.Form.Height);
                foreach (int days in new[] { 5, 6, 7 })
                    agent.Send("LicStatus|" + DateTime.Today.AddDays(days).ToString("yyyy-MM-dd") + "|1");
                // The last of the three lines, 7 days, must be the one shown.
                Agent.Eventually(() => agent.Text("lblLicRemainingDays") == "7 days left");
                agent.Click("tsm_open");
                // The window grows by 88 exactly once, not once for each of the three licence
                // lines received while it was hidden.
                Assert.Equal(height + 88, agent.OnUi(() => agent.Form.Height));
                Assert.True(agent.Visible("pnlTrailExpirationTicker"));

                agent.Send("LicStatus|" + DateTime.Today.AddDays(30).ToString("yyyy-MM-dd") + "|0");
                // A licence 30 days ahead that is not on trial hides the ticker and shrinks the
                // window back to its first height.
                Agent.Eventually(() => agent.OnUi(() => agent.Form.Height) == height);
                Assert.False(agent.Visible("pnlTrailExpirationTicker"));
            }
        }

        [Fact]
        public void LicenceCheckShowsTheLimitOnceTheStoredEndDatePasses()
        {
            using (var agent = new Agent(new string[0], service: false))
            {
                // DateTime.MinValue is no end date; only a date before today has passed.
                foreach (DateTime end in new[] { DateTime.MinValue, DateTime.Today, DateTime.Today.AddDays(-1) })
                {
                    // Each pass first checks that the previous end date left the limit off.
                    // MinValue is checked at the second pass and Today at the third; only
                    // yesterday turns it on, which is checked after the loop.
                    Assert.False(agent.Get<bool>("_limitReached"));
                    agent.OnUi(() =>
                    {
                        // Sets the private _licExp and then raises _licCheckTimer's protected
                        // OnTick by reflection, so the check runs at once instead of waiting for
                        // the timer.
                        typeof(Form1).GetField("_licExp", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(agent.Form, end);
                        typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(agent.Get<System.Windows.Forms.Timer>("_licCheckTimer"), new object[] { EventArgs.Empty });
                    });
                }
                Assert.True(agent.Get<bool>("_limitReached"));
                Assert.True(agent.Visible("pnlTrailExpirationTicker"));
                Assert.Equal("Licence expired", agent.Text("lblLicRemainingDays"));
                Assert.StartsWith("Your RemoteDesktop licence has ended.", agent.Text("lblLicExpireMsg"));
            }
        }

        [Fact]
        public void FailedStartCancelEndsTheAgent()
        {
            var output = new List<string>();
            Process service = Agent.StartStandIn(48101, output);
            // The child agent gets the tests' settings, so it talks only to their stand-ins.
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenteRel.exe.config"), true);
            Agent.WriteUpdateConfig("1.0.0");
            Process agent = Process.Start(new ProcessStartInfo("mono", "FenteRel.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false
            });
            try
            {
                Agent.Eventually(() => { lock (output) return output.Contains("agent connected"); });
                service.StandardInput.WriteLine("FailedToStart|the folder /srv/remote does not exist");
                Thread.Sleep(3000);
                // The failure message alone must not end the agent; only the answer to its prompt
                // does.
                Assert.False(agent.HasExited);
                // Escape answers the prompt with Cancel.
                Process.Start("xdotool", "key Escape").WaitForExit();
                Assert.True(agent.WaitForExit(10000));
                // Cancelling must end the agent normally, with exit code 0.
                Assert.Equal(0, agent.ExitCode);
            }
            finally
            {
                // Both processes are stopped even when an assertion fails, so that none is left
                // running.
                if (!agent.HasExited)
                    agent.Kill();
                service.Kill();
            }
        }
    }
}
