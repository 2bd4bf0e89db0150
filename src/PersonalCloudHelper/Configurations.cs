using System.Configuration;

namespace PersonalCloudHelper
{
    /// <summary>
    /// The program's appSettings. A property is null where its key is absent or empty, so the
    /// caller's own address applies.
    /// </summary>
    public class Configurations
    {
        public string ApiServer => Setting("ApiServer");
        public string UpdateConfigUrl => Setting("UpdateConfigUrl");
        public string GoogleAuthUrl => Setting("GoogleAuthUrl");
        public string GoogleTokenUrl => Setting("GoogleTokenUrl");
        public string GoogleClientId => Setting("GoogleClientId");
        public int? ServicePort => int.TryParse(Setting("ServicePort"), out int port) ? port : (int?)null;

        private static string Setting(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }
    }
}
