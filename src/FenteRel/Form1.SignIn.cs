/*
 * Signs the agent in by one of four routes and keeps the outcome in the _key store. Email and
 * password go straight to Register. Google, Apple and SSO first open the browser at a sign-in page
 * and start a local web server through StartWebSignIn; that server's callback receives the
 * redirect's query string and calls the matching registration method. On a 200 response each route
 * saves the agent token, user names and es_dns, sets _registered and moves the view to Connecting
 * or Connected. On any other outcome it clears the stored token and names and shows a message.
 * StartWebSignIn, the callbacks and the cancel link share _webServer and
 * _signInRequestCancellationTokenSource.
 */
using Google.Apis.Auth;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Requests;
using Google.Apis.Auth.OAuth2.Responses;
using BraveRen;
using PersonalCloudController_Standard.Http;
using log4net;
using PersonalCloudContoller_Standard;
using PersonalCloudController_Standard;
using RemoteDesktopClient;
using static PersonalCloudContoller_Standard.Enums;
using System.Reflection;
using System.ServiceProcess;

namespace FenteRel
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// The logger name is padded to 20 characters, so "main_form" gets 11 trailing spaces and
        /// every entry from this form carries a fixed-width name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(Assembly.GetCallingAssembly(), "main_form".PadRight(20));
        /// <summary>
        /// These delegate types wrap UI methods for Control.Invoke. In this file,
        /// UpdateUIStringParamDelegate and UpdateUIDelegateParamBool carry the failure messages and
        /// the return to the connect view.
        /// </summary>
        private delegate void UpdateUIDelegate();
        private delegate void UpdateUIDelegateParamBool(bool param);
        private delegate void UpdateUIDelegateParamBoolString(bool param, string msg);
        private delegate void UpdateUIStringParamDelegate(string msg);
        private delegate void UpdateUIMStringParamDelegate(string[] msg);
        private delegate void UpdateUIDisplayNameParamDelegate(UpdateDisplayNameEventArgs msg);
        private delegate void UpdateUINotRegisteredParamDelegate(NotRegisteredEventArgs notRegisteredEventArgs);
        private delegate void UpdateUIViewTypeDelegate(ViewType viewType);
        private delegate void UpdateUILicInfoDelegate(LicInfoEventArgs licInfo);

        /// <summary>
        /// Takes the ID token from the Google code exchange and registers the agent with it; the
        /// same request also carries the agent GUID, machine name, IPv4 address, version and
        /// challenge cookies.
        /// </summary>
        private async Task RegisterWithGoogle(string googleAuthToken)
        {
            Log.Error("RegisterWithGoogle|" + googleAuthToken.Substring(0, 10) + "...");

            try
            {
                string respCookies, flag;
                // The challenge must pass before registering, because its cookies are sent with
                // RegisterAsync. On failure its flag text is shown, and the method returns without
                // touching the stored registration values.
                if (!_apiHelper.LoginChallenge(out _, out respCookies, out flag))
                {
                    pnlLoginFailed.Visible = true;
                    lblLoginFailedError.Text = flag;
                    Log.Error("RegisterWithGoogle|failed|" + flag);
                    return;
                }

                // Reads the stored agent GUID and writes it back, so the first registration
                // creates one and every later one reuses it. For example, with no "agn" value a
                // new GUID is generated and saved, and the next call returns that same GUID.
                var agn = _key.GetValue("agn", Guid.NewGuid().ToString()).ToString();
                _key.SetValue("agn", agn);

                // ConfigureAwait(false) lets the rest of the method run off the UI thread. The
                // failure paths below check InvokeRequired for that reason.
                var result = await _apiHelper.RegisterAsync(googleAuthToken, agn, GetMachineName(), GetLocalIpAddress(), Version.Parse(VersionInfo.Ver), respCookies).ConfigureAwait(false);

                // Only a non-null result with resp_code 200 counts as success. A null result falls
                // to the else branch and shows the default message.
                if (result != null && result.resp_code == 200)
                {
                    Log.Error("RegisterWithGoogle|succeeded|" + result);
                    // Passes licence data on to ProcessTrial. When lic_info is null, Lic_Exp is
                    // null and On_trial becomes "0" through the null-coalescing fallback.
                    ProcessTrial(new LicInfoEventArgs { Lic_Exp = result?.lic_info?.lic_exp, On_trial = result?.lic_info?.on_trial.ToString() ?? "0" });
                    _agt = result.ag_token;
                    // The user ID is preferred and the username is the fallback. The "email" value
                    // below always stores username, so the two stored names can differ.
                    _userName = result.user_id ?? result.username;
                    _key.SetValue("agt", result.ag_token);
                    _key.SetValue("agun", result.user_id ?? result.username);
                    _key.SetValue("email", result.username);
                    _key.SetValue("isr", "1"); //is registered
                    _key.SetValue("es_dns", result.es_ag_url);
                    // BtnLogin_Click reads this flag after Register returns to decide whether to
                    // hide the busy panel.
                    _registered = true;
                    _controller_UpdateDisplayName(this, new UpdateDisplayNameEventArgs(GetMachineName(), result.username));


                    HideBusy();

                    // On a plain registration the agent starts connecting in the background
                    // worker. When _registerRequested is set, the view goes straight to Connected
                    // instead.
                    if (!_registerRequested)
                    {
                        SetDisplay(ViewType.Connecting);
                        ShowBusy();
                        // BackgroundWorker.RunWorkerAsync throws InvalidOperationException if the
                        // worker is already running, so this path must not be reached twice while
                        // a connection attempt is still going.
                        backgroundWorker1.RunWorkerAsync();
                    }
                    else
                    {
                        SetDisplay(ViewType.Connected);
                    }
                }
                else
                {
                    Log.Error("RegisterWithGoogle|failed|" + result);
                    // The failure path clears the token and both names and marks the agent
                    // unregistered. "agn" and "es_dns" are kept, so the next attempt sends the
                    // same agent GUID.
                    _key.SetValue("agt", "");
                    _key.SetValue("agun", "");
                    _key.SetValue("email", "");
                    _key.SetValue("isr", "0"); //is registered

                    if (InvokeRequired)
                        Invoke(new UpdateUIStringParamDelegate(UpdateStatus), result?.resp_msg ?? "Failed to register, please try again");
                    else
                        UpdateStatus(result?.resp_msg ?? "Failed to register, please try again");

                    // After the message is shown, BringInViewConnect(true) returns the form to the
                    // connect view so the user can try again.
                    if (InvokeRequired)
                        Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                    else
                        BringInViewConnect(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the network call, gets the same clearing and
                // UI handling as a non-200 response, but the exception message is shown instead.
                Log.Error("RegisterWithGoogle|Failed|" + ex.Message, ex);
                _key.SetValue("agt", "");
                _key.SetValue("agun", "");
                _key.SetValue("email", "");
                _key.SetValue("isr", "0"); //is registered
                if (InvokeRequired)
                    Invoke(new UpdateUIStringParamDelegate(UpdateStatus), ex.Message);
                else
                    UpdateStatus(ex.Message);

                if (InvokeRequired)
                    Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                else
                    BringInViewConnect(true);
            }
        }

        /// <summary>
        /// Email and password registration, with an optional one-time code from _otp. The steps
        /// after RegisterAsync match RegisterWithGoogle step for step. The googleAuthToken
        /// parameter is not read here.
        /// </summary>
        private async Task Register(string username, string password, string otp, string googleAuthToken = null)
        {
            // The log shows only whether a one-time code was supplied: "***" when it is non-empty,
            // and nothing otherwise.
            Log.Info($"Register|{username}|otp:{(string.IsNullOrEmpty(otp) ? "" : "***")}");

            try
            {
                string respCookies, flag;
                if (!_apiHelper.LoginChallenge(out _, out respCookies, out flag))
                {
                    Log.Info("Register|Failed|" + flag);
                    pnlLoginFailed.Visible = true;
                    lblLoginFailedError.Text = flag;
                    return;
                }

                var agn = _key.GetValue("agn", Guid.NewGuid().ToString()).ToString();
                _key.SetValue("agn", agn);
                // This RegisterAsync overload carries the credentials and one-time code in place
                // of a provider token, with the same agent GUID, machine data and cookies.
                var result = await _apiHelper.RegisterAsync(otp, username, password, agn, GetMachineName(), GetLocalIpAddress(), Version.Parse(VersionInfo.Ver), respCookies).ConfigureAwait(false);

                if (result != null && result.resp_code == 200)
                {
                    Log.Info("Register|succeed|" + result);
                    ProcessTrial(new LicInfoEventArgs { Lic_Exp = result?.lic_info?.lic_exp, On_trial = result?.lic_info?.on_trial.ToString() ?? "0" });
                    _agt = result.ag_token;
                    _userName = result.user_id ?? result.username;
                    _key.SetValue("agt", result.ag_token);
                    _key.SetValue("agun", result.user_id ?? result.username);
                    _key.SetValue("email", result.username);
                    _key.SetValue("isr", "1"); //is registered
                    _key.SetValue("es_dns", result.es_ag_url);
                    _registered = true;
                    _controller_UpdateDisplayName(this, new UpdateDisplayNameEventArgs(GetMachineName(), result.username));

                    HideBusy();

                    if (!_registerRequested)
                    {
                        SetDisplay(ViewType.Connecting);
                        ShowBusy();
                        backgroundWorker1.RunWorkerAsync();
                    }
                    else
                    {
                        SetDisplay(ViewType.Connected);
                    }
                }
                else
                {
                    // A rejected login, for example a wrong password or a missing code, lands
                    // here. The server's resp_msg is shown when present.
                    Log.Info("Register|failed|" + result);
                    _key.SetValue("agt", "");
                    _key.SetValue("agun", "");
                    _key.SetValue("email", "");
                    _key.SetValue("isr", "0"); //is registered

                    if (InvokeRequired)
                        Invoke(new UpdateUIStringParamDelegate(UpdateStatus), result?.resp_msg ?? "Failed to register, please try again");
                    else
                        UpdateStatus(result?.resp_msg ?? "Failed to register, please try again");

                    if (InvokeRequired)
                        Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                    else
                        BringInViewConnect(true);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Register|Failed|" + ex.Message, ex);
                _key.SetValue("agt", "");
                _key.SetValue("agun", "");
                _key.SetValue("email", "");
                _key.SetValue("isr", "0"); //is registered
                if (InvokeRequired)
                    Invoke(new UpdateUIStringParamDelegate(UpdateStatus), ex.Message);
                else
                    UpdateStatus(ex.Message);

                if (InvokeRequired)
                    Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                else
                {
                    BringInViewConnect(true);
                }
            }
        }

        /// <summary>
        /// Completes Apple sign-in. uid is the GUID created in BtnSignInWithApple_Click, and ctoken
        /// comes from the redirect. Unlike the other routes, no login challenge is run, and ctoken
        /// takes the place of the cookies.
        /// </summary>
        private async Task RegisterWithApple(Guid uid, string ctoken)
        {
            try
            {
                var agn = _key.GetValue("agn", Guid.NewGuid().ToString()).ToString();
                _key.SetValue("agn", agn);

                var result = await _apiHelper.RegisterAsync(uid, agn, GetMachineName(), GetLocalIpAddress(), Version.Parse(VersionInfo.Ver), ctoken).ConfigureAwait(false);

                if (result != null && result.resp_code == 200)
                {
                    Log.Info("RegisterWithApple|succeed|" + result);
                    ProcessTrial(new LicInfoEventArgs { Lic_Exp = result?.lic_info?.lic_exp, On_trial = result?.lic_info?.on_trial.ToString() ?? "0" });
                    _agt = result.ag_token;
                    _userName = result.user_id ?? result.username;
                    _key.SetValue("agt", result.ag_token);
                    _key.SetValue("agun", result.user_id ?? result.username);
                    _key.SetValue("email", result.username);
                    _key.SetValue("isr", "1"); //is registered
                    _key.SetValue("es_dns", result.es_ag_url);
                    _registered = true;
                    _controller_UpdateDisplayName(this, new UpdateDisplayNameEventArgs(GetMachineName(), result.username));
                    HideBusy();

                    if (!_registerRequested)
                    {
                        SetDisplay(ViewType.Connecting);
                        ShowBusy();
                        backgroundWorker1.RunWorkerAsync();
                    }
                    else
                    {
                        SetDisplay(ViewType.Connected);
                    }
                }
                else
                {
                    Log.Info("RegisterWithApple|failed|" + result);
                    _key.SetValue("agt", "");
                    _key.SetValue("agun", "");
                    _key.SetValue("email", "");
                    _key.SetValue("isr", "0"); //is registered

                    if (InvokeRequired)
                        Invoke(new UpdateUIStringParamDelegate(UpdateStatus), result?.resp_msg ?? "Failed to register, please try again");
                    else
                        UpdateStatus(result?.resp_msg ?? "Failed to register, please try again");

                    if (InvokeRequired)
                        Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                    else
                        BringInViewConnect(true);
                }
            }
            catch (Exception ex)
            {
                Log.Error("RegisterWithApple|failed|" + ex.Message, ex);
                // This branch also writes the exception to the console as well as to the log.
                Console.WriteLine(ex);
                _key.SetValue("agt", "");
                _key.SetValue("agun", "");
                _key.SetValue("email", "");
                _key.SetValue("isr", "0"); //is registered
                if (InvokeRequired)
                    Invoke(new UpdateUIStringParamDelegate(UpdateStatus), ex.Message);
                else
                    UpdateStatus(ex.Message);

                if (InvokeRequired)
                    Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                else
                {
                    BringInViewConnect(true);
                }
            }
        }

        /// <summary>
        /// The SSO redirect callback. It receives the token or error from the query string and
        /// enrolls the agent with the token. Because the method is async void, every exception must
        /// be caught here, since none can reach the caller.
        /// </summary>
        private async void _webServer_SSORequestReceived(string ssoToken, string errorMsg = null)
        {
            Log.Info("WebServer_SSO_Request_Received_Event");
            try
            {
                // An error in the redirect skips enrollment and puts the user back on the SSO
                // login view with that message. The finally block still stops the server.
                if (!string.IsNullOrWhiteSpace(errorMsg))
                {
                    this.Invoke(new UpdateUIStringParamDelegate(UpdateStatusSSO), errorMsg);
                    SetDisplay(ViewType.LoginSSO);
                    return;
                }

                // This await has no ConfigureAwait(false), so when the callback starts on the UI
                // thread it also resumes there.
                var result = await _apiHelper.EnrollViaSSOAsync(ssoToken);

                if (result != null && result.resp_code == 200)
                {
                    Log.Info("WebServer_SSO_Request_Received_Event|succeed|" + result);
                    ProcessTrial(new LicInfoEventArgs { Lic_Exp = result?.lic_info?.lic_exp, On_trial = result?.lic_info?.on_trial.ToString() ?? "0" });
                    _agt = result.ag_token;
                    _userName = result.user_id ?? result.username;
                    _key.SetValue("agt", result.ag_token);
                    _key.SetValue("agun", result.user_id ?? result.username);
                    _key.SetValue("email", result.username);
                    _key.SetValue("isr", "1"); //is registered
                    _key.SetValue("es_dns", result.es_ag_url);
                    _registered = true;
                    _controller_UpdateDisplayName(this, new UpdateDisplayNameEventArgs(GetMachineName(), result.username));

                    HideBusy();

                    if (!_registerRequested)
                    {
                        SetDisplay(ViewType.Connecting);
                        ShowBusy();
                        backgroundWorker1.RunWorkerAsync();
                    }
                    else
                    {
                        SetDisplay(ViewType.Connected);
                    }
                }
                else
                {
                    // A non-200 enrollment stays on the SSO view and shows its message through
                    // UpdateStatusSSO. Unlike the other routes, it does not call
                    // BringInViewConnect.
                    Log.Info("WebServer_SSO_Request_Received_Event|failed|" + result);
                    _key.SetValue("agt", "");
                    _key.SetValue("agun", "");
                    _key.SetValue("email", "");
                    _key.SetValue("isr", "0"); //is registered

                    if (InvokeRequired)
                        Invoke(new UpdateUIStringParamDelegate(UpdateStatusSSO), result?.resp_msg ?? "Failed to register, please try again");
                    else
                        UpdateStatusSSO(result?.resp_msg ?? "Failed to register, please try again");
                }
            }
            catch (Exception ex)
            {
                // Exceptions, unlike a non-200 response, use UpdateStatus and go back to the
                // connect view.
                Log.Error("WebServer_SSO_Request_Received_Event|failed|" + ex.Message, ex);

                _key.SetValue("agt", "");
                _key.SetValue("agun", "");
                _key.SetValue("email", "");
                _key.SetValue("isr", "0"); //is registered
                if (InvokeRequired)
                    Invoke(new UpdateUIStringParamDelegate(UpdateStatus), ex.Message);
                else
                    UpdateStatus(ex.Message);

                if (InvokeRequired)
                    Invoke(new UpdateUIDelegateParamBool(BringInViewConnect), true);
                else
                {
                    BringInViewConnect(true);
                }
            }
            finally
            {
                // This runs on every path, including the early return for errorMsg, so the cancel
                // link is hidden and the local server stopped once the callback has been handled.
                lbCancelRegisterRequest.Visible = false;
                _webServer?.StopWebServer();
                

            }
        }

        /// <summary>
        /// Both fields are checked before returning, so an empty email and an empty password show
        /// both error panels at once.
        /// </summary>
        private async void BtnLogin_Click(object sender, EventArgs e)
        {
            pnlEmptyEmailError.Visible = usernameFieldControlEmail.Value == "";
            pnlEmptyPasswordField.Visible = usernameFieldControlPassword.Value == "";
            if (pnlEmptyPasswordField.Visible)
                pnlRememberPanel.Location = new Point(pnlRememberPanel.Location.X, pnlEmptyPasswordField.Bottom + 3);
            if (pnlEmptyEmailError.Visible || pnlEmptyPasswordField.Visible)
                return;

            // Clears any earlier message before the busy panel appears and the registration
            // starts.
            UpdateStatus("");
            ShowBusy();
            await Register(usernameFieldControlEmail.Value, usernameFieldControlPassword.Value, _otp);
            // A login challenge that does not pass shows its flag and leaves the busy panel up.
            if (!_registered)
                HideBusy();
        }

        /// <summary>
        /// Builds an authorization-code flow for the openid and email scopes. The token and
        /// authorization URLs and the client ID come from _configurations, with the library's OIDC
        /// endpoints and a fixed client ID used when a value is null.
        /// </summary>
        private void BtnSignInWithGoogle_Click(object sender, EventArgs e)
        {
            var flow = new AuthorizationCodeFlow(new AuthorizationCodeFlow.Initializer(
                _configurations.GoogleAuthUrl ?? GoogleAuthConsts.OidcAuthorizationUrl,
                _configurations.GoogleTokenUrl ?? GoogleAuthConsts.OidcTokenUrl)
            {
                ClientSecrets = new ClientSecrets { ClientId = _configurations.GoogleClientId ?? "remotedesktop-agent.apps.googleusercontent.com" },
                Scopes = new[] { "openid", "email" }
            });
            // The variable is declared before the lambda so that the lambda captures it. It holds
            // StartWebSignIn's return value by the time the browser redirect reaches the callback.
            // The token exchange sends the same redirect URI that the authorization request used.
            string redirectUri = null;
            redirectUri = StartWebSignIn(async query =>
            {
                try
                {
                    // The cancellation token lets the cancel link abort the code exchange. A
                    // cancelled or failed exchange goes to the catch block.
                    TokenResponse token = await flow.ExchangeCodeForTokenAsync("user", query["code"], redirectUri, _signInRequestCancellationTokenSource.Token);
                    EndWebSignIn();
                    await RegisterWithGoogle(token.IdToken);
                }
                catch (Exception ex)
                {
                    // A failed exchange stops the server and returns to the connect view.
                    // RegisterWithGoogle handles its own errors, so this block covers the exchange
                    // itself.
                    Log.Error("RegisterWithGoogle|Failed|" + ex.Message, ex);
                    EndWebSignIn();
                    UpdateStatus(ex.Message);
                    BringInViewConnect(true);
                }
            });
            OpenBrowser(flow.CreateAuthorizationCodeRequest(redirectUri).Build().AbsoluteUri);
        }

        private void BtnSignInWithApple_Click(object sender, EventArgs e)
        {
            // One uid is used for both the Apple sign-in URL and the later registration call,
            // which ties the redirect to this request.
            Guid uid = Guid.NewGuid();
            string redirectUri = StartWebSignIn(async query =>
            {
                // The server is stopped before registering. Exceptions from RegisterWithApple are
                // caught inside it, so this lambda has no try block.
                EndWebSignIn();
                await RegisterWithApple(uid, query["ctoken"]);
            });
            OpenBrowser(_apiHelper.AppleSignInUrl(uid, redirectUri));
        }

        private void BtnSSOSign_Click(object sender, EventArgs e)
        {
            SetDisplay(ViewType.LoginSSO);
        }

        private void BtnSSOLogin_Click(object sender, EventArgs e)
        {
            // An empty email shows its error panel, and no server is started.
            string email = usernameFieldControlSSO.Value;
            pnlEmptyEmailAddressSSO.Visible = email == "";
            if (email == "")
                return;

            UpdateStatusSSO("");
            // The NameValueCollection indexer returns null for a missing key, so a redirect
            // without "error" passes null and goes on to enrollment.
            string redirectUri = StartWebSignIn(query => _webServer_SSORequestReceived(query["token"], query["error"]));
            OpenBrowser(_apiHelper.SSOSignInUrl(email, redirectUri));
        }

        private void LbCancelRegisterRequest_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Log.Info("SignIn|Cancelled");
            // Cancels a Google code exchange that is in progress, then stops the local server,
            // hides the busy panel and returns to the login view.
            _signInRequestCancellationTokenSource?.Cancel();
            EndWebSignIn();
            HideBusy();
            SetDisplay(ViewType.Login);
        }

        /// <summary>
        /// Starts the local web server that receives a web sign-in's callback, and returns its
        /// address. The cancel link shows until the sign-in ends.
        /// </summary>
        private string StartWebSignIn(Action<NameValueCollection> callback)
        {
            // A fresh token source for each sign-in. Any earlier server is stopped first, so only
            // one callback listener runs at a time.
            _signInRequestCancellationTokenSource = new CancellationTokenSource();
            _webServer?.StopWebServer();
            _webServer = new WebService(callback);
            lbCancelRegisterRequest.Visible = true;
            lbCancelRegisterRequest.BringToFront();
            // The returned address becomes the redirect URI given to the sign-in page.
            return _webServer.StartWebServer();
        }

        private void EndWebSignIn()
        {
            // Hides the cancel link and stops the server. Because of the null-conditional call, it
            // can run when no server was ever started.
            lbCancelRegisterRequest.Visible = false;
            _webServer?.StopWebServer();
        }

        private void OpenBrowser(string address)
        {
            Log.Info("Browser|Open|" + address);
            try
            {
                // Process.Start with a URL opens it through the shell. If that fails, the failure
                // is only logged, and the sign-in waits with its cancel link showing.
                Process.Start(address);
            }
            catch (Exception ex)
            {
                Log.Error("Browser|OpenFailed|" + ex.Message + "|" + address);
            }
        }

        private void LogoutToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Runs Tsm_open_Click before the confirmation dialog is shown.
            Tsm_open_Click(sender, e);
            using (var confirmation = new SignOutConfirmation(this, "Sign out",
                       "Do you want to sign out of RemoteDesktop Agent on this computer?", "Sign out", "Cancel"))
            {
                // Any result other than OK, including closing the dialog, leaves the registration
                // as it was. The dialog is disposed on both paths.
                if (confirmation.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            Log.Info("SignOut");
            ClearRegistration();
            SetDisplay(ViewType.Login);
        }

        private string GetLocalIpAddress()
        {
            if (string.IsNullOrEmpty(_localIp))
            {
                _localIp = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";
            }
            return _localIp;
        }
    }
}
