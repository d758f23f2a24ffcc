using System;
using System.Collections.Generic;
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Extensions.Extensions;
using Umbraco.Core.Models;

namespace BulkManager.Providers.BulkActionProviders.Content.CopyContent
{
    /// <summary>
    /// The copy content bulk action.
    /// </summary>
    [BulkActionProvider(Id = "Content.Copy", NameKey = "bulkManagerActionCopy_name", BulkManagerProviderId = "BulkManagerContentProvider", UseMenuSeparator = true, IntroKey = "bulkManagerActionCopy_intro", Icon = "icon-documents", ControllerRoute = "BulkManagerContenCopyActionsDialogApi", SortOrder = 30)]

    public class CopyContentBulkAction : BulkActionProvider
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets target the id for this <see cref="CopyContentBulkAction"/>.
        /// </summary>
        public int TargetId { get; set; }

        /// <summary>
        /// Gets or sets the nr of copies for this <see cref="CopyContentBulkAction"/>.
        /// </summary>
        public int NrOfCopies { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether copies are related to the original for this <see cref="CopyContentBulkAction"/>.
        /// </summary>
        public bool RelateToOriginal { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="selected">The selected.</param>
        /// <param name="item">The item.</param>
        /// <param name="userId"></param>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            // NrOfCopies below 1, including the default 0, counts as one copy. Every selected node
            // is therefore copied at least once.
            var times = NrOfCopies;

            if (times < 1)
            {
                times = 1;
            }

            // Each pass copies the whole selection. With 3 copies and nodes A and B, the order is
            // A, B, A, B, A, B.
            for (var i = 0; i < times; i++)
            {
                IContent content;

                foreach (string id in selected)
                {
                    // An InvalidOperationException on one node is swallowed, so the other nodes
                    // and the later passes still run.
                    try
                    {
                        //check the rootId didn't lose it's access, no access means -1
                        if (SingleTon<NodeRepository>.Instance.NodeExists(id.ToInt()))
                        {
                            content = ContextHelper.Services.ContentService.GetById(id.ToInt());
                            item.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerStatus_copying"), content.Name);
                            // The true argument asks Umbraco to copy the node together with its
                            // descendants. The copy goes under TargetId.
                            ContextHelper.Services.ContentService.Copy(content, TargetId, RelateToOriginal, true, userId);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This action is not offered on a trial licence.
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
