/*
 * JSON shape of an item with camel-case keys id, sortOrder and value, each serialized as a string.
 */
using Newtonsoft.Json;

namespace BulkManager.UI.Definition
{
    public class AngularItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sortOrder")]
        public string SortOrder { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
