/*
 * Paging state for overview lists. CurrentPage is 1-based and starts at 1, and RecordsPerPage
 * starts at a core default. PageCount and Start are computed from RecordCount and RecordsPerPage
 * on every read. The model also serializes the fixed list of page-size choices.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BulkManager.UI.Model.Overview
{
    public class OverviewPaging
    {
        public OverviewPaging()
        {
            RecordsPerPage = Core.Constants.Paging.DefaultRecordsPerPage;
            CurrentPage = 1;
        }

        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }

        [JsonProperty("recordCount")]
        public int RecordCount { get; set; }

        [JsonProperty("pageCount")]
        public int PageCount
        {
            // Ceiling division: 26 records at 10 per page gives (26 + 9) / 10 = 3 pages, and 0
            // records gives 0. RecordsPerPage must not be zero, or this throws
            // DivideByZeroException.
            get { return (RecordCount + (RecordsPerPage - 1))/RecordsPerPage; }
        }

        [JsonProperty("start")]
        public int Start
        {
            // Zero-based offset of the page's first record: page 3 at 25 per page starts at (3 -
            // 1) * 25 = 50.
            get { return (CurrentPage - 1)*RecordsPerPage; }
        }

        [JsonProperty("recordsPerPage")]
        public int RecordsPerPage { get; set; }

        [JsonProperty("recordsPerPageList")]
        public List<OverviewPagingRecordCountListItem> RecordsPerPageList
        {
            get
            {
                // A new list is built on every read. The "All" choice is simply a page size of
                // 1000000.
                return new List<OverviewPagingRecordCountListItem>
                {
                    new OverviewPagingRecordCountListItem {MaxRecords = 10, Description = "10"},
                    new OverviewPagingRecordCountListItem {MaxRecords = 25, Description = "25"},
                    new OverviewPagingRecordCountListItem {MaxRecords = 50, Description = "50"},
                    new OverviewPagingRecordCountListItem {MaxRecords = 100, Description = "100"},
                    new OverviewPagingRecordCountListItem {MaxRecords = 250, Description = "250"},
                    new OverviewPagingRecordCountListItem {MaxRecords = 1000000, Description = "All"}
                }.Distinct().ToList();
            }
        }
    }
}
