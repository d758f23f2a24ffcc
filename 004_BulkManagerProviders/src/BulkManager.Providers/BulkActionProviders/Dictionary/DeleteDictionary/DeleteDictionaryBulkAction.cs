/*
 * Deletes each selected dictionary item together with its whole subtree, deleting children before
 * their parents. Execute looks each id up, skips ids that no longer resolve, and passes the item
 * to DeleteWithChildren. DeleteWithChildren recurses through the children by Key, then calls
 * DeleteItem on the item itself, which writes the status message and calls the localization
 * service.
 */
using System;
using System.Collections.Generic;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;
using Umbraco.Core.Models;

namespace BulkManager.Providers.BulkActionProviders.Dictionary.DeleteDictionary
{
    [BulkActionProvider(
        BulkManagerProviderId = "BulkManagerDictionaryProvider",
        IntroKey = "bulkManagerActionDelete_introWithoutPermanent",
        Id = "Dictionary.Delete",
        Icon = "icon-delete",
        NameKey = "bulkManagerActionDelete_name",
        ControllerRoute = "BulkManagerDictionaryDeleteActionsDialogApi",
        SortOrder = 20
        )]
    public class DeleteDictionaryBulkAction : BulkActionProvider
    {
        /// <summary>
        /// From outside the assembly UpdateUI is read-only; only the internal SetUpdateUI changes
        /// it, and Execute does not read it.
        /// </summary>
        public bool UpdateUI => updateUI;

        internal void SetUpdateUI(bool value) => updateUI = value;

        public DeleteDictionaryBulkAction()
        {
        }


        private bool updateUI;

        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (string s in selected)
            {
                try
                {
                    var dictionaryItem = ContextHelper.Services.LocalizationService.GetDictionaryItemById(s.ToInt());
                    // For example, if parent 5 and its child 7 are both selected, deleting 5
                    // removes 7 first, so the later lookup of 7 yields null and 7 is not deleted a
                    // second time.
                    if (dictionaryItem != null) // gone with a selected parent
                    {
                        this.DeleteWithChildren(dictionaryItem, item, userId);
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }
        /// <summary>
        /// Recursion is depth-first and each item is deleted only after all of its children, so
        /// items go from the leaves upward.
        /// </summary>
        private void DeleteWithChildren(IDictionaryItem dictionaryItem, BulkActionItem item, int userId)
        {
            IEnumerable<IDictionaryItem> children = ContextHelper.Services.LocalizationService.GetDictionaryItemChildren(dictionaryItem.Key);
            foreach (IDictionaryItem child in children)
            {
                this.DeleteWithChildren(child, item, userId);
            }
            this.DeleteItem(dictionaryItem, item, userId);
        }
        private void DeleteItem(IDictionaryItem dictionaryItem, BulkActionItem item, int userId)
        {
            // The status message shows the dictionary item's Key.
            item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerDeleteWord"), dictionaryItem.Key);
            ContextHelper.Services.LocalizationService.Delete(dictionaryItem, userId);
        }
    }
}
