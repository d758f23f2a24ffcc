/*
 * Carries everything DoExport needs to rerun a search without paging: provider, columns, sort and
 * filter, plus the chosen output format. The format list is created empty in the constructor, and
 * the export Initialize call fills it.
 */
using System.Collections.Generic;
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.UI.Attributes;
using BulkManager.UI.JSONConverters;
using BulkManager.UI.Model;
using Newtonsoft.Json;

namespace Bulkmanager.Model
{
    public class ExportModel : DialogPageModel
    {
        public ExportModel()
        {
            ExportFormat = new DropDownSelectorModel();
        }

        [JsonProperty("providerId")]
        public string ProviderId { get; set; }

        [JsonProperty("columns")]
        public List<ColumnInfo> Columns { get; internal set; }

        [JsonProperty("orderByProperty")]
        public string OrderByProperty { get; set; }

        /// <summary>
        /// Sent as camel-case text instead of a number.
        /// </summary>
        [JsonProperty("orderByDirection")]
        [JsonConverter(typeof(CamelCaseEnumConverter))]
        public OrderByDirection OrderByDirection { get; set; }

        [JsonProperty("filter")]
        public BulkManagerFilter Filter { get; set; }

        [BulkManagerEditorField(Alias = "exportFormat", NameKey = "bulkManagerExportDialog/exportFormat", PropertyEditorAlias = "BulkManager.DropDown")]
        public DropDownSelectorModel ExportFormat { get; set; }
    }
}
