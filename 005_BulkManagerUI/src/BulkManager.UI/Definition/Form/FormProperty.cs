/*
 * JSON shape for a single property in a form, serialized with camelCase names, plus its validation
 * settings. The constructor creates an empty Config dictionary and a fresh PropertyValidation.
 * Both therefore serialize as objects rather than null unless a caller replaces them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BulkManager.UI.Definition.Form
{
    public class FormProperty
    {
        public FormProperty()
        {
            Config =
                new Dictionary<string, object>();
			Validation = new PropertyValidation();
        }

        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Value is typed object, so its JSON form depends on whatever is assigned to it.
        /// </summary>
        [JsonProperty("value")]
        public object Value { get; set; }

        [JsonProperty("alias")]
        public string Alias { get; set; }

        [JsonProperty("editor")]
        public string Editor { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("view")]
        public string View { get; set; }

        [JsonProperty("config")]
        public IDictionary<string, object> Config { get; set; }

        [JsonProperty("hideLabel")]
        public bool HideLabel { get; set; }

		[JsonProperty("validation")]
	    public PropertyValidation Validation { get; set; }
    }

	/// <summary>
	/// Mandatory and Pattern serialize as "mandatory" and "pattern" inside a property's
	/// "validation" object.
	/// </summary>
	public class PropertyValidation
	{
		[JsonProperty("mandatory")]
		public bool Mandatory { get; set; }

		[JsonProperty("pattern")]
		public string Pattern { get; set; }
    }
}
