/*
 * Column picker dialog: checkbox items for display, plus the posted columns in Original, which
 * Update writes the selections back into. UpdateUI is then set to tell the client to apply them.
 */
using BulkManager.Extensions.Model;
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.UI;
using BulkManager.UI.Attributes;
using BulkManager.UI.JSONConverters;
using BulkManager.UI.Model;
using System.Collections.Generic;
using BulkManager.UI.Model.Fields;
using Newtonsoft.Json;

namespace Bulkmanager.Model 
{
    public class SelectColumnsDialogModel : PageModel
    {
        [JsonProperty("originalColumns")]
        public List<ColumnInfo> Original { get; set; }

        [BulkManagerEditorField(Alias = "fieldSelector", NameKey = "bulkManagerGeneral/selectColumns", PropertyEditorAlias = "BulkManager.CheckBox", HideLabel = true)]
        public CheckBoxItemsModel Columns { get; set; }

        [JsonProperty("updateUI")]
        public bool UpdateUI { get; set; }
    }
}
