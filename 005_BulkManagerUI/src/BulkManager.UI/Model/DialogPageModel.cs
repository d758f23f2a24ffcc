using System.Collections.Generic;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using Newtonsoft.Json;

namespace BulkManager.UI.Model
{
    public abstract class DialogPageModel : PageModel
    {
        protected DialogPageModel()
        {
            Id = System.Guid.NewGuid().AsString();
            StatusMessage = TranslationHelper.Localize("bulkManagerGeneral/initializing");
        }

        /// <summary>
        /// Gets or sets if the indiciator must stop
        /// </summary>
        [JsonProperty("updateUI")]
        public bool UpdateUI { get; set; }

        /// <summary>
        /// Gets or sets the Intro.
        /// </summary>
        /// <value>
        /// The Intro.
        /// </value>
        [JsonProperty("intro")]
        public string Intro { get; set; }

        /// <summary>
        /// Gets or sets the Selected Items.
        /// </summary>
        /// <value>
        /// The Selected Items.
        /// </value>
        [JsonProperty("selectedItems")]
        public List<string> SelectedItems { get; set; }

        /// <summary>
        /// Gets or sets if the Ok Button must be hidden.
        /// </summary>
        /// <value>
        /// If the Ok Button must be hidden.
        /// </value>
        [JsonProperty("hideOk")]
        public bool HideOk { get; set; }

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [JsonProperty("id")]
        public string Id { get; private set; }

        /// <summary>
        /// Gets or sets the StatusMessage
        /// </summary>
        /// <value>
        /// The StatusMessage.
        /// </value>
        [JsonProperty("statusMessage")]
        public string StatusMessage { get; set; }

        /// <summary>
        /// Gets or sets if the indiciator must stop
        /// </summary>
        [JsonProperty("finished")]
        public bool Finished { get; set; }

        /// <summary>
        /// Gets or sets if the action must start
        /// </summary>
        [JsonProperty("executeAction")]
        public bool ExecuteAction { get; set; }
    }
}
