/*
 * Carries the target location chosen in the move dialog's picker. The constructor creates an empty
 * PickerInfoModel, so the controller's reads of Location.Id work on a new model and an unpicked Id
 * fails validation.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;

namespace BulkManager.Providers.BulkActionProviders.Content.MoveContent
{
    public class MoveDialogModel : DialogPageModel
    {
        private PickerInfoModel _location;

        public MoveDialogModel()
        {
            Location = new PickerInfoModel();
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        [BulkManagerEditorField(Alias = "location", NameKey = "bulkManagerActionMove/location", PropertyEditorAlias = "BulkManager.Picker")]
        public PickerInfoModel Location
        {
            get { return _location; }
            set { _location = value; }
        }

     
    }
}
