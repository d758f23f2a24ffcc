using BulkManager.Extensions.Model.Filter;
using Newtonsoft.Json;
using System.Collections.Generic;
using Umbraco.Core;

namespace BulkManager.Extensions.Providers.Filter
{
    public class BulkManagerFilter
    {

        [JsonProperty("bulkManagerProviderAlias")]
        public string BulkManagerProviderAlias { get; set; }

        /// <summary>
        /// All options which can be selected in the UI
        /// </summary>
        [JsonProperty("options")]
        public List<BulkManagerFilterOptionVm> FilterOptions { get; set; }

        /// <summary>
        /// Every selected option will be added to this list
        /// </summary>
        [JsonProperty("items")]
        public List<BulkmanagerFilterItemVm> FilterItems { get; set; }

        public BulkManagerFilter(string providerAlias)
        {
            this.FilterOptions = new List<BulkManagerFilterOptionVm>();
            this.FilterItems = new List<BulkmanagerFilterItemVm>();
            this.BulkManagerProviderAlias = providerAlias;
        }
    }
}
