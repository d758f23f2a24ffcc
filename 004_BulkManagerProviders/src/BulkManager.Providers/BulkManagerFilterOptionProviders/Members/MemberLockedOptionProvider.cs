/*
 * Defines the locked-out filter option for members: a boolean input at sort position 90, the
 * highest among these providers. It has only the equals operator and is unselected by default.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Members
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;

    public class MemberLockedOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public MemberLockedOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "isLockedOut";

        /// <summary>
        /// Only Equals is offered for this yes/no value.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.isLockedOut.name");

        public override string Type => Typing.Bool;

        public override int SortOrder => 90;

        /// <summary>
        /// A new BooleanFilterModel is built on each read, with no value set here. The approved
        /// option uses the same default.
        /// </summary>
        public override IFilterItemModel DefaultValue => new BooleanFilterModel();

        public override bool DefaultSelected => false;

        #endregion
    }
}
