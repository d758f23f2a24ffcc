/*
 * Defines the level filter option, a numeric input at sort position 80 that starts unselected. It
 * shares the Id option's operator set and its NumericFilterModel default of 1.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.General
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;

    public class LevelOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public LevelOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "level";

        /// <summary>
        /// The operators are equals, not-equal and the inclusive bounds greater-or-equal and
        /// smaller-or-equal. A level of 1 can therefore be matched exactly or used as a lower or
        /// upper limit.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals,
                                                                       Operator.DisplayName.Notequal,
                                                                       Operator.DisplayName.GreaterOrEqualTo,
                                                                       Operator.DisplayName.SmallerOrEqualTo
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.level.name");

        public override string Type => Typing.Numeric;

        public override int SortOrder => 80;

        /// <summary>
        /// Defaults to level 1. The property builds a fresh model each time it is read, so changing
        /// the returned object does not alter later defaults.
        /// </summary>
        public override IFilterItemModel DefaultValue => new NumericFilterModel { NumberSearch = 1 };

        public override bool DefaultSelected => false;

        #endregion
    }
}
