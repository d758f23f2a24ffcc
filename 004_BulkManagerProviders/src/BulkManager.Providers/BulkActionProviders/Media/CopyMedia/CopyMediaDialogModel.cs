/*
 * Holds the three inputs of the media copy dialog: a target picker, a checkbox for relating each
 * copy to its original, and a numeric copy count. Each input is bound to an editor through its
 * alias.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;

namespace BulkManager.Providers.BulkActionProviders.Media.CopyMedia
{
    public class CopyMediaDialogModel : DialogPageModel
    {
        public CopyMediaDialogModel()
        {
            // Location starts as an Image picker so it is not null on a new model; the
            // controller's Initialize replaces it with an equivalent picker.
            Location = new PickerInfoModel() { ContentType = ContentTypeEnum.Image };
        }

        [BulkManagerEditorField(Alias = "location", PropertyEditorAlias = "BulkManager.Picker", NameKey = "bulkManagerActionCopy/location")]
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


        [BulkManagerEditorField(Alias = "relateToOriginal", PropertyEditorAlias = "BulkManager.BooleanCheckBox", NameKey = "bulkManagerActionCopy/relateToOriginal")]
        public bool RelateToOriginal
        {
            get
            {
                return relateToOriginal;
            }
            set
            {
                relateToOriginal = value;
            }
        }

        /// <summary>
        /// The copy count has no bounds of its own. A fresh model holds 0, which Validate rejects,
        /// while the controller's Initialize sets it to 1.
        /// </summary>
        [BulkManagerEditorField(Alias = "nrOfCopies", PropertyEditorAlias = "BulkManager.Numeric", NameKey = "bulkManagerActionCopy/nrOfCopies")]
        public int NrOfCopies
        {
            get
            {
                return nrOfCopies;
            }
            set
            {
                nrOfCopies = value;
            }
        }

        private PickerInfoModel location;
        private bool relateToOriginal;
        private int nrOfCopies;
    }
}
