/*
 * Dialog model for deleting media, with one true/false field that selects permanent deletion
 * instead of the recycle bin.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;
using BulkManager.UI.ValueConverters;

namespace BulkManager.Providers.BulkActionProviders.Media.DeleteMedia
{
    public class DeleteMediaDialogModel : DialogPageModel
    {
        public DeleteMediaDialogModel()
        {
        }

        /// <summary>
        /// This field uses the Umbraco.TrueFalse editor together with TrueFalseValueConverter,
        /// unlike the BooleanCheckBox fields of the other dialogs.
        /// </summary>
        [BulkManagerEditorField(Alias = "permanentDelete", FieldValueConverter = typeof(TrueFalseValueConverter), PropertyEditorAlias = "Umbraco.TrueFalse", NameKey = "bulkManagerActionDelete/permanentDeleteText")]
        public bool PermanentDelete
        {
            get
            {
                return permanentDelete;
            }
            set
            {
                permanentDelete = value;
            }
        }

        private bool permanentDelete;
    }
}
