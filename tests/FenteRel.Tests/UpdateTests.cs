/*
 * Exercises the update banner's buttons and the proxy settings that feed the updater. Most tests
 * start from WithBanner, which opens an agent offered version 9.0.0 and waits until the banner has
 * finished sliding in. Installer files are placed in Agent.Updates for the agent to download.
 * Results are read back from the temp folder and from Agent.Log, and the proxy test reaches
 * private fields through Agent.Field.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RemoteDesktopClient;
using SoltaroAgentAutoUpdater;
using Xunit;

namespace FenteRel.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// The caller owns the returned agent and must dispose it.
        /// </summary>
        private static Agent WithBanner()
        {
            var agent = new Agent(new string[0], false, "9.0.0");
            Agent.Eventually(() => agent.Visible("pnlUpdateBanner"));
            // The banner slides in over 400 ms, pumping messages as it goes.
            Thread.Sleep(1000);
            return agent;
        }

        [Fact]
        public void RemindLaterHidesTheBanner()
        {
            using (Agent agent = WithBanner())
            {
                agent.Click("btnRemindLater");
                Assert.False(agent.Visible("pnlUpdateBanner"));
                // After Remind Later, the form's maximum size is back to 365 by 600.
                Assert.Equal(new System.Drawing.Size(365, 600), agent.OnUi(() => agent.Form.MaximumSize));
                Assert.True(agent.Visible("pnlLogin"));
            }
        }

        [Fact]
        public void UpdateDownloadsTheInstallerStartsTheUpdaterAndExits()
        {
            // A fresh GUID gives installer bytes unique to this run, so the later byte comparison
            // can't match a leftover file.
            byte[] installer = Guid.NewGuid().ToByteArray();
            File.WriteAllBytes(Path.Combine(Agent.Updates, "RemoteDesktop_Agent_Installer.exe"), installer);
            string downloaded = Path.Combine(Path.GetTempPath(), "RemoteDesktop_Agent_Installer.exe");
            // Removes any earlier download so that the byte check can't pass on stale data.
            File.Delete(downloaded);
            using (Agent agent = WithBanner())
            {
                agent.Click("btnUpdate");
                Assert.True(agent.WaitEnded(15000));
                Assert.Equal(installer, File.ReadAllBytes(downloaded));
                // The log line shows that the updater executable next to the test binaries was
                // started with the downloaded installer's path.
                Assert.Contains("AU|UpdaterStarted|" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "remotedesktop-agent-AutoUpdate-App.exe") + "|" + downloaded, Agent.Log());
            }
        }

        [Fact]
        public void MissingInstallerCancelsTheUpgrade()
        {
            using (Agent agent = WithBanner())
            {
                // The file is deleted after the banner is up, so the update is still offered but
                // the download finds nothing.
                File.Delete(Path.Combine(Agent.Updates, "RemoteDesktop_Agent_Installer.exe"));
                agent.Click("btnUpdate");
                Assert.True(agent.Visible("pnlUpgrading"));
                Agent.Eventually(() => !agent.Visible("pnlUpgrading"));
                // The agent keeps running, so WaitEnded times out after 1000 ms and returns false.
                Assert.False(agent.WaitEnded(1000));
            }
        }

        [Fact]
        public void ProxySettingsSetTheProxyThatTheUpdaterGets()
        {
            using (var agent = new Agent(new string[0], service: false))
            {
                // ClickLater doesn't wait for the click, so the test can go on to fetch the dialog
                // the button opens with OpenForm.
                agent.ClickLater("btnProxySettings");
                ProxySettings settings = agent.OpenForm<ProxySettings>();
                // The dialog's controls are private fields, so they are reached through Field and
                // are set and clicked on the UI thread.
                agent.OnUi(() =>
                {
                    Agent.Field<TextBox>(settings, "txtAddress").Text = "proxy.example";
                    Agent.Field<NumericUpDown>(settings, "nudPort").Value = 3128;
                    Agent.Field<Button>(settings, "btnSave").PerformClick();
                });
                // Saving stores proxy_address and proxy_port as keys, with the port held as the
                // text 3128.
                Agent.Eventually(() => Agent.Key("proxy_port") == "3128");
                Assert.Equal("proxy.example", Agent.Key("proxy_address"));
            }
            // A second agent, started with those keys already stored, checks that the updater
            // picks them up at start.
            using (var agent = new Agent(new string[0], false, "1.0.0", "proxy_address", "proxy.example", "proxy_port", "3128"))
            {
                var proxy = Agent.Field<WebProxy>(agent.Get<AutoUpdater>("_autoUpdater"), "_proxy");
                // The address and port are joined into an http URI that ends with a slash.
                Assert.Equal(new Uri("http://proxy.example:3128/"), proxy.Address);
            }
        }
    }
}
