/*
 * Moves each selected dictionary item under one target item given by TargetId. Execute resolves
 * the target once before the loop. For each selected id other than the target's, it loads the
 * item, calls the Move extension with the target's Key and then records a status message.
 * IsSupported switches the action off under a trial license.
 */
using System;
using System.Collections.Generic;
using BulkManager.Core.Extensions.UmbracoExtensions;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using BulkManager.Core;

namespace BulkManager.Providers.BulkActionProviders.Dictionary.MoveDictionary
{
    [BulkActionProvider(BulkManagerProviderId = "BulkManagerDictionaryProvider", IntroKey = "bulkManagerActionMove_intro", Id = "Dictionary.Move", Icon = "icon-enter", NameKey = "bulkManagerActionMove_name", ControllerRoute = "BulkManagerDictionaryMoveActionsDialogApi", SortOrder = 10)]
    public class MoveDictionaryBulkAction : BulkActionProvider
    {
        public MoveDictionaryBulkAction()
        {
        }

        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            // The target is loaded once and shared by every move, so TargetId must be set before
            // Execute is called.
            var target = ContextHelper.Services.LocalizationService.GetDictionaryItemById(this.TargetId);
            foreach (string selectedId in selected)
            {
                // An InvalidOperationException raised for one id is swallowed and the loop goes on
                // with the next id.
                try
                {
                    int id = selectedId.ToInt(); 
                    // An item selected as its own target is skipped; with selection 3 and 8 and
                    // TargetId 8, only item 3 is moved.
                    if (id != this.TargetId)
                    {
                        var itemToMove = ContextHelper.Services.LocalizationService.GetDictionaryItemById(id);
                        itemToMove.Move(target.Key);
                        // The status message is written after the move and shows the moved item's
                        // ItemKey.
                        item.StatusMessage = string.Format(Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerMoveWord"), itemToMove.ItemKey);
                    }
                }
                catch (InvalidOperationException)
                {
                }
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

        public override bool IsSupported
        {
            get
            {
                // The action counts as supported only when the product license is not a trial.
                return !ProductLicense.Instance.IsTrial();
            }
        }

     
        private int targetId;
    }
}
