/*
 * Defines the free-text filter option under the alias stringPredicate. It has the lowest sort
 * position of these providers, 10, and is selected by default.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.General
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;

    public class TextFilterOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public TextFilterOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "stringPredicate";

        public override string Name => TranslationHelper.Localize("filterProvider.stringPredicate.name");

        public override string Type => Typing.Text;

        public override int SortOrder => 10;

        /// <summary>
        /// The default text model is created with no values set.
        /// </summary>
        public override IFilterItemModel DefaultValue => new TextFilterModel();

        /// <summary>
        /// Selected by default, together with the picker and member group options.
        /// </summary>
        public override bool DefaultSelected => true;

        /// <summary>
        /// Text uses its own operator pair, StringContains and StringUnequal, instead of the Equals
        /// and Notequal the other options use.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.StringContains,
                                                                       Operator.DisplayName.StringUnequal
                                                                   });

        #endregion
    }
}
