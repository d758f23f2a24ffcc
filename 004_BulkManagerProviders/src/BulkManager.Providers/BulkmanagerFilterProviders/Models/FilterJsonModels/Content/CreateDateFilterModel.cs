/*
 * Holds the create date from the JSON key dateValue. An unset date stays at DateTime.MinValue, so
 * IncludeInQuery is false.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content
{
    using System;

    using BulkManager.Extensions.Providers.Filter;

    using Newtonsoft.Json;

    public class CreateDateFilterModel : IFilterItemModel
    {
        [JsonProperty("dateValue")]
        public DateTime DateValue { get; set; }

        public bool IncludeInQuery => this.DateValue > DateTime.MinValue;
    }
}
