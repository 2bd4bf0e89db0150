/*
 * Hosts the agent's tray window and keeps it in step with a background agent service and an
 * auto-updater. The constructor reads saved state from the agent's registry key, subscribes to the
 * service client's and updater's events, then starts both. Their events can arrive on any thread,
 * so each UI method that touches controls re-enters itself through Invoke (BeginInvoke for the
 * upgrade status) before changing panels. Window height is shared between the update banner and
 * the licence ticker: _updateRequired, _limitReached and _trailTickerShown decide which of them
 * adds the extra 88 pixels, so the window grows only once. Exit goes through
 * AutoUpdater_ApplicationExitEvent, which sets _exitRequested so closing is no longer turned into
 * hiding.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using PersonalCloudHelper;
using PersonalCloudController_Standard;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using PersonalCloudController_Standard.Http;
using RemoteDesktopClient;
using FenteRel_Temp;
using SoltaroControllerLiberary.InterfaceAppServiceMessage;
using SoltaroAgentAutoUpdater;
using log4net;
using Renci.SshNet;
using BraveRen;
using static PersonalCloudContoller_Standard.Enums;

namespace FenteRel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Windows service name used both to start the service after the update check and to stop
        /// it on exit.
        /// </summary>
        private const string RemotedesktopAgentService = "remotedesktop_agent_service";
        /// <summary>
        /// Standard Win32 message for a left click in the non-client area; sent with HT_CAPTION so
        /// a press on the form acts like a press on a title bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 161;
        public const int HT_CAPTION = 2;
        /// <summary>
        /// Shared by ProcessTrial and the hourly licence check, so both put the same text in the
        /// ticker.
        /// </summary>
        private const string LicenceEndedMessage = "Your RemoteDesktop licence has ended. Upgrade it to keep remote access to this computer.";

        /// <summary>
        /// Set to the running instance in the constructor; the last Form1 constructed wins.
        /// </summary>
        public static Form1 ThisForm;

        private readonly APIServerHelper _apiHelper;
        private bool _registered;
        private bool _exitRequested;
        private string _agt;
        private bool _isTrail;
        private DateTime _licExp;
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private string[] _msg;
        private bool _firstRun;
        private string _otp;
        private LocalPathMapping _localPathMapping;
        private ProxySettings _proxySettings;
        private string _userName;
        private string _email;
        private CancellationTokenSource _signInRequestCancellationTokenSource;
        private bool _registerRequested;
        private AutoUpdater _autoUpdater;
        private bool _minimized;
        private bool _indexingStatus;
        /// <summary>
        /// Holds the last ViewType passed to SetDisplay, stored as its integer value.
        /// </summary>
        private int _lastDisplay;
        /// <summary>
        /// True once the licence or trial has ended, as worked out by ProcessTrial. While it is
        /// true the update banner is never expanded, because the ticker already uses the extra
        /// height.
        /// </summary>
        private bool _limitReached;
        private int _lastDeactivateTick;
        private bool _lastDeactivateValid;
        /// <summary>
        /// True while the update banner has grown the window. ProcessTrial leaves the height alone
        /// while this is set, and the banner's collapse branch clears it.
        /// </summary>
        private bool _updateRequired;
        /// <summary>
        /// Records whether the ticker currently has room in the window, independent of the panel's
        /// Visible value.
        /// </summary>
        private bool _trailTickerShown;
        private BeingAccessedNotification _notificationBar;
        /// <summary>
        /// Copy of _firstTimeBeingAccess taken just before it is cleared, passed to the
        /// notification bar.
        /// </summary>
        private bool _beingAccessForFirstTime;
        private BackgroundWorker _backgroundWorker;
        private IASCommunicationClient _controller;
        private bool _controllerStarted;
        private bool _enableAccess;
        private WebService _webServer;
        private string _machineName;
        private System.Windows.Forms.Timer _licCheckTimer;
        private string _localIp;
        private bool _inPromptedState;

        private Button btnPathSettings;
        private Button btnProxySettings;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem tsm_open;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmPauseAccess;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem exitToolStripMenuItem;
        private BackgroundWorker backgroundWorker1;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem tsi_checkUpdates;
        private RadioButton rbEnableDisableAccess;
        private ImageList imageList1;
        private ToolTip toolTip1;
        private PanelEx panel2;
        private PanelEx pnlHeader;
        private PanelEx pnlMachineLabel;
        private Button btnArrowDown;
        private Label lblEmailAddress;
        private PictureBox pictureBox1;
        private ImageList imageList2;
        private PanelEx pnlGLoading;
        private PictureBox pictureBox4;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ContextMenuStrip cms_pathsettings;
        private ToolStripMenuItem tsmPathSettings2;
        private ToolStripMenuItem tsmProxySetting2;
        private ToolStripMenuItem tsmOnlineHelp2;
        private Label lblVer;
        private PanelEx pnlUpgrading;
        private Label lblUpdateStatus;
        private PictureBox pbUpdatingStatus;
        private ToolTip toolTip2;
        private ToolStripMenuItem logoutToolStripMenuItem1;
        private Panel pnlTrailExpirationTicker;
        private Button btnUpgradeNow;
        private ImageList imageList3;
        private Label lblLicExpireMsg;
        private PanelEx pnlUpdateBanner;
        private Label label4;
        private Label label6;
        private Button btnUpdate;
        private Button btnRemindLater;
        private BackgroundWorker checkRegisterStatus;
        private PictureBox pictureBox6;
        private PanelEx pnlCloseConfirmation;
        private Label label3;
        private PictureBox pictureBox7;
        private Button btnCancelClose;
        private Button btnCloseConfirm;
        private Label label7;
        private Panel pnlConnected;
        private Label label9;
        private Label lblAccessDescription;
        private Panel pnlParentPanel;
        private Panel pnlConnectionStatus;
        private Label lblReadyToConnectStatus;
        private Panel pnlMainHolder;
        private Label lblMachineName;
        private PictureBox picComputerStatus;
        private Panel pnlLogin;
        private Label label1;
        private Panel pnlRememberPanel;
        private LinkLabel lblForgetPassword;
        private Panel pnlEmptyPasswordField;
        private PictureBox pictureBox8;
        private Label label19;
        private Panel pnlEmptyEmailError;
        private PictureBox pictureBox9;
        private Label label18;
        private Button btnSignInWithGoogle;
        private Button btnSignInWithApple;
        private Panel pnlLoginFailed;
        private Label lblLoginFailedError;
        private Panel panel10;
        private Panel panel11;
        private LinkLabel lblSignUp;
        private Button btnLogin;
        private Label label14;
        private Label label15;
        private UsernameFieldControl usernameFieldControlPassword;
        private Label label16;
        private UsernameFieldControl usernameFieldControlEmail;
        private Panel pnlViewPlaceHolder;
        private LinkLabel lbCancelRegisterRequest;
        private Label label13;
        private Label label11;
        private Label label10;
        private Label label2;
        private Button btnSSOSign;
        private ImageList imlSignWithSSO;
        private ImageList imlSignWithGoogle;
        private ImageList imlAppleSign;
        private Panel pnlLoginSSO;
        private Panel pnlEmptyEmailAddressSSO;
        private PictureBox pictureBox3;
        private Label label23;
        private Panel pnlErrorLoginSSO;
        private Label lblLoginFailedErrorSSO;
        private Panel panel12;
        private Panel panel13;
        private Label label25;
        private LinkLabel lblSignUpSSO;
        private Button btnSSOLogin;
        private Label label26;
        private Label label28;
        private UsernameFieldControl usernameFieldControlSSO;
        private Label label12;
        private LinkLabel linkLabel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label lblLicRemainingDays;
        private BackgroundWorker bgwStartService;
        private BackgroundWorker bgwStopService;
        private Panel pnlAccessPrompt;
        private Button EnableAccessNotNow;
        private Button btnEnableAccessNow;
        private Label lblPromptText;

        /// <summary>
        /// CreateSubKey opens the key if it exists or creates it. Only security and access
        /// exceptions fall back to HKCU; any other exception propagates out of field initialisation
        /// and the form is not built.
        /// </summary>
        private static Microsoft.Win32.RegistryKey OpenAgentKey()
        {
            try
            {
                return Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\RemoteDesktop\\remotedesktop-agent");
            }
            catch (Exception ex) when (ex is System.Security.SecurityException || ex is UnauthorizedAccessException)
            {
                Log.Error(ex);
                return Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\RemoteDesktop\\remotedesktop-agent");
            }
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// ReleaseCapture followed by the caption-click message hands the drag to Windows, which
        /// then moves the whole window with the mouse; other buttons are ignored.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        /// <summary>
        /// Each setting here may be null, and every use in the constructor supplies a built-in
        /// default with ??.
        /// </summary>
        private readonly Configurations _configurations = new Configurations();
        private bool _registerHandled = false;
        /// <summary>
        /// This opens the key under HKLM, or creates it if absent, while the form is being
        /// constructed. Without write access to HKLM, as at a non-elevated autostart, the same key
        /// under HKCU is used, so the form is still built.
        /// </summary>
        private Microsoft.Win32.RegistryKey _key = OpenAgentKey();
        /// <summary>
        /// Opened writable so the constructor can add the autostart entry. OpenSubKey returns null
        /// when the key is absent, and the SetValue call then throws inside the constructor's try
        /// block, where it is only logged.
        /// </summary>
        private Microsoft.Win32.RegistryKey rkApp = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
        private bool _firstTimeBeingAccess = true;
        private bool _accessEnabled = false;
        private Icon _offlineIcon;
        private bool ignoreDeactive = false;
        /// <summary>
        /// Handed to the API helper in the constructor, so a cancel on this source reaches that
        /// helper's work.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private bool IsMouseCaptured = false;
        private bool _afterLogin = true;
        private IContainer components = null;

        /// <summary>
        /// otp is only stored in _otp; the constructor does not act on it.
        /// </summary>
        public Form1(string otp)
        {
            InitializeComponent();
            Log.Info("Starting main form");
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Registry flags are stored as strings: any value but "0" counts as enabled or
            // registered, and missing values fall back to the defaults given, e.g. no
            // "enableaccess" value gives "0", so access starts off.
            _accessEnabled = _key.GetValue("enableaccess", "0").ToString() != "0";
            _registered = _key.GetValue("isr", "0").ToString() != "0";
            _agt = _key.GetValue("agt", "").ToString();
            _userName = _key.GetValue("agun", "").ToString();
            // With no stored email the user name is shown in its place, and with no stored display
            // name the Windows machine name is used.
            _email = _key.GetValue("email", _userName).ToString();
            _machineName = _key.GetValue("agdn", Environment.MachineName).ToString();
            _firstTimeBeingAccess = (string)_key.GetValue("accessAck", "1") == "1";

            // All handlers are attached before Start so that no event raised as soon as the client
            // connects is lost. 48100 is the port used when the configuration gives none.
            _controller = new IASCommunicationClient(_configurations.ServicePort ?? 48100);
            _controller.LicStatus += _controller_LicStatus;
            _controller.AccessEnabledEvent += _controller_AccessEnabledEvent;
            _controller.AccessDisabledEvent += _controller_AccessDisabledEvent;
            _controller.BeingAccess += _controller_BeingAccess;
            _controller.EmailUpdated += _controller_EmailUpdated;
            _controller.NotBeingAccess += _controller_NotBeingAccess;
            _controller.MachineNameUpdated += _controller_MachineNameUpdated;
            _controller.NotRegisteredEvent += _controller_NotRegisteredEvent;
            _controller.RegisteredEvent += _controller_RegisteredEvent;
            _controller.Unenrolled += _controller_Unenrolled;
            _controller.DisconnectedWithService += _controller_DisconnectedWithService;
            _controller.ConnectedWithService += _controller_ConnectedWithService;
            _controller.OnRestartRequested += _controller_OnRestartRequested;
            _controller.FailedToStart += _controller_FailedToStart;
            _controller.Start();

            // Only the exact stored string "1001" selects the development endpoints; a missing
            // value reads as "1000" and selects production.
            bool isDev = _key.GetValue("is_dev", "1000").ToString() == "1001";
            Log.Info("initialize api helper|IsDev:" + isDev);
            _apiHelper = new APIServerHelper(_cancellationTokenSource,
                _configurations.ApiServer ?? (isDev ? "https://rd-api.dev-host.example" : "https://api.prod-host.example"));
            // Sets the process-wide protocol for ServicePointManager-based HTTP connections to TLS
            // 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            ThisForm = this;
            this.Height = 600;
            this.Width = 365;
            _otp = otp;
            this.MaximumSize = new Size(365, 600);
            pnlTrailExpirationTicker.Visible = false;
            // Interval is in milliseconds, so the licence end date is rechecked once an hour. The
            // timer is added to components so it is disposed with the form.
            _licCheckTimer = new System.Windows.Forms.Timer(this.components) { Interval = 3600000 };
            _licCheckTimer.Tick += _licCheckTimer_Tick;
            _licCheckTimer.Start();
            lblMachineName.Text = "";
            Log.Info("EnableAccess:" + _accessEnabled);

            try
            {
                // The " minimized" argument is appended to the executable path so that a start at
                // sign-in can launch the window hidden. A failure here is logged and does not stop
                // the form.
                rkApp.SetValue("remotedesktop-agent", Application.ExecutablePath + " minimized");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            lblVer.Text = PersonalCloudContoller_Standard.VersionInfo.Display ? "v" + PersonalCloudContoller_Standard.VersionInfo.Ver : "";
            TopMost = true;
            Log.Info("IsRegistered:" + _registered);
            // "fr" is missing or "1" only before the first run; it is written as "0" right away,
            // so _firstRun is true in exactly one process start.
            if (_key.GetValue("fr", "1").ToString() == "1")
            {
                _firstRun = true;
                _key.SetValue("fr", "0");
                Log.Info("FirstRun:" + true);
            }

            // The token itself never reaches the log; only whether one is stored.
            Log.Info("agt:" + (string.IsNullOrEmpty(_agt) ? "" : "****"));
            Log.Info("agun:" + _userName);
            Log.Info("emai:" + _email);
            Log.Info("agdn:" + _machineName);
            Log.Info("accessAck:" + _firstTimeBeingAccess);

            // The current version comes from VersionInfo.Ver and must parse as a Version, or the
            // constructor throws. The proxy from the agent's key is read once here and handed to
            // the updater.
            _autoUpdater = new AutoUpdater(Version.Parse(PersonalCloudContoller_Standard.VersionInfo.Ver), 3000,
                _configurations.UpdateConfigUrl ?? (isDev
                    ? "https://rd-app.dev-host.example/downloads/win/rdautoupdater.config"
                    : "https://app.prod-host.example/downloads/win/rdautoupdater.config"),
                "remotedesktop-agent-AutoUpdate-App.exe", "RemoteDesktop_Agent_Installer.exe", GetWebProxy(), false);
            _autoUpdater.ClosingApplication += _autoUpdater_ClosingApplication;
            _autoUpdater.DownloadCompleted += _autoUpdater_DownloadCompleted;
            _autoUpdater.UpgradeCancelled += _autoUpdater_UpgradeCancelled;
            _autoUpdater.UpgradeStarted += _autoUpdater_UpgradeStarted;
            _autoUpdater.UpgradePrompt += _autoUpdater_UpgradePrompt;
            _autoUpdater.CheckingUpdate += _autoUpdater_CheckingUpdate;
            _autoUpdater.NoUpdateAvailable += _autoUpdater_NoUpdateAvailable;
            // Started last, after all its handlers are attached; the update check it reports leads
            // in turn to the service start in _autoUpdater_NoUpdateAvailable.
            _autoUpdater.Start();
        }

        #region EventHandler


        private void _controller_OnRestartRequested(object sender,EventArgs e)
        {
            Log.Info("IAS|Restart Requested");
            ShowRestartPrompt();

        }

        /// <summary>
        /// Invoke is synchronous, so the thread that raised the request waits until the user has
        /// closed the modal prompt. Only OK confirms the restart to the service; any other result
        /// sends nothing.
        /// </summary>
        private void ShowRestartPrompt()
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUIDelegate(ShowRestartPrompt));
            }
            else
            {
                RestartPrompt restartPrompt = new RestartPrompt();
                restartPrompt.ShowDialog();
                if (restartPrompt.DialogResult == DialogResult.OK)
                {
                    _controller.ConfirmRestart();
                }
            }

        }

        /// <summary>
        /// The busy overlay stays up after connecting until a registration, access or licence event
        /// from the service hides it.
        /// </summary>
        private void _controller_ConnectedWithService(object sender, EventArgs e)
        {
            Log.Info("IAS|App connected with service");
            ShowBusy();
        }

        /// <summary>
        /// With the service gone, the saved registry state decides the view: not registered shows
        /// sign-in, registered with access off shows the disabled state, and otherwise the busy
        /// overlay waits for a reconnect. A missing "enableaccess" value counts as enabled here.
        /// </summary>
        private void _controller_DisconnectedWithService(object sender, EventArgs e)
        {

            _registered = _key.GetValue("isr", "0").ToString() == "1";
            _enableAccess = _key.GetValue("enableaccess", "1").ToString() == "1";
            Log.Info("IAS|App disconnected from service|Registered:" + _registered + "|AccessEnabled:" + _enableAccess);
            if (!_registered)
            {
                _controller_NotRegisteredEvent(sender, "");
            }
            else if (!_enableAccess)
            {
                _controller_AccessDisabledEvent(sender, e);
            }
            else
                ShowBusy();
        }

        private void _controller_Unenrolled(object sender, string e)
        {

            Log.Info("IAS|Un-Enrolled|" + e);
            Controller_UnEnrolled(this, e);
        }

        /// <summary>
        /// The name and email are updated before the Connected view is shown, so the view appears
        /// with the new labels.
        /// </summary>
        private void _controller_RegisteredEvent(object sender, RegisterEventArgs e)
        {
            Log.Info("IAS|Registered|" + e);
            _controller_UpdateDisplayName(this, new UpdateDisplayNameEventArgs( e.MachineDisplayName, e.EmailAddress));
            Controller_Registered(this, null);
        }

        private void _controller_NotRegisteredEvent(object sender, string e)
        {
            Log.Info("IAS|UnRegistered|" + e);
            Controller_NotRegistered(this, new NotRegisteredEventArgs(e, false));
        }

        /// <summary>
        /// Passes a null email, which UpdateDisplayName skips, so only the machine name changes;
        /// _controller_EmailUpdated works the same way for the email.
        /// </summary>
        private void _controller_MachineNameUpdated(object sender, string e)
        {
            Log.Info("IAS|MachineNameUpdated|" + e);
            _controller_UpdateDisplayName(this, new UpdateDisplayNameEventArgs(e,null));
        }

        private void _controller_NotBeingAccess(object sender, BeingAccessEventArgs beingAccessEventArgs)
        {
            Log.Info("IAS|NotBeingAccess|" + beingAccessEventArgs);
            Controller_NotBeingAccessed(this, beingAccessEventArgs);
        }

        private void _controller_EmailUpdated(object sender, string e)
        {
            Log.Info("IAS|EmailUpdated|" + e);
            _controller_UpdateDisplayName(this,new UpdateDisplayNameEventArgs( null,e));
        }

        private void _controller_BeingAccess(object sender, BeingAccessEventArgs beingAccessEventArgs)
        {
            Log.Info("IAS|BeingAccess|" + beingAccessEventArgs);
            Controller_BeingAccessed(this, beingAccessEventArgs);
        }

        private void _controller_AccessDisabledEvent(object sender, EventArgs e)
        {
            Log.Info("IAS|AccessDisabled");
            AccessEnabled(false);
        }

        /// <summary>
        /// Both branches hide the busy overlay, so the first access state from the service ends the
        /// wait begun on connection. _accessEnabled is what the enable/disable button later
        /// inverts.
        /// </summary>
        private void AccessEnabled(bool b)
        {
            Log.Info("AccessEnabled|" + b);
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUIDelegateParamBool(AccessEnabled), b);
                return;
            }
            if (b)
            {

                HideBusy();

                _accessEnabled = true;
                notifyIcon1.Icon = this.Icon;
                lblReadyToConnectStatus.Image = FenteRel_Temp.Properties.Resources.Ellipse_1;
                lblReadyToConnectStatus.Text = "     Ready to Connect";
                rbEnableDisableAccess.Text = "Disable Remote Access";
                tsmPauseAccess.Text = "Disable Remote Access";
                lblAccessDescription.Text = 
                     "Your computer is enabled for secure remote access";
            }
            else
            {
                HideBusy();

                _accessEnabled = false;
                lblReadyToConnectStatus.Image = FenteRel_Temp.Properties.Resources.Ellipse_1__1_;
                // The offline icon is loaded once from the program's folder, whatever the working
                // directory. The enabled branch puts the form's icon back.
                notifyIcon1.Icon = _offlineIcon ?? (_offlineIcon = new Icon(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteDesktop_offline.ico")));
                lblReadyToConnectStatus.Text = "     Access is Disabled";
                 
                rbEnableDisableAccess.Text = "Enable Remote Access";
                tsmPauseAccess.Text = "Enable Remote Access";
                lblAccessDescription.Text = "Allow remote access to your computer";

                 
            }
        }

        private void _controller_AccessEnabledEvent(object sender, EventArgs e)
        {
            Log.Info("AccessEnabledEvent");
            AccessEnabled(true);
        }

        private void _controller_LicStatus(object sender, LicInfoEventArgs e)
        {
            Log.Info("LicStatus" + e);
            _controller_UpdateLicenseInfo(this, e);
        }

        private void _controller_UpdateLicenseInfo(object sender, LicInfoEventArgs e)
        {
            Log.Info("UpdateLicenseInfo" + e);
            ProcessTrial(e);
        }

        /// <summary>
        /// Only a non-empty value hides the error; leaving the field empty keeps the error panel as
        /// it was.
        /// </summary>
        private void UsernameFieldControlEmail_LostFocusEvent(object sender, EventArgs eventArgs)
        {
            if (usernameFieldControlEmail.Value != "")
                pnlEmptyEmailError.Visible = false;
        }

        private void UsernameFieldControlPassword_LostFocusEvent(object sender, EventArgs eventArgs)
        {
            if (usernameFieldControlPassword.Value != "")
            {
                pnlEmptyPasswordField.Visible = false;
                // With the password error hidden, the remember panel is moved to 35 pixels below
                // the password field, into the space the error used.
                pnlRememberPanel.Location = new Point(pnlRememberPanel.Location.X,
                    usernameFieldControlPassword.Location.Y + 35);
            }
        }

        #region Autoupdater event handlers

        /// <summary>
        /// Shows the up-to-date message for 1.5 seconds, blocking the calling thread, then hides
        /// it. Because UpdateUpgradingStatus posts with BeginInvoke, the two updates reach the UI
        /// thread in order. The service is then started, so this path runs the start only when no
        /// update is pending.
        /// </summary>
        private void _autoUpdater_NoUpdateAvailable(object sender, EventArgs e)
        {
            Log.Info("AU|NoUpdateAvailable");
            UpdateUpgradingStatus(true, "noupdate");
            Thread.Sleep(1500);
            UpdateUpgradingStatus(false, "");

            // Called directly rather than through a worker, so the service start and its wait of
            // up to 30 seconds run on the updater's thread.
            BackgroundWorker_DoWork(_backgroundWorker,null);

        }

        private void _autoUpdater_CheckingUpdate(object sender, EventArgs e)
        {
            Log.Info("AU|CheckingUpdate");
            UpdateUpgradingStatus(true, "checking");
        }

        /// <summary>
        /// The checking status is removed before the banner slides in, so both are never shown
        /// together.
        /// </summary>
        private void _autoUpdater_UpgradePrompt(object sender, EventArgs e)
        {
            Log.Info("AU|UpdatePrompt");
            UpdateUpgradingStatus(false, "");
            DisplayUpdateBanner(true);
        }

        /// <summary>
        /// Reaches the limit state by handing ProcessTrial a licence with no end date and not on
        /// trial, which ProcessTrial turns into _limitReached being true and the licence-ended
        /// ticker.
        /// </summary>
        private void DisplayLimitReachedBanner(bool display, string displayMsg)
        {
            if (this.InvokeRequired)
                this.Invoke(new UpdateUIDelegateParamBoolString(DisplayLimitReachedBanner), display, displayMsg);
            else
            {
                ProcessTrial(
                    new LicInfoEventArgs() {Lic_Exp = null, On_trial = "0"});
            }
        }



        /// <summary>
        /// Expands by four steps of 22 pixels, moving the top up by the same amount each time so
        /// the bottom edge stays put; DoEvents repaints between steps. The maximum size is raised
        /// first, or the extra height would be refused.
        /// </summary>
        private void DisplayUpdateBanner(bool display)
        {
            if (this.InvokeRequired) this.Invoke(new UpdateUIDelegateParamBool(DisplayUpdateBanner), display);
            else
            {
                if (display)
                {
                    // The banner is skipped when the licence ticker already holds the window's
                    // extra height, and _updateRequired stops a second prompt from growing the
                    // window twice.
                    if (!_limitReached && !_updateRequired)
                    {
                        _updateRequired = true;
                        // Clicking the open item shows, restores and activates the window so the
                        // banner is seen even when the form was hidden in the tray.
                        tsm_open.PerformClick();
                        pnlUpdateBanner.Visible = true;
                        pnlUpdateBanner.BringToFront();
                        this.SuspendLayout();
                        this.MaximumSize = new Size(412, this.Height + 88);
                        for (int i = 0; i < 4; i++)
                        {
                            this.Height += 22;
                            Thread.Sleep(100);

                            this.Top -= 22;
                            Application.DoEvents();
                        }

                        this.ResumeLayout(true);
                    }
                }
                else
                {
                    if (_updateRequired)
                    {
                        _updateRequired = false;


                        // When the limit was reached while the banner was open, ProcessTrial did
                        // not resize the window, so the 88 pixels are kept and handed to the
                        // ticker instead of being removed.
                        if (!_limitReached)
                        {
                            this.SuspendLayout();

                            for (int i = 0; i < 4; i++)
                            {
                                this.Height -= 22;
                                Thread.Sleep(100);
                                // This reverses the expansion step by step (4 × 22 = 88 pixels)
                                // with the bottom edge fixed. Afterwards the maximum size is reset
                                // to the initial 365 × 600.
                                this.Top += 22;

                                Application.DoEvents();
                            }

                            this.MaximumSize = new Size(365, 600);
                            this.ResumeLayout(false);
                        }
                        else
                        {
                            pnlUpdateBanner.Visible = false;
                            pnlTrailExpirationTicker.Visible = true;
                            _trailTickerShown = true;
                        }
                    }
                }
            }
        }

        private void _controller_UpdateDisplayName(object sender, UpdateDisplayNameEventArgs updateDisplayNameEventArgs)
        {
            Log.Info("UpdateDisplayName:" + updateDisplayNameEventArgs);
            UpdateDisplayName(updateDisplayNameEventArgs);
        }

        /// <summary>
        /// Empty or whitespace parts are ignored, so a name-only or email-only update never blanks
        /// the other label. The new name is also copied into the controller's static
        /// MachineDisplayName.
        /// </summary>
        private void UpdateDisplayName(UpdateDisplayNameEventArgs displayName)
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUIDisplayNameParamDelegate(UpdateDisplayName), displayName);
                return;
            }
            if (!string.IsNullOrWhiteSpace(displayName.DisplayName))
            {
                _machineName = displayName.DisplayName;
                PersonalCloudController_Standard.Controller.MachineDisplayName = _machineName;
                lblMachineName.Text = _machineName;
            }

            if (!string.IsNullOrWhiteSpace(displayName.Email))
            {
                _email = displayName.Email;
                lblEmailAddress.Text = _email;
            }
        }

        private void _autoUpdater_UpgradeStarted(object sender, EventArgs e)
        {
            Log.Info("AU|UpgradeStarted");

            UpdateUpgradingStatus(true, "");
        }

        /// <summary>
        /// Uses BeginInvoke, unlike the other UI methods, so the updater thread is not held while
        /// the UI thread updates the panel.
        /// </summary>
        private void UpdateUpgradingStatus(bool status, string eventString)
        {
            Log.Info("AU|UpdateUpgradingStatus|" + eventString);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateUIDelegateParamBoolString(UpdateUpgradingStatus), status, eventString);
                return;
            }
            if (status)
            {
                pnlUpgrading.BringToFront();
                // An empty eventString means an upgrade is in progress. Any other unrecognised
                // string leaves the previous text and image in place but still shows the panel.
                if (eventString == "checking")
                {
                    lblUpdateStatus.Text = "Checking for updates";
                    pbUpdatingStatus.Image = FenteRel_Temp.Properties.Resources.bx_loader;
                }

                if (eventString == "noupdate")
                {

                    lblUpdateStatus.Text = "RemoteDesktop Agent is up to date";
                    pbUpdatingStatus.Image = FenteRel_Temp.Properties.Resources.checkmark_131964752499076639_64;
                }

                if (eventString == "")
                {
                    lblUpdateStatus.Text = "A new version is availabe, application is being upgraded";
                    pbUpdatingStatus.Image = FenteRel_Temp.Properties.Resources.bx_loader;
                }

                pnlUpgrading.Visible = true;
            }
            else
            {
                pnlUpgrading.Visible = false;
            }
        }

        /// <summary>
        /// Cancel and download completion both only hide the status panel; the banner state is left
        /// as it was.
        /// </summary>
        private void _autoUpdater_UpgradeCancelled(object sender, EventArgs e)
        {
            Log.Info("AU|UpgradeCancelled");
            UpdateUpgradingStatus(false, "");
        }

        #endregion
        private void _autoUpdater_DownloadCompleted(object sender, EventArgs e)
        {
            Log.Info("AU|DownloadCompleted");
            UpdateUpgradingStatus(false, "");
        }

        /// <summary>
        /// The exit sequence disposes the tray icon and calls Application.Exit, so it is run on the
        /// UI thread.
        /// </summary>
        private void _autoUpdater_ClosingApplication(object sender, CloseApplicationEventHandlerArgs args)
        {
            Log.Info("AU|ClosingApplication");
            if (this.InvokeRequired)
                this.Invoke(new UpdateUIDelegate(AutoUpdater_ApplicationExitEvent));
            else
                AutoUpdater_ApplicationExitEvent();
        }

        /// <summary>
        /// While an exit is under way the failure is not shown, since the service is being stopped
        /// on purpose.
        /// </summary>
        private void _controller_FailedToStart(object sender, string e)
        {
            _autoUpdater?.PauseAutoUpdate(false);
            if (!_exitRequested)
            {
                if (this.InvokeRequired)
                    this.Invoke(new UpdateUIStringParamDelegate(HandleFailedToStartDueToPath), e);
                else
                    HandleFailedToStartDueToPath(e);
            }
        }

        /// <summary>
        /// Retry opens the path settings dialog so another folder can be chosen. Cancel disposes
        /// the tray icon and ends the process at once with code 0, bypassing the service stop in
        /// the normal exit path.
        /// </summary>
        private void HandleFailedToStartDueToPath(string e)
        {
            if (MessageBox.Show(
                    $"RemoteDesktop Agent failed to start because {e}. Click Retry to give another path and Cancel to close application.",
                    "RemoteDesktop Agent Failed to start", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Retry)
            {
                btnPathSettings.PerformClick();
            }
            else
            {
                notifyIcon1.Dispose();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// _exitRequested is set first so that Form1_FormClosing lets the window close when
        /// Application.Exit runs. A failing service stop is only logged and the exit goes on.
        /// Nulling _controller makes later ?. calls, such as the access toggle, do nothing.
        /// </summary>
        private void AutoUpdater_ApplicationExitEvent()
        {
            Log.Info("AU|ApplicationExitEvent");
            _exitRequested = true;

            try
            {
                StopService();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            try
            {
                _controller?.Stop();
                _controller = null;
                // Gives the client's stop a second and lets queued window messages run before the
                // icon is disposed.
                Thread.Sleep(1000);
                Application.DoEvents();
                // The tray icon goes before the loop ends: Mono finalizes an undisposed icon
                // after the display link is gone, and fails.
                notifyIcon1.Dispose();
                Application.Exit();
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Marshals to the string overload below, which treats an unenrolment as a not-registered
        /// event that also clears the stored registration.
        /// </summary>
        private void Controller_UnEnrolled(object sender, string e)
        {
            Log.Warn("Controller_UnEnrolled");
            _autoUpdater?.PauseAutoUpdate(false);
            if (this.InvokeRequired)
                this.Invoke(new UpdateUIStringParamDelegate(Controller_UnEnrolled), e);
            else
                Controller_UnEnrolled(e);
        }
        /// <summary>
        /// Runs on the raising thread; HideBusy and SetDisplay marshal to the UI thread themselves.
        /// </summary>
        private void Controller_Registered(object sender, EventArgs e)
        {
            Log.Info("Registered");
            _registered = true;
            HideBusy();
            SetDisplay(ViewType.Connected);
        }

        private void Controller_NotRegistered(object sender, NotRegisteredEventArgs e)
        {
            Controller_NotRegistered(e);
        }

        private void Controller_NotRegistered(NotRegisteredEventArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUINotRegisteredParamDelegate(Controller_NotRegistered), e);
                return;
            }
            Log.Info("NotRegistered|" + e.Reason + "|Unenrolled:" + e.Unenrolled);
            // Only an unenrolment wipes the stored token and user details; a plain not-registered
            // event keeps them in the key.
            if (e.Unenrolled)
                ClearRegistration();
            _registered = false;
            HideBusy();
            // A message without a reason leaves the last one shown.
            if (!string.IsNullOrEmpty(e.Reason))
                UpdateStatus(e.Reason);
            SetDisplay(ViewType.Login);
        }

        private void Controller_UnEnrolled(string e)
        {
            Controller_NotRegistered(new NotRegisteredEventArgs(e, true));
        }

        /// <summary>
        /// Clears the registration kept in the key, as the sign-in failure paths do.
        /// </summary>
        private void ClearRegistration()
        {
            _key.SetValue("agt", "");
            _key.SetValue("agun", "");
            _key.SetValue("email", "");
            _key.SetValue("isr", "0"); //is registered
            _agt = "";
            _registered = false;
        }

        /// <summary>
        /// Exactly one of the four panels is visible for the four view types handled here; any
        /// other view type hides all of them.
        /// </summary>
        private void SetDisplay(ViewType viewType)
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUIViewTypeDelegate(SetDisplay), viewType);
                return;
            }
            Log.Info("SetDisplay|" + viewType);
            _lastDisplay = (int)viewType;
            pnlLogin.Visible = viewType == ViewType.Login;
            pnlLoginSSO.Visible = viewType == ViewType.LoginSSO;
            pnlConnectionStatus.Visible = viewType == ViewType.Connecting;
            pnlConnected.Visible = viewType == ViewType.Connected;
        }

        private void ShowBusy()
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUIDelegate(ShowBusy));
                return;
            }
            pnlGLoading.Visible = true;
            pnlGLoading.BringToFront();
        }

        private void HideBusy()
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUIDelegate(HideBusy));
                return;
            }
            pnlGLoading.Visible = false;
        }

        /// <summary>
        /// Brings the sign-in view back after a failed sign-in, so the user can retry.
        /// </summary>
        private void BringInViewConnect(bool bringIn)
        {
            HideBusy();
            lbCancelRegisterRequest.Visible = false;
            if (bringIn)
                SetDisplay(ViewType.Login);
        }

        /// <summary>
        /// Null or empty text hides the error panel, e.g. UpdateStatus("") clears a previous
        /// failure; any other text shows it.
        /// </summary>
        private void UpdateStatus(string msg)
        {
            lblLoginFailedError.Text = msg;
            pnlLoginFailed.Visible = !string.IsNullOrEmpty(msg);
        }

        private void UpdateStatusSSO(string msg)
        {
            lblLoginFailedErrorSSO.Text = msg;
            pnlErrorLoginSSO.Visible = !string.IsNullOrEmpty(msg);
        }

        /// <summary>
        /// Starts the agent service when it is stopped. It also runs directly with null event
        /// arguments after the update check.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                using (var service = new ServiceController(RemotedesktopAgentService))
                {
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        Log.Info("Service|Starting");
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Service|StartFailed|" + ex.GetType().Name + "|" + ex.Message);
            }
        }

        /// <summary>
        /// Has no catch, so a missing service or a failed stop reaches the caller; the exit path
        /// catches and logs it.
        /// </summary>
        private void StopService()
        {
            using (var service = new ServiceController(RemotedesktopAgentService))
            {
                if (service.Status == ServiceControllerStatus.Running)
                {
                    Log.Info("Service|Stopping");
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }
            }
        }

        private string GetMachineName()
        {
            return _machineName;
        }

        /// <summary>
        /// The proxy kept in the agent's key, or null when none is set.
        /// </summary>
        private IWebProxy GetWebProxy()
        {
            // Example: a stored port of "8080" gives a proxy at that port, while a missing or
            // non-numeric port such as "abc" fails TryParse and the address is passed alone.
            string address = _key.GetValue("proxy_address", "").ToString();
            if (string.IsNullOrWhiteSpace(address))
                return null;
            int port;
            return int.TryParse(_key.GetValue("proxy_port", "").ToString(), out port)
                ? new WebProxy(address, port)
                : new WebProxy(address);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window hides it to the tray; only Exit ends the agent.
            if (!_exitRequested)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// Show alone would leave a minimised window minimised, so the state is reset before
        /// activating.
        /// </summary>
        private void Tsm_open_Click(object sender, EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            Activate();
        }

        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AutoUpdater_ApplicationExitEvent();
        }

        private void Controller_BeingAccessed(object sender, BeingAccessEventArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new EventHandler<BeingAccessEventArgs>(Controller_BeingAccessed), sender, e);
                return;
            }
            // Until the first access is acknowledged ("accessAck" "1"), the bar also says how to
            // turn access off; the acknowledgement is kept as a string.
            _beingAccessForFirstTime = _firstTimeBeingAccess;
            if (_firstTimeBeingAccess)
            {
                _firstTimeBeingAccess = false;
                _key.SetValue("accessAck", "0");
            }
            // The previous bar is closed before a new one is made, so at most one is open for
            // repeated access events.
            _notificationBar?.Close();
            _notificationBar = new BeingAccessedNotification(e.UserName, _beingAccessForFirstTime);
            _notificationBar.Show();
        }

        private void Controller_NotBeingAccessed(object sender, BeingAccessEventArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new EventHandler<BeingAccessEventArgs>(Controller_NotBeingAccessed), sender, e);
                return;
            }
            _notificationBar?.Close();
            _notificationBar = null;
        }

        /// <summary>
        /// Asks the service for the opposite of the current state. The labels change only when the
        /// service answers with AccessEnabledEvent or AccessDisabledEvent.
        /// </summary>
        private void EnableDisableAccess_Click(object sender, EventArgs e)
        {
            Log.Info("AccessRequest|enable:" + !_accessEnabled);
            _controller?.EnableAccess(!_accessEnabled);
        }

        /// <summary>
        /// Both settings dialogs get the agent's registry key and open modal, owned by this form.
        /// </summary>
        private void BtnProxySettings_Click(object sender, EventArgs e)
        {
            _proxySettings = new ProxySettings(_key);
            _proxySettings.ShowDialog(this);
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            _autoUpdater.Upgrade();
        }

        /// <summary>
        /// The collapse path leaves the banner panel visible unless the limit was reached, so it is
        /// hidden here as well.
        /// </summary>
        private void BtnRemindLater_Click(object sender, EventArgs e)
        {
            DisplayUpdateBanner(false);
            pnlUpdateBanner.Visible = false;
        }

        private void BtnPathSettings_Click(object sender, EventArgs e)
        {
            _localPathMapping = new LocalPathMapping(_key);
            _localPathMapping.ShowDialog(this);
        }

        /// <summary>
        /// Shows the trial's days left, or the licence message once the limit is reached, in the
        /// ticker below the views. The window grows by the ticker's height as it does for the
        /// update banner.
        /// </summary>
        private void ProcessTrial(LicInfoEventArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new UpdateUILicInfoDelegate(ProcessTrial), e);
                return;
            }
            Log.Info("ProcessTrial" + e);
            // Only the string "1" marks a trial.
            _isTrail = e.On_trial == "1";
            _licExp = e.Lic_Exp ?? DateTime.MinValue;
            // Without an end date only a trial goes on; with one, a date passed ends any licence.
            _limitReached = e.Lic_Exp.HasValue ? e.Lic_Exp.Value.Date < DateTime.Today : !_isTrail;
            bool showTicker = _limitReached || (_isTrail && e.Lic_Exp.HasValue);
            if (_limitReached)
            {
                lblLicExpireMsg.Text = LicenceEndedMessage;
                lblLicRemainingDays.Text = "Licence expired";
            }
            else if (showTicker)
            {
                int days = (e.Lic_Exp.Value.Date - DateTime.Today).Days;
                // The month name is formatted with the current culture.
                lblLicExpireMsg.Text = "Your RemoteDesktop trial ends on " + e.Lic_Exp.Value.ToString("d MMMM yyyy") + ".";
                lblLicRemainingDays.Text = days + (days == 1 ? " day left" : " days left");
            }

            // The ticker's own state is kept, as Visible reads false while the window is hidden.
            if (showTicker != _trailTickerShown && !_updateRequired)
            {
                if (showTicker)
                {
                    // The resize happens in one step, unlike the update banner's animation. The
                    // maximum size is raised before growing and reset only after shrinking, so the
                    // height is never clipped.
                    this.MaximumSize = new Size(412, this.Height + 88);
                    this.Height += 88;
                    this.Top -= 88;
                }
                else
                {
                    this.Height -= 88;
                    this.Top += 88;
                    this.MaximumSize = new Size(365, 600);
                }
                pnlTrailExpirationTicker.Visible = showTicker;
                _trailTickerShown = showTicker;
            }
        }

        /// <summary>
        /// Shows the limit once the stored end date passes while the agent runs; DateTime.MinValue
        /// stands for no end date.
        /// </summary>
        private void _licCheckTimer_Tick(object sender, EventArgs e)
        {
            // A WinForms timer ticks on the UI thread, so the banner call runs directly. Checking
            // _limitReached keeps the ticker from being reprocessed every hour once it already
            // shows the limit.
            if (_licExp != DateTime.MinValue && _licExp.Date < DateTime.Today && !_limitReached)
            {
                Log.Info("LicCheck|Ended|" + _licExp.ToString("yyyy-MM-dd"));
                DisplayLimitReachedBanner(true, LicenceEndedMessage);
            }
        }

        #endregion

    }
}
