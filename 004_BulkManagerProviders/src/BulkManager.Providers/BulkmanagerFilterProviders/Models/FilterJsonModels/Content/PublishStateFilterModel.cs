/*
 * Checkbox model for publish state with options named all, unpublish and published. The Include
 * properties turn the ticked options into the states a query should match.
 */
namespace BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content
{
    using System.Collections.Generic;
    using System.Linq;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.UI.Model.Fields;

    public class PublishStateFilterModel : CheckBoxItemsModel, IFilterItemModel
    {
        public PublishStateFilterModel()
        {
        }

        /// <summary>
        /// Fills the three options. Their Name values are the keys tested below, and their Value is
        /// the localized label.
        /// </summary>
        public PublishStateFilterModel(bool initialize)
        {
            this.ListItems = new List<ListItem>
                                 {
                                     new ListItem
                                         {
                                             Name = "all", 
                                             Value = TranslationHelper.Localize("filterLabel.publish.all")
                                         },
                                     new ListItem
                                         {
                                             Name = "unpublish", 
                                             Value = TranslationHelper.Localize("filterLabel.publish.unpublished")
                                         },
                                     new ListItem
                                         {
                                             Name = "published", 
                                             Value = TranslationHelper.Localize("filterLabel.publish.published")
                                         }
                                 };
        }

        /// <summary>
        /// Any ticked option, including all, puts the filter in the query.
        /// </summary>
        public bool IncludeInQuery => this.ListItems.Any(o => o.Selected);

        /// <summary>
        /// True when published or all is ticked; ticking only unpublish gives false.
        /// </summary>
        public bool IncludePublished => this.ListItems.Any(o => (o.Name == "published" || o.Name == "all") && o.Selected);

        public bool IncludePending => this.ListItems.Any(o => (o.Name == "published" || o.Name == "all") && o.Selected);

        /// <summary>
        /// True when unpublish or all is ticked, so all turns on both published and unpublished at
        /// once.
        /// </summary>
        public bool IncludeUnPublished => this.ListItems.Any(o => (o.Name == "unpublish" || o.Name == "all") && o.Selected);
    }
}
