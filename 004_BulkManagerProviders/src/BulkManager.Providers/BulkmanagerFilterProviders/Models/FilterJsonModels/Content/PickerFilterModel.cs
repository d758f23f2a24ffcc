/*
 * Picker selection read from camel-cased JSON keys, with flags for including grandchildren and the
 * picked item itself.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content
{
    using BulkManager.Extensions.Providers.Filter;
    using Newtonsoft.Json;

    public class PickerFilterModel : IFilterItemModel
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("includeGrandChildren")]
        public bool IncludeGrandChildren { get; set; }

        [JsonProperty("includeSelf")]
        public bool IncludeSelf { get; set; }

        [JsonProperty("pickerType")]
        public string PickerType { get; set; }

        /// <summary>
        /// Only the Id decides inclusion; a name without an Id leaves the filter out.
        /// </summary>
        public bool IncludeInQuery => this.Id.HasValue;
    }
}
