using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.UI.JSONConverters;
using Newtonsoft.Json;

namespace BulkManager.UI.Model.Overview
{
    public abstract class OverviewPageModel : PageModel
    {
        protected OverviewPageModel()
        {
            Paging = new OverviewPaging();
        }

        [JsonProperty("noRecordsMessage")]
        public string NoRecordsMessage { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [JsonProperty("data")]
        public System.Data.DataTable Data { get; set; }

        /// <summary>
        /// Gets or sets the paging.
        /// </summary>
        /// <value>
        /// The paging.
        /// </value>
        [JsonProperty("paging")]
        public OverviewPaging Paging { get; private set; }

        /// <summary>
        /// Gets or sets if the model holds available records.
        /// </summary>
        /// <value>
        /// If the model holds available records .
        /// </value>
        [JsonProperty("hasRecords")]
        public bool HasRecords
        {
            get
            {
                return Data != null && Data.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Gets or sets the result order by property.
        /// </summary>
        /// <value>
        /// The result order by property.
        /// </value>
        [JsonProperty("orderByProperty")]
        public string OrderByProperty { get; set; }

        /// <summary>
        /// Gets or sets the result order by direction.
        /// </summary>
        /// <value>
        /// The result order by direction.
        /// </value>
        [JsonProperty("orderByDirection")]
        [JsonConverter(typeof(CamelCaseEnumConverter))]
        public OrderByDirection OrderByDirection { get; set; }

        /// <summary>
        /// Gets or sets if the Search result is visible
        /// </summary>
        /// <value>
        /// If the Search result is visible
        /// </value>
        [JsonProperty("showSearchResult")]
        public bool ShowSearchResult { get; set; }

        /// <summary>
        /// Gets or sets whether the use may alter the amount of records per page.
        /// </summary>
        /// <value>
        /// The user may change the default record count.
        /// </value>
        [JsonProperty("allowRecordCountChange")]
        public bool AllowRecordCountChange { get; set; }

        /// <summary>
        /// Gets or sets if all records must be selected.
        /// </summary>
        /// <value>
        /// If the search must be refrehed
        /// </value>
        [JsonProperty("selectAll")]
        public bool SelectAll { get; set; }

        /// <summary>
        /// Gets or sets if paging must be reset
        /// </summary>
        /// <value>
        /// If the search must be refrehed
        /// </value>
        [JsonProperty("resetPaging")]
        public bool ResetPaging
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    Paging.CurrentPage = 1;
                }
            }
        }
    }
}
