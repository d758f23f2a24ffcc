/*
 * Carries the number of versions to keep, entered in the BulkManager.Numeric editor. It stores
 * whatever is submitted; the lower bound of one is applied later by the bulk action's setter.
 */
using BulkManager.UI.Attributes;
using BulkManager.UI.Model;

namespace BulkManager.Providers.BulkActionProviders.Content.DeleteVersions
{
    /// <summary>
    /// The batch remove dialog model.
    /// </summary>
    public class DeleteVersionsDialogModel : DialogPageModel
    {
        #region Public Properties
        private int _versionsToKeep;
        /// <summary>
        /// Gets or sets VersionsToKeep
        /// </summary>
        [BulkManagerEditorField(Alias = "versionsToKeep", NameKey = "bulkManagerActionDeleteVersions/keepVersions", PropertyEditorAlias = "BulkManager.Numeric")]
        public int VersionsToKeep
        {
            get { return _versionsToKeep; }
            set { _versionsToKeep = value; }
        }
        #endregion
    }
}
