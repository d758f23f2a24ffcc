/*
 * Defines the update-date filter option: a date input at sort position 80 with greater-than and
 * smaller-than operators, unselected by default.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Content
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class UpdateDateOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public UpdateDateOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "updateDate";

        /// <summary>
        /// Dates can only be compared by order; no equality operator is offered.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.GreaterThen,
                                                                       Operator.DisplayName.SmallerThen
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.updateDate.name");

        public override string Type => Typing.Date;

        public override int SortOrder => 80;

        /// <summary>
        /// The default date is the current local time, taken anew on each read. Because it is later
        /// than DateTime.MinValue, UpdateDateFilterModel.IncludeInQuery reports true for it.
        /// </summary>
        public override IFilterItemModel DefaultValue => new UpdateDateFilterModel { DateValue = DateTime.Now };

        public override bool DefaultSelected => false;

        #endregion
    }
}
