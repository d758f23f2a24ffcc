/*
 * One filter condition passed to a provider's Search; only Value is serialized, while Alias, Name,
 * Type and Operators are skipped by JsonIgnore.
 */
using BulkManager.Extensions.Model;
using Newtonsoft.Json;
using System;

namespace BulkManager.Extensions.Providers.Filter
{
    public class BulkManagerFilterItem
    {
        public BulkManagerFilterItem()
        {
        }

        [JsonIgnore]
        public string Alias { get; set; }

        [JsonIgnore]
        public string Name { get; set; }

        [JsonIgnore]
        public string Type { get; set; }

        [JsonIgnore]
        public DropDownSelectorModel Operators { get; set; }

        public IFilterItemModel Value { get; set; }
    }
}
