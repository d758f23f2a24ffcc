using Newtonsoft.Json;

namespace BulkManager.UI.Model
{
    public class StatusMessage
    {
        /// <summary>
        /// Gets or sets the Header.
        /// </summary>
        /// <value>
        /// The Header.
        /// </value>
        [JsonProperty("header")]
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets if the Notification is an Error.
        /// </summary>
        /// <value>
        /// If the Notification is an Error.
        /// </value>
        [JsonProperty("isError")]
        public bool IsError { get; set; }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        /// <value>
        /// The Description.
        /// </value>
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
