using System.Collections.Generic;
using System.Linq;
using BulkManager.UI.Definition.Form;
using Newtonsoft.Json;

namespace BulkManager.UI.Model
{
    public abstract class PageModel
    {
        /// <summary>
        /// Gets or sets Name of the page
        /// </summary>
        /// <value>
        /// The Name.
        /// </value>
        [JsonProperty("pageName")]
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        [JsonProperty("path")]
        public string[] Path { get; set; }

        /// <summary>
        /// Gets or sets if this is a postback.
        /// </summary>
        [JsonProperty("isPostBack")]
        public bool IsPostBack { get; set; }

        /// <summary>
        /// Gets or sets if the model is valid
        /// </summary>
        [JsonProperty("isInValid")]
        public bool IsInValid
        {
            get
            {
                return ValidationMessages.Any();
            }
        }

        /// <summary>
        /// Gets or sets if the model has warnings
        /// </summary>
        [JsonProperty("hasWarnings")]
        public bool HasWarnings
        {
            get
            {
                return Warnings.Any();
            }
        }

        /// <summary>
        /// Gets or sets the Notification Status.
        /// </summary>
        /// <value>
        /// The Notification Status.
        /// </value>
        [JsonProperty("notificationStatus")]
        public StatusMessage NotificationStatus => _statusMessage ?? (_statusMessage = new StatusMessage());

        /// <summary>
        /// Gets or sets the validation messages.
        /// </summary>
        /// <value>
        /// The validation messages.
        /// </value>
        [JsonProperty("validationMessages")]
        public List<string> ValidationMessages
            => _validationMessages ?? (_validationMessages = new List<string>());

        /// <summary>
        /// Gets or sets the validation messages.
        /// </summary>
        /// <value>
        /// The validation messages.
        /// </value>
        [JsonProperty("warnings")]
        public List<string> Warnings
            => _warnings ?? (_warnings = new List<string>());

        /// <summary>
        /// Gets or sets the Fields.
        /// </summary>
        /// <value>
        /// The Fields.
        /// </value>
        [JsonProperty("tabs")]
        public List<FormTab> Tabs => _tabs ?? (_tabs = new List<FormTab>());

        /// <summary>
        /// For some the fields a isn't needed 
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <returns></returns>
        public virtual bool RenderField(string alias)
        {
            return true;
        }

        private StatusMessage _statusMessage;
        private List<FormTab> _tabs;
        private List<string> _validationMessages;
        private List<string> _warnings;
    }
}
