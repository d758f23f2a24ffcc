/*
 * Publishes each selected content node by id and, when PublishChildren is set, walks down its
 * children recursively. During that walk it publishes children that are already published and,
 * only if IncludeUnpublished is also true, unpublished ones as well. Execute turns each id string
 * into an int, loads the node and hands it to PublishItem, which recurses through GetChildren.
 * Both flags are read during the walk, so they must be set before Execute runs.
 */
using System;
using System.Collections.Generic;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using BulkManager.Extensions.Providers.BulkAction;

using Umbraco.Core.Models;

namespace BulkManager.Providers.BulkActionProviders.Content.PublishContent
{
    [BulkActionProvider(
        BulkManagerProviderId = "BulkManagerContentProvider",
        IntroKey = "bulkManagerActionPublish_intro",
        Id = "Content.Publish",
        Icon = "icon-globe",
        NameKey = "bulkManagerActionPublish_name",
        ControllerRoute = "BulkManagerContentPublishActionsDialogApi",
        SortOrder = 10
        )]
    public class PublishBulkAction : BulkActionProvider
    {
        public PublishBulkAction()
        {
        }

        /// <summary>
        /// An InvalidOperationException raised for one id is swallowed, so the rest of the
        /// selection is still processed; any other exception type ends the loop.
        /// </summary>
        public override void Execute(List<string> selected, BulkActionItem item, int userId)
        {
            foreach (string s in selected)
            {
                try
                {
                    IContent entity = ContextHelper.Services.ContentService.GetById(s.ToInt());
                    PublishItem(entity, item, userId);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private void PublishItem(IContent content, BulkActionItem item, int userId)
        {
            // StatusMessage is overwritten for every node reached, children included, so it names
            // the most recent node handled.
            item.StatusMessage = string.Format(Core.Constants.Settings.StatusMessageTemplate, TranslationHelper.Localize("bulkManagerPublishWord"), content.Name);
            ContextHelper.Services.ContentService.Publish(content, userId);
            if (PublishChildren)
            {
                IEnumerable<IContent> children = ContextHelper.Services.ContentService.GetChildren(content.Id);
                foreach (IContent child in children)
                {
                    // Recursion only happens through this check, so an unpublished child and its
                    // whole subtree are skipped unless IncludeUnpublished is true.
                    if (child.Published || IncludeUnpublished)
                    {
                        PublishItem(child, item, userId);
                    }
                }
            }
        }

        private bool publishChildren;
        private bool includeUnpublished;
        public bool PublishChildren
        {
            get
            {
                return publishChildren;
            }
            set
            {
                publishChildren = value;
            }
        }

        public bool IncludeUnpublished
        {
            get
            {
                return includeUnpublished;
            }
            set
            {
                includeUnpublished = value;
            }
        }
    }
}
