/*
 * Defines the member type filter option, a checkbox list at sort position 40 with equals and
 * not-equal, unselected by default. InitializeContentType builds a ContentTypeFilterModel from
 * every member type the MemberTypeService returns, ordered by name. The media type and member type
 * options thus share the same model and the same id-as-name layout.
 */
using System;
using System.Linq;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Members
{
    using System.Linq;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class MemberTypeOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public MemberTypeOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "memberTypeAlias";

        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals,
                                                                       Operator.DisplayName.Notequal
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.memberTypeAlias.name");

        public override string Type => Typing.Checkbox;

        public override int SortOrder => 40;

        public override IFilterItemModel DefaultValue => this.InitializeContentType();

        public override bool DefaultSelected => false;

        #endregion

        #region Methods

        private IFilterItemModel InitializeContentType()
        {
            var contentType = new ContentTypeFilterModel();

            // The service is called each time DefaultValue is read, so the list matches the member
            // types that exist at that moment.
            foreach (var type in ContextHelper.Services.MemberTypeService.GetAll().OrderBy(o => o.Name))
            {
                // The numeric Id goes into Name as text so SelectedIds can parse it back. Member
                // type Id 1044 becomes Name "1044", and its name becomes the label.
                contentType.ListItems.Add(
                    new UI.Model.Fields.ListItem
                        {
                            Name = type.Id.ToString(), 
                            Value = type.Name
                        });
            }

            return contentType;
        }

        #endregion
    }


}
