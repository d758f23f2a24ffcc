/*
 * Reports license state to the client: whether it is invalid or a trial, plus a message.
 */
using Newtonsoft.Json;

namespace Bulkmanager.Model
{
    public class LicenseModel
    {
        [JsonProperty("licenseError")]
        public bool LicenseError { get; set; }

        [JsonProperty("trialLicense")]
        public bool TrialLicense { get; set; }
        
        [JsonProperty("licenseMessage")]
        public string LicenseMessage { get; set; }
    }
}
