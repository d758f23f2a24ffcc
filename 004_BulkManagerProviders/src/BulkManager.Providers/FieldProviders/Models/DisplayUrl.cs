/*
 * Link-cell payload serialized by the field providers. The JsonProperty attributes fix the JSON
 * keys in lowercase: type, url, title, caption and id.
 */
using Newtonsoft.Json;

namespace BulkManager.Providers.FieldProviders.Models
{
	public class DisplayUrl
	{
		[JsonProperty("type")]
		public string Type { get; set; }
		[JsonProperty("url")]
		public string Url { get; set; }
		[JsonProperty("title")]
		public string Title { get; set; }
		[JsonProperty("caption")]
		public string Caption { get; set; }
		[JsonProperty("id")]
		public int Id { get; set; }
	}
}
