/*
 * Dialog model for moving dictionary items, holding one picker field whose Id the controller uses
 * as the move target.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;

namespace BulkManager.Providers.BulkActionProviders.Dictionary.MoveDictionary
{
    public class MoveDictionaryDialogModel : DialogPageModel
    {
        public MoveDictionaryDialogModel()
        {
            // Location is created with the Folder content type, so a newly constructed model has a
            // picker and the controller can read Location.Id directly.
            Location = new PickerInfoModel { ContentType = ContentTypeEnum.Folder };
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
