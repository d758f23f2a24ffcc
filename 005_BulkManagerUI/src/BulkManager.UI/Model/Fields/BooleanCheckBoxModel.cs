/*
 * JSON model for a single checkbox, holding one boolean serialized as "value".
 */
using Newtonsoft.Json;

namespace BulkManager.UI.Model.Fields
{
    public class BooleanCheckBoxModel
    {
        [JsonProperty("value")]
        public bool Value { get; set; }
    }
}
