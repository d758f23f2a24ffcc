/*
 * Holds the full state of one bulk manager screen and round-trips between client and server on
 * every call. It carries the provider, columns, filter, available bulk actions and the fields of
 * the "save" tab.
 */
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.UI.JSONConverters;
using BulkManager.UI.Model.Overview;
using System;
using System.Collections.Generic;
using BulkManager.UI.Attributes;
using Newtonsoft.Json;

namespace Bulkmanager.Model
{
    public class BulkManagerModel : OverviewPageModel
    {
        /// <summary>
        /// Columns and Filter start non-empty so that Initialize can fill them in place. ProviderId
        /// can only be set here.
        /// </summary>
        public BulkManagerModel(string providerId)
        {
            Columns = new List<ColumnInfo>();
            Filter = new BulkManagerFilter(providerId);
            ProviderId = providerId;
        }

        [JsonProperty("icon")] public string Icon { get; set; }

        /// <summary>
        /// Guid.Empty until the search is first saved.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("saveForm")]
        public bool SaveForm { get; set; }

        [JsonProperty("showProOptions")]
        public bool ShowProOptions { get; set; }

        [JsonProperty("providerId")]
        public string ProviderId { get; private set; }

        /// <summary>
        /// The internal setter lets CopyToModel swap in merged columns.
        /// </summary>
        [JsonProperty("columns")]
        public List<ColumnInfo> Columns { get; internal set; }

        [BulkManagerEditorField(Alias = "filter", PropertyEditorAlias = "BulkManager.Filter", HideLabel = true)]
        public BulkManagerFilter Filter { get; set; }

        [JsonProperty("bulkActions")]
        public List<BulkActionProvider> BulkActions { get; set; }

        [BulkManagerEditorField(Alias = "saveAs", NameKey = "bulkManagerSave/name", DescriptionKey = "bulkManagerSave/description", PropertyEditorAlias = "Umbraco.Textbox", TabAlias = "save")]
        public string SaveAs { get; set; }
        
        /// <summary>
        /// Saved into the state as BindDataOnLoad, and when set, Initialize runs the search at
        /// once.
        /// </summary>
        [BulkManagerEditorField(Alias = "showDataDirectly", NameKey = "bulkManagerSave/showDataDirectly", DescriptionKey = "bulkManagerSave/showDataDirectlyDescription", PropertyEditorAlias = "BulkManager.BooleanCheckBox", TabAlias = "save")]
        public bool ShowDataDirectly { get; set; }

        /// <summary>
        /// Passed straight into StateModel.ThisUser when saving.
        /// </summary>
        [BulkManagerEditorField(Alias = "thisUser", NameKey = "bulkManagerSave/saveThisUser", DescriptionKey = "bulkManagerSave/saveThisUserDescription", PropertyEditorAlias = "BulkManager.BooleanCheckBox", TabAlias = "save")]
        public bool ThisUser { get; set; }
    }
}
