/*
 * Carries the single permanent-delete choice of the delete dialog. It is shown with the
 * Umbraco.TrueFalse editor, names TrueFalseValueConverter as its value converter, and the
 * controller copies it into the bulk action.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.ValueConverters;
using BulkManager.UI.Model;

namespace BulkManager.Providers.BulkActionProviders.Content.DeleteContent
{
    /// <summary>
    /// The batch remove dialog model.
    /// </summary>
    public class DeleteDialogModel : DialogPageModel
    {
        #region Public Properties
        /// <summary>
        /// False by default, so the action moves items to the recycle bin unless the box is
        /// checked.
        /// </summary>
        private bool _permanentDelete;
        /// <summary>
        /// Gets or sets PermanentDelete
        /// </summary>
        [BulkManagerEditorField(Alias = "permanentDelete", NameKey = "bulkManagerActionDelete/permanentDeleteText", PropertyEditorAlias = "Umbraco.TrueFalse", FieldValueConverter = typeof(TrueFalseValueConverter))]
        public bool PermanentDelete
        {
            get { return _permanentDelete; }
            set { _permanentDelete = value; }
        }

        #endregion
    }
}
