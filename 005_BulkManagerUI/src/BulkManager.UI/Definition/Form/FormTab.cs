/*
 * JSON shape for one form tab: id, label, alias, an active flag and its FormProperty list. The
 * constructor starts the list empty.
 */
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;

namespace BulkManager.UI.Definition.Form
{
    public class FormTab
    {
        public FormTab()
        {
            Properties = new List<FormProperty>();
        }

        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// The JSON name is "active", not "isActive".
        /// </summary>
        [JsonProperty("active")]
        public bool IsActive { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("alias")]
        public string Alias { get; set; }

        [JsonProperty("properties")]
        public List<FormProperty> Properties { get; set; }
    }
}
