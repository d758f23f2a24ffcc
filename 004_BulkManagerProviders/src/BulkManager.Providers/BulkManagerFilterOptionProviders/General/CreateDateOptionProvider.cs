/*
 * Defines the create-date filter option: a date input at sort position 70 using greater-than and
 * smaller-than, unselected by default. Its value is held in a CreateDateFilterModel.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.General
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class CreateDateOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public CreateDateOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "createDate";

        /// <summary>
        /// Dates are compared by order only; no equality operator is offered.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.GreaterThen,
                                                                       Operator.DisplayName.SmallerThen
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.createDate.name");

        public override string Type => Typing.Date;

        public override int SortOrder => 70;

        /// <summary>
        /// Seeded with the current local time on each read. That time is after DateTime.MinValue,
        /// so the default counts as included in the query.
        /// </summary>
        public override IFilterItemModel DefaultValue => new CreateDateFilterModel { DateValue = DateTime.Now };

        public override bool DefaultSelected => false;

        #endregion
    }
}
