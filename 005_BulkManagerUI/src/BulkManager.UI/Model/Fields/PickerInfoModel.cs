/*
 * JSON model of a picked item, holding its id, name and content type; the type is written as a
 * camel-case string such as "folder".
 */
using BulkManager.UI.JSONConverters;
using Newtonsoft.Json;

namespace BulkManager.UI.Model.Fields
{
    public class PickerInfoModel
    {
        /// <summary>
        /// Nullable, so an item without an id serializes as null.
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contentType")]
        [JsonConverter(typeof(CamelCaseEnumConverter))]
        public ContentTypeEnum ContentType { get; set; }
    }

}
