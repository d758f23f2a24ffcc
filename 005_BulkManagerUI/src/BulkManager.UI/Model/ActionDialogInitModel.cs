using System.Collections.Generic;
using Newtonsoft.Json;

namespace BulkManager.UI.Model
{
    /// <summary>
    /// Holds the selected item keys, serialized to JSON under "selectedItems".
    /// </summary>
    public class ActionDialogInitModel
    {
        /// <summary>
        /// Gets or sets the Selected Items.
        /// </summary>
        /// <value>
        /// The Selected Items.
        /// </value>
        [JsonProperty("selectedItems")]
        public List<string> SelectedItems { get; set; }
    }
}
