using Newtonsoft.Json;

namespace BulkManager.Extensions.Model.Filter
{
    /// <summary>
    /// A filter row as the page sends and receives it; its value is the JSON of the row's filter model.
    /// </summary>
    public class BulkmanagerFilterItemVm
    {
        [JsonProperty("alias")]
        public string Alias { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("operators")]
        public DropDownSelectorModel Operators { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("shouldUpdate")]
        public bool ShouldUpdate { get; set; }
    }

    /// <summary>
    /// A filter option as the page shows it; its default value is the JSON of the option's filter model.
    /// </summary>
    public class BulkManagerFilterOptionVm
    {
        [JsonProperty("providerAlias")]
        public string ProviderAlias { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("operators")]
        public DropDownSelectorModel Operators { get; set; }

        [JsonProperty("defaultValue")]
        public string DefaultValue { get; set; }
    }
}
