/*
 * Defines the member-approved filter option, a boolean input at sort position 80 with only the
 * equals operator, unselected by default.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Members
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;

    public class MemberApprovedOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public MemberApprovedOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "isApproved";

        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.isApproved.name");

        /// <summary>
        /// Typing.Bool pairs with the BooleanFilterModel default, the same pairing the locked-out
        /// option uses.
        /// </summary>
        public override string Type => Typing.Bool;

        public override int SortOrder => 80;

        /// <summary>
        /// Since the value is a boolean, only Equals is offered. The default model is created with
        /// no values set here.
        /// </summary>
        public override IFilterItemModel DefaultValue => new BooleanFilterModel();

        public override bool DefaultSelected => false;

        #endregion
    }
}
