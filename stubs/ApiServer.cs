// Stand-in for the API server, the web sign-in providers (Google, Apple, single sign-on) and the
// update download site: one HttpListener on 127.0.0.1. Accounts come from a users file, one
// "email|password|one-time code" a line (the code may be left out). Each sign-in page approves at
// once and redirects to the agent's callback address, as the browser would after the user signs
// in. Tokens are accepted only if this stand-in issued them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Stubs
{
    public class ApiServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string[]> _users = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DateTime> _firstRegistration = new Dictionary<string, DateTime>();
        private readonly HashSet<string> _cookies = new HashSet<string>();
        // Issued tokens: Google codes and id tokens, Apple uid+ctoken and SSO tokens, each to an email.
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly string _updatesFolder;

        public ApiServer(int port, string usersFile, string updatesFolder)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _updatesFolder = updatesFolder;
            foreach (string line in File.ReadAllLines(usersFile).Where(l => l.Contains("|")))
            {
                string[] fields = line.Trim().Split('|');
                _users[fields[0]] = fields;
            }
        }

        public string BaseUrl { get; }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                lock (_tokens)
                    Handle(context.Request, context.Response);
            }
            catch (Exception ex)
            {
                Console.WriteLine("api: " + ex);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            NameValueCollection query = request.QueryString;
            var form = new NameValueCollection();
            if (request.HasEntityBody)
            {
                foreach (string pair in new StreamReader(request.InputStream).ReadToEnd().Split('&'))
                {
                    string[] parts = pair.Split('=');
                    form[Unescape(parts[0])] = parts.Length > 1 ? Unescape(parts[1]) : "";
                }
            }
            Console.WriteLine("api: " + request.HttpMethod + " " + path);

            switch (path)
            {
                case "/api/login_challenge":
                    string cookie = Guid.NewGuid().ToString("N");
                    _cookies.Add(cookie);
                    response.Headers.Add("Set-Cookie", "challenge=" + cookie + "; path=/");
                    Json(response, new { resp_code = 200, resp_msg = "" });
                    return;
                case "/api/agent/register":
                    Json(response, RegisterWithPassword(form, request));
                    return;
                case "/api/agent/register_google":
                    Json(response, Register(Challenged(request) ? Take(form["google_token"]) : null, form));
                    return;
                case "/api/agent/register_apple":
                    Json(response, Register(Take(form["uid"] + "|" + form["ctoken"]), form));
                    return;
                case "/api/agent/enroll_sso":
                    Json(response, Register(Take(form["sso_token"]), form));
                    return;
                // Google's authorize endpoint rejects a request whose client_id it does not know
                // or whose redirect_uri is not registered for that client, but here client_id,
                // scope and response_type are ignored and any redirect_uri is followed.
                case "/oauth/google/authorize":
                    // Signs in as the first account of the users file.
                    Redirect(response, query["redirect_uri"], "code=" + Issue(_users.Keys.First()) + "&state=" + Uri.EscapeDataString(query["state"] ?? ""));
                    return;
                case "/oauth/google/token":
                    string email = Take(form["code"]);
                    if (email == null)
                    {
                        response.StatusCode = 400;
                        Json(response, new { error = "invalid_grant" });
                        return;
                    }
                    // Google returns the id token as a signed JWT and checks the client
                    // credentials and redirect_uri on this exchange, but here only the code is
                    // checked and both tokens are opaque random strings that only this class's
                    // Take accepts.
                    Json(response, new { access_token = Issue(email), id_token = Issue(email), token_type = "Bearer", expires_in = 3600 });
                    return;
                case "/signin/apple":
                    string ctoken = Guid.NewGuid().ToString("N");
                    _tokens[query["uid"] + "|" + ctoken] = _users.Keys.First();
                    Redirect(response, query["redirect_uri"], "ctoken=" + ctoken);
                    return;
                case "/signin/sso":
                    Redirect(response, query["redirect_uri"], _users.ContainsKey(query["email"] ?? "")
                        ? "token=" + Issue(query["email"])
                        : "error=" + Uri.EscapeDataString("No single sign-on account for " + query["email"]));
                    return;
            }

            string file = path.StartsWith("/downloads/") ? Path.Combine(_updatesFolder, Path.GetFileName(path)) : null;
            if (file == null || !File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private object RegisterWithPassword(NameValueCollection form, HttpListenerRequest request)
        {
            if (!Challenged(request))
                return new { resp_code = 403, resp_msg = "Login challenge missing" };
            string[] user;
            if (!_users.TryGetValue(form["username"] ?? "", out user) || user[1] != form["password"])
                return new { resp_code = 401, resp_msg = "Invalid email or password" };
            if (user.Length > 2 && user[2] != "" && user[2] != form["otp"])
                return new { resp_code = 401, resp_msg = "Invalid one-time code" };
            return Register(user[0], form);
        }

        private object Register(string email, NameValueCollection form)
        {
            if (email == null)
                return new { resp_code = 401, resp_msg = "Sign-in token not accepted" };
            if (!_firstRegistration.ContainsKey(email))
                _firstRegistration[email] = DateTime.Today;
            Console.WriteLine("api: registered " + email + " agent " + form["agent_id"] + " " + form["machine_name"]);
            return new
            {
                resp_code = 200,
                resp_msg = "OK",
                ag_token = Guid.NewGuid().ToString("N"),
                user_id = "user-" + email.GetHashCode().ToString("x"),
                username = email,
                es_ag_url = BaseUrl + "/es",
                lic_info = new { lic_exp = _firstRegistration[email].AddDays(14).ToString("yyyy-MM-dd"), on_trial = 1 }
            };
        }

        private bool Challenged(HttpListenerRequest request)
        {
            return (request.Headers["Cookie"] ?? "").Split(';').Select(c => c.Trim()).Any(c => c.StartsWith("challenge=") && _cookies.Contains(c.Substring(10)));
        }

        private string Issue(string email)
        {
            string token = Guid.NewGuid().ToString("N");
            _tokens[token] = email;
            return token;
        }

        /// <summary>
        /// The email a token was issued for, or null; each token is taken once.
        /// </summary>
        private string Take(string token)
        {
            string email;
            if (token == null || !_tokens.TryGetValue(token, out email))
                return null;
            _tokens.Remove(token);
            return email;
        }

        private static string Unescape(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        private static void Redirect(HttpListenerResponse response, string address, string parameters)
        {
            response.Redirect(address + (address.Contains("?") ? "&" : "?") + parameters);
        }

        private static void Json(HttpListenerResponse response, object value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
