/*
 * Keeps the agent updated from an XML config fetched over the web. Start announces a check, queues
 * one config read on a background thread and arms a timer that runs Check each interval. Each read
 * compares the config's version with the current one. It then reports no update, raises
 * UpgradePrompt, or calls Upgrade directly. Upgrade downloads the installer to the temp folder on
 * its own thread, starts the updater app with the installer's path, and raises ClosingApplication.
 * _installerUrl is shared state: every read overwrites it, so Upgrade uses the address from the
 * latest read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using log4net;

namespace SoltaroAgentAutoUpdater
{
    /// <summary>
    /// Carries no data; the event itself is the message.
    /// </summary>
    public class CloseApplicationEventHandlerArgs : EventArgs
    {
    }

    /// <summary>
    /// Checks the update config (&lt;version&gt; and the installer's &lt;url&gt;) when started and
    /// then at each interval, and upgrades through the updater app. Events are raised on the
    /// checking thread.
    /// </summary>
    public class AutoUpdater
    {
        private static readonly ILog Log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "auto_updater".PadRight(20));

        public event EventHandler CheckingUpdate;
        public event EventHandler NoUpdateAvailable;
        public event EventHandler UpgradePrompt;
        public event EventHandler UpgradeStarted;
        public event EventHandler DownloadCompleted;
        public event EventHandler UpgradeCancelled;
        public event EventHandler<CloseApplicationEventHandlerArgs> ClosingApplication;

        private readonly Version _currentVersion;
        private readonly int _checkIntervalSeconds;
        private readonly string _configUrl;
        private readonly string _updaterApp;
        private readonly string _installerName;
        private readonly IWebProxy _proxy;
        private readonly bool _upgradeWithoutPrompt;
        private Timer _timer;
        private string _installerUrl;
        private bool _paused;

        public AutoUpdater(Version currentVersion, int checkIntervalSeconds, string configUrl, string updaterApp,
            string installerName, IWebProxy proxy, bool upgradeWithoutPrompt)
        {
            _currentVersion = currentVersion;
            _checkIntervalSeconds = checkIntervalSeconds;
            _configUrl = configUrl;
            _updaterApp = updaterApp;
            _installerName = installerName;
            _proxy = proxy;
            _upgradeWithoutPrompt = upgradeWithoutPrompt;
        }

        public void Start()
        {
            Log.Info("AU|Start|" + _configUrl);
            // The first check is announced on the caller's thread. The config is read on a worker
            // thread that starts once the caller's message loop runs, so that its events find the
            // window ready.
            CheckingUpdate?.Invoke(this, EventArgs.Empty);
            SendOrPostCallback read = state => new Thread(ReadConfig) { IsBackground = true, Name = "auto_updater" }.Start();
            if (SynchronizationContext.Current != null)
                SynchronizationContext.Current.Post(read, null);
            else
                read(null);
            TimeSpan interval = TimeSpan.FromSeconds(_checkIntervalSeconds);
            // The first tick comes after one full interval, since Start has already queued the
            // first read.
            _timer = new Timer(state => Check(), null, interval, interval);
        }

        /// <summary>
        /// Pauses the periodic check; true lets it run again.
        /// </summary>
        public void PauseAutoUpdate(bool resume)
        {
            Log.Info("AU|PauseAutoUpdate|resume:" + resume);
            // Pausing only affects timer ticks; the read queued by Start and a check already
            // running still go ahead.
            _paused = !resume;
        }

        private void Check()
        {
            // A paused tick also skips the CheckingUpdate event.
            if (_paused)
                return;
            CheckingUpdate?.Invoke(this, EventArgs.Empty);
            ReadConfig();
        }

        private void ReadConfig()
        {
            Version available;
            try
            {
                using (var client = new WebClient { Proxy = _proxy })
                {
                    // Expects a root with <version> and <url> children. A missing <version>
                    // throws, which is caught and reported as no update; a missing <url> leaves
                    // _installerUrl null.
                    XElement config = XElement.Parse(client.DownloadString(_configUrl));
                    available = Version.Parse(config.Element("version").Value.Trim());
                    _installerUrl = config.Element("url")?.Value.Trim();
                }
            }
            catch (Exception ex)
            {
                Log.Error("AU|ConfigFailed|" + _configUrl + "|" + ex.Message);
                NoUpdateAvailable?.Invoke(this, EventArgs.Empty);
                return;
            }

            Log.Info("AU|Config|available:" + available + "|current:" + _currentVersion);
            // Versions compare component by component, so 1.10.0 is newer than 1.9.0. Unset
            // components count as lower, so a config version "1.2" is older than a current 1.2.0.
            if (available <= _currentVersion)
                NoUpdateAvailable?.Invoke(this, EventArgs.Empty);
            else if (_upgradeWithoutPrompt)
                Upgrade();
            else
                UpgradePrompt?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Downloads the installer and hands it to the updater app, then asks the agent to close.
        /// </summary>
        public void Upgrade()
        {
            UpgradeStarted?.Invoke(this, EventArgs.Empty);
            new Thread(() =>
            {
                try
                {
                    // Always the same file in the temp folder; DownloadFile overwrites an earlier
                    // copy.
                    string installerPath = Path.Combine(Path.GetTempPath(), _installerName);
                    using (var client = new WebClient { Proxy = _proxy })
                        client.DownloadFile(_installerUrl, installerPath);
                    Log.Info("AU|Downloaded|" + installerPath);
                    DownloadCompleted?.Invoke(this, EventArgs.Empty);

                    string updater = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _updaterApp);
                    // The updater is looked up next to the running app. Its argument is quoted so
                    // that a temp path with spaces arrives as one argument.
                    Process.Start(new ProcessStartInfo(updater, "\"" + installerPath + "\"")
                    {
                        UseShellExecute = false,
                        WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
                    });
                    Log.Info("AU|UpdaterStarted|" + updater + "|" + installerPath);
                    // Raised only after the updater process has been started.
                    ClosingApplication?.Invoke(this, new CloseApplicationEventHandlerArgs());
                }
                catch (Exception ex)
                {
                    Log.Error("AU|UpgradeFailed|" + _installerUrl + "|" + ex.Message);
                    // Any failure here, including a null installer URL, a failed download or a
                    // failed launch, ends with UpgradeCancelled.
                    UpgradeCancelled?.Invoke(this, EventArgs.Empty);
                }
            }) { IsBackground = true, Name = "auto_updater_upgrade" }.Start();
        }
    }
}
