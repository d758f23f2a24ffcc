using BulkManager.UI.Attributes;
using BulkManager.UI.ValueConverters;
using BulkManager.UI.Model;
using BulkManager.UI.Model.Fields;


namespace BulkManager.Providers.BulkActionProviders.Content.CopyContent
{
    /// <summary>
    /// Holds the fields of the copy dialog. Each Alias names the editor field, and NameKey is the
    /// translation key for its label.
    /// </summary>
    public class CopyContentDialogModel : DialogPageModel
    {
        private PickerInfoModel _location;
        private bool _relateToOriginal;
        private int _nrOfCopies;

        public CopyContentDialogModel()
        {
            // Location is never null on a new model, even before a target node has been picked.
            Location = new PickerInfoModel();
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        [BulkManagerEditorField(Alias = "location", NameKey = "bulkManagerActionCopy/location", PropertyEditorAlias = "BulkManager.Picker")]
        public PickerInfoModel Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether copies are related to the original.
        /// </summary>
        [BulkManagerEditorField(Alias = "relateToOriginal", NameKey = "bulkManagerActionCopy/relateToOriginal", PropertyEditorAlias = "BulkManager.BooleanCheckBox")]
        public bool RelateToOriginal
        {
            get { return _relateToOriginal; }
            set { _relateToOriginal = value; }
        }

        /// <summary>
        /// Gets or sets the number of copies.
        /// </summary>
        [BulkManagerEditorField(Alias = "nrOfCopies", NameKey = "bulkManagerActionCopy/nrOfCopies", PropertyEditorAlias = "BulkManager.Numeric")]
        public int NrOfCopies
        {
            // This value is not checked here. CopyContentBulkAction treats any value below 1 as
            // one copy.
            get { return _nrOfCopies; }
            set { _nrOfCopies = value; }
        }
    }
}
