/*
 * Defines the created-by filter option, a dropdown at sort position 80 with equals and not-equal
 * operators. Its default value comes from InitializeCreatedBy. On each read of DefaultValue, that
 * method fetches users from the UserService and turns each one into a dropdown entry.
 */
using System;
using System.Collections.Generic;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.General
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class CreatedByOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public CreatedByOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "creatorName";

        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals,
                                                                       Operator.DisplayName.Notequal
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.creatorName.name");

        public override string Type => Typing.DropDown;

        public override int SortOrder => 80;

        public override IFilterItemModel DefaultValue => this.InitializeCreatedBy();

        public override bool DefaultSelected => false;

        #endregion

        #region Methods

        private IFilterItemModel InitializeCreatedBy()
        {
            var total = 0;

            // Requests page 0 with a page size of one million, so a single call returns up to that
            // many users.
            var users = ContextHelper.Services.UserService.GetAll(0, 1000000, out total);
            var createdByModel = new CreatedByFilterModel { DropDownItems = new List<NameValue>() };

            // With no users, the dropdown list stays empty rather than null.
            foreach (var user in users)
            {
                // Name holds the user Id as text and Value holds the user name. A user with Id 0
                // named Admin becomes Name "0", Value "Admin".
                createdByModel.DropDownItems.Add(new NameValue {Name = user.Id.ToString(), Value = user.Name});
            }

            return createdByModel;
        }
        #endregion
    }


}
