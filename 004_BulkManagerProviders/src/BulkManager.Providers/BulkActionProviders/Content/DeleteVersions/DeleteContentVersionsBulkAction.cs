/*
 * Trims the stored versions of each selected content node. For every id it shows the node's name
 * as the status message, lists the node's version ids, skips the first VersionsToKeep of them and
 * passes the next one to DeleteVersion. IsSupported turns the action off under a trial license.
 */
using BulkManager.Core;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Extensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BulkManager.Providers.BulkActionProviders.Content.DeleteVersions
{
    /// <summary>
    /// The delete content versions bulk action.
    /// </summary>
    [BulkActionProvider(Id = "Content.DeleteVersions", NameKey = "bulkManagerActionDeleteVersions_name", BulkManagerProviderId = "BulkManagerContentProvider", IntroKey = "bulkManagerActionDeleteVersions_intro", Icon = "icon-time", ControllerRoute = "BulkManagerContentDeleteVersionsActionsDialogApi", SortOrder = 90)]
    public class DeleteContentVersionsBulkAction : BulkActionProvider
    {
        private int _versionsToKeep;

        #region Public Properties

        /// <summary>
        /// Gets or sets VersionsToKeep, at least one
        /// </summary>
        public int VersionsToKeep
        {
            get { return _versionsToKeep; }
            // Example: assigning 0 or -5 stores 1; assigning 3 stores 3.
            set { _versionsToKeep = value > 0 ? value : 1; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="selected">The selected.</param>
        /// <param name="bulkItem">The bulk item.</param>
        /// <param name="userId">The user id.</param>
        public override void Execute(List<string> selected, BulkActionItem bulkItem, int userId)
        {
            foreach (string id in selected)
            {
                // An InvalidOperationException from any step drops only that id, and the loop goes
                // on with the next one.
                try
                {
                    var nodeId = id.ToInt();

                    var content = ContextHelper.Services.ContentService.GetById(nodeId);
                    bulkItem.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerStatus_versions"), content.Name);
                    // Example: with five version ids and VersionsToKeep 2, Skip passes over the
                    // first two and FirstOrDefault picks the third. With only two ids the
                    // remaining sequence is empty, and FirstOrDefault yields Guid.Empty.
                    var deleteId = ContextHelper.Services.ContentService.GetVersionIds(nodeId, 200000).Skip(VersionsToKeep).FirstOrDefault();

                    // Guid.Empty marks a node with no version beyond those kept, so that node is
                    // left untouched.
                    if (deleteId != Guid.Empty)
                    {
                        // The true argument is the Umbraco content service's deletePriorVersions
                        // flag, so versions older than the chosen one are removed along with it.
                        ContextHelper.Services.ContentService.DeleteVersion(nodeId, deleteId, true, userId);
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this action is supported by the current license
        /// </summary>
        public override bool IsSupported
        {
            get
            {
                return !ProductLicense.Instance.IsTrial();
            }
        }
        #endregion
    }
}
