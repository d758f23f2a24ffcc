/*
 * One page-size choice: MaxRecords is the records-per-page value and Description is its label,
 * such as "25" or "All".
 */
using Newtonsoft.Json;

namespace BulkManager.UI.Model.Overview
{
    public class OverviewPagingRecordCountListItem
    {
        [JsonProperty("maxRecords")]
        public int MaxRecords { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
