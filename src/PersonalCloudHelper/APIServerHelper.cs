/*
 * Calls the API server for agent sign-in and registration. LoginChallenge is a blocking GET that
 * reduces the server's Set-Cookie header to a Cookie header string. That string goes to the
 * OTP/password and Google RegisterAsync overloads, while the Apple and SSO calls send none. Every
 * POST goes through PostAsync as form fields, which AgentFields builds for registrations. The JSON
 * reply is read into an APIServerResponse. AppleSignInUrl and SSOSignInUrl only build browser
 * addresses, whose redirect target later receives the token the registration needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;

namespace PersonalCloudHelper
{
    /// <summary>
    /// The API server's agent calls, over HTTP against the base address given. Each call stops
    /// when the cancellation token source is cancelled.
    /// </summary>
    public class APIServerHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "api_helper".PadRight(20));
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly string _baseUrl;
        /// <summary>
        /// With UseCookies off, the handler keeps no cookies of its own and sends the Cookie header
        /// that PostAsync adds by hand.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler { UseCookies = false });

        public APIServerHelper(CancellationTokenSource cancellationTokenSource, string baseUrl)
        {
            _cancellationTokenSource = cancellationTokenSource;
            _baseUrl = baseUrl.TrimEnd('/');
        }

        /// <summary>
        /// Asks the server for a login challenge; its cookies go with the registration. The flag is
        /// the text to show when the challenge does not pass.
        /// </summary>
        public bool LoginChallenge(out HttpStatusCode statusCode, out string cookies, out string flag)
        {
            cookies = "";
            var request = (HttpWebRequest)WebRequest.Create(_baseUrl + "/api/login_challenge");
            try
            {
                // Cancelling the token aborts the blocking GetResponse, which then throws a
                // WebException that the catch below handles.
                using (_cancellationTokenSource.Token.Register(request.Abort))
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    statusCode = response.StatusCode;
                    // Only each cookie's name=value is kept, so "a=1; Path=/, b=2; HttpOnly"
                    // becomes "a=1; b=2"; a missing header gives "".
                    cookies = string.Join("; ", (response.Headers["Set-Cookie"] ?? "").Split(',').Select(c => c.Split(';')[0].Trim()));
                    APIServerResponse body = JsonConvert.DeserializeObject<APIServerResponse>(reader.ReadToEnd());
                    // An empty body deserializes to null, which leaves flag empty.
                    flag = body?.resp_msg ?? "";
                    Log.Info("API|LoginChallenge|" + (int)statusCode + "|" + body);
                    // Success needs both HTTP 200 and resp_code 200 in the body.
                    return statusCode == HttpStatusCode.OK && body?.resp_code == 200;
                }
            }
            catch (WebException ex)
            {
                // GetResponse also throws for error statuses, so a non-2xx reply lands here with
                // its status; with no response at all the status is 0.
                statusCode = (ex.Response as HttpWebResponse)?.StatusCode ?? 0;
                flag = "Could not reach the RemoteDesktop server: " + ex.Message;
                Log.Error("API|LoginChallenge|Failed|" + ex.Message);
                return false;
            }
        }

        public Task<APIServerResponse> RegisterAsync(string otp, string username, string password, string agentId, string machineName, string localIp, Version version, string cookies)
        {
            return PostAsync("/api/agent/register", cookies, AgentFields(agentId, machineName, localIp, version,
                "otp", otp, "username", username, "password", password));
        }

        public Task<APIServerResponse> RegisterAsync(string googleAuthToken, string agentId, string machineName, string localIp, Version version, string cookies)
        {
            return PostAsync("/api/agent/register_google", cookies, AgentFields(agentId, machineName, localIp, version,
                "google_token", googleAuthToken));
        }

        /// <summary>
        /// The Apple overload sends the uid and ctoken fields and no cookies.
        /// </summary>
        public Task<APIServerResponse> RegisterAsync(Guid uid, string agentId, string machineName, string localIp, Version version, string ctoken)
        {
            return PostAsync("/api/agent/register_apple", null, AgentFields(agentId, machineName, localIp, version,
                "uid", uid.ToString(), "ctoken", ctoken));
        }

        public Task<APIServerResponse> EnrollViaSSOAsync(string ssoToken)
        {
            return PostAsync("/api/agent/enroll_sso", null, new Dictionary<string, string> { { "sso_token", ssoToken } });
        }

        /// <summary>
        /// The API's Apple sign-in page, which hands the ctoken for this uid to the redirect address.
        /// </summary>
        public string AppleSignInUrl(Guid uid, string redirectUri)
        {
            // A Guid needs no escaping, while the redirect address is escaped as a single query
            // value.
            return _baseUrl + "/signin/apple?uid=" + uid + "&redirect_uri=" + Uri.EscapeDataString(redirectUri);
        }

        /// <summary>
        /// The API's single sign-on page, which hands a token or an error to the redirect address.
        /// </summary>
        public string SSOSignInUrl(string email, string redirectUri)
        {
            return _baseUrl + "/signin/sso?email=" + Uri.EscapeDataString(email) + "&redirect_uri=" + Uri.EscapeDataString(redirectUri);
        }

        private static Dictionary<string, string> AgentFields(string agentId, string machineName, string localIp, Version version, params string[] more)
        {
            var fields = new Dictionary<string, string>
            {
                { "agent_id", agentId },
                { "machine_name", machineName },
                { "local_ip", localIp },
                { "version", version.ToString() }
            };
            // The extra values are name/value pairs: ("otp", "123456", "username", "u") adds two
            // fields. A null value is sent as "", a name already present is overwritten, and an
            // odd count throws on more[i + 1].
            for (int i = 0; i < more.Length; i += 2)
                fields[more[i]] = more[i + 1] ?? "";
            return fields;
        }

        private async Task<APIServerResponse> PostAsync(string path, string cookies, Dictionary<string, string> fields)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + path) { Content = new FormUrlEncodedContent(fields) };
            // Calls without a challenge pass null, and no Cookie header is added.
            if (!string.IsNullOrEmpty(cookies))
                request.Headers.Add("Cookie", cookies);
            // Cancellation surfaces as an exception to the caller, but error statuses do not
            // throw; their body is still parsed.
            using (HttpResponseMessage response = await _httpClient.SendAsync(request, _cancellationTokenSource.Token).ConfigureAwait(false))
            {
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                Log.Info("API|" + path + "|" + (int)response.StatusCode);
                // An empty body yields null.
                return JsonConvert.DeserializeObject<APIServerResponse>(body);
            }
        }
    }

    /// <summary>
    /// The property names match the server's JSON keys exactly, so renaming one stops it from being
    /// filled.
    /// </summary>
    public class APIServerResponse
    {
        public int resp_code { get; set; }
        public string resp_msg { get; set; }
        public string ag_token { get; set; }
        public string user_id { get; set; }
        public string username { get; set; }
        public string es_ag_url { get; set; }
        public LicInfo lic_info { get; set; }

        /// <summary>
        /// For the logs: whether a token came, never its value.
        /// </summary>
        public override string ToString()
        {
            // A missing licence gives empty lic_exp and on_trial parts.
            return "resp_code:" + resp_code + "|resp_msg:" + resp_msg + "|user_id:" + user_id + "|username:" + username +
                   "|ag_token:" + (string.IsNullOrEmpty(ag_token) ? "" : "****") +
                   "|lic_exp:" + lic_info?.lic_exp?.ToString("yyyy-MM-dd") + "|on_trial:" + lic_info?.on_trial;
        }
    }

    public class LicInfo
    {
        public DateTime? lic_exp { get; set; }
        public int on_trial { get; set; }
    }
}
