using System;
using System.Configuration;
using System.Net.Http;

namespace Perception.Cloud
{
    /// <summary>
    /// Where the SELDAVIK Cloud is reached. Every request goes to ServiceAddress (setting "CloudServiceAddress" in
    /// the tool's config file, this machine by default): an upload address keeps only its path.
    /// </summary>
    public class SELDAVIKCloudManager
    {
        private const string cServiceAddressSetting = "CloudServiceAddress";
        private const string cDefaultServiceAddress = "http://127.0.0.1:8765/";

        public static string ServiceAddress { get; set; } = ConfigurationManager.AppSettings[cServiceAddressSetting] ?? cDefaultServiceAddress;

        public static Uri ResolveAddress(string address)
        {
            return new Uri(new Uri(ServiceAddress), new Uri(new Uri(ServiceAddress), address).PathAndQuery);
        }

        /// <summary>
        /// True when the service answers at all.
        /// </summary>
        public bool CheckConnectivity()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (client.GetAsync(ServiceAddress).GetAwaiter().GetResult())
                {
                    return true;
                }
            }
            catch (HttpRequestException)
            {
                return false;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }
    }
}
