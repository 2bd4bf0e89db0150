using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PersonalCloudHelper
{
    public class APIServerHelper
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly string _baseUrl;

        public APIServerHelper(CancellationTokenSource cancellationTokenSource, string baseUrl)
        {
            _cancellationTokenSource = cancellationTokenSource;
            _baseUrl = baseUrl;
        }

        public bool LoginChallange(out HttpStatusCode statusCode, out string cookies, out string flag)
        {
            throw new NotImplementedException();
        }

        public Task<APIServerResponse> RegisterAsync(string otp, string username, string password, string agentId, string machineName, string localIp, Version version, string cookies)
        {
            throw new NotImplementedException();
        }

        public Task<APIServerResponse> RegisterAsync(string googleAuthToken, string agentId, string machineName, string localIp, Version version, string cookies)
        {
            throw new NotImplementedException();
        }

        public Task<APIServerResponse> RegisterAsync(Guid uid, string agentId, string machineName, string localIp, Version version, string ctoken)
        {
            throw new NotImplementedException();
        }

        public Task<APIServerResponse> EnrollViaSSOAsync(string ssoToken)
        {
            throw new NotImplementedException();
        }
    }

    public class APIServerResponse
    {
        public int resp_code { get; set; }
        public string resp_msg { get; set; }
        public string ag_token { get; set; }
        public string user_id { get; set; }
        public string username { get; set; }
        public string es_ag_url { get; set; }
        public LicInfo lic_info { get; set; }
    }

    public class LicInfo
    {
        public DateTime? lic_exp { get; set; }
        public int on_trial { get; set; }
    }
}
