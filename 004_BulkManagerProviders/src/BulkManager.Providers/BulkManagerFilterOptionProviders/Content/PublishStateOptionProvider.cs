/*
 * Defines the publish-state filter option: its alias, localized name, checkbox input type, sort
 * position 30 and the operators it allows. Its default value is a PublishStateFilterModel built
 * with three options, and the option starts unselected.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Content
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class PublishStateOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public PublishStateOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "publish";

        public override string Name => TranslationHelper.Localize("filterProvider.publish.name");

        public override string Type => Typing.Checkbox;

        public override int SortOrder => 30;

        /// <summary>
        /// The bool constructor gives the default the all, unpublished and published checkbox
        /// options. A new model is built each time this property is read.
        /// </summary>
        public override IFilterItemModel DefaultValue => new PublishStateFilterModel(true);

        public override bool DefaultSelected => false;

        /// <summary>
        /// Only equality and inequality are offered.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                            new[]
                                                                {
                                                                    Operator.DisplayName.Equals,
                                                                    Operator.DisplayName.Notequal
                                                                });

        #endregion
    }
}
