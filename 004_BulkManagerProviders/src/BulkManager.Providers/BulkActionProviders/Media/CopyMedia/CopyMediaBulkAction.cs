using System;
using System.Collections.Generic;
using BulkManager.Core;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Extensions.UmbracoExtensions;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Providers.BulkActionProviders.Media.CopyMedia
{
    [BulkActionProvider(BulkManagerProviderId = "BulkManagerMediaProvider", IntroKey = "bulkManagerActionCopy_intro", Id = "Media.Copy", Icon = "icon-documents", NameKey = "bulkManagerActionCopy_name", ControllerRoute = "BulkManagerMediaCopyActionsDialogApi", SortOrder = 20)]
    public class CopyMediaBulkAction : BulkActionProvider
    {
        public CopyMediaBulkAction()
        {
        }

        /// <summary>
        /// Copies in rounds, and each round copies every selected id once. Example: 3 ids with
        /// NrOfCopies 2 make 6 copies, in the order id1, id2, id3, id1, id2, id3. A count of 0 or
        /// less runs no round.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            int copiesMade = 0;
            // The count is read once, so the number of rounds is fixed when the run starts.
            int nrOfCopies = NrOfCopies;
            while (copiesMade < nrOfCopies)
            {
                foreach (string id in selected)
                {
                    try
                    {
                        // Ids with no node are skipped silently. The check is repeated in every
                        // round.
                        if (SingleTon<NodeRepository>.Instance.NodeExists(id.ToInt()))
                        {
                            Umbraco.Core.Models.IMedia media = ContextHelper.Services.MediaService.GetById(id.ToInt());
                            // Status is set before Copy, so a failing copy leaves its media name
                            // in the message.
                            item.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerCopyWord"), media.Name);
                            media.Copy(TargetId, userId, RelateToOriginal);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                copiesMade++;
            }
        }

        public override bool IsSupported
        {
            get
            {
                return !ProductLicense.Instance.IsTrial();
            }
        }

        public int TargetId
        {
            get
            {
                return targetId;
            }
            set
            {
                targetId = value;
            }
        }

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

        private int targetId;
        private int nrOfCopies;
        private bool relateToOriginal;
    }
}
