/*
 * Moves a backoffice tree to another application by deleting it and re-creating it under the new
 * application alias, keeping its title, icons, type and sort order.
 */
using System;
using BulkManager.Extensions.Helpers;
using Umbraco.Core;
using Umbraco.Core.Models;

namespace BulkManager.Core.Helpers.UmbracoHelpers
{
    public class SectionHelper
    {
        public static void ChangeSection(string treeAlias, string applicationAlias)
        {
            var appTree = ContextHelper.Services.ApplicationTreeService.GetByAlias(treeAlias);
            // Nothing happens when the tree already belongs to that application.
            if (appTree.ApplicationAlias.Equals(applicationAlias) == false)
            {
                ContextHelper.Services.ApplicationTreeService.DeleteTree(appTree);
                // MakeNew takes the sort order as a byte, so the int goes through its BitConverter
                // bytes.
                ContextHelper.Services.ApplicationTreeService.MakeNew(appTree.Initialize, CollectionHelper.GetFirst<byte>(BitConverter.GetBytes(appTree.SortOrder)),
                    applicationAlias, treeAlias, appTree.Title, appTree.IconClosed, appTree.IconOpened, appTree.Type);
            }
        }
    }
}
