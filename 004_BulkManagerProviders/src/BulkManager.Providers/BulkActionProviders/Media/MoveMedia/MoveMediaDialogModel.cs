/*
 * Dialog model for moving media, with one picker field whose Id the controller turns into the move
 * target.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;

namespace BulkManager.Providers.BulkActionProviders.Media.MoveMedia
{
    public class MoveMediaDialogModel : DialogPageModel
    {
        public MoveMediaDialogModel()
        {
            // Unlike the other dialog pickers, this default sets no content type; the controller's
            // Initialize replaces it with an Image picker.
            Location = new PickerInfoModel();
        }

        [BulkManagerEditorField(Alias = "location", PropertyEditorAlias = "BulkManager.Picker", NameKey = "bulkManagerActionMove/location")]
        public PickerInfoModel Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }

        private PickerInfoModel location;
    }
}
