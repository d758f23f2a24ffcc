/*
 * Defines the member group filter option, a checkbox list at sort position 20 that is selected by
 * default and offers only equals. Its default is a ContentTypeFilterModel reused for member
 * groups. InitializeMemberGroup adds one checkbox per group from the MemberGroupService, ordered
 * by name. The model's SelectedIds later parses the selected Name values back to group ids.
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

    public class MemberGroupOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public MemberGroupOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "memberGroup";

        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals
                                                                   });

        public override string Name => TranslationHelper.Localize("filterProvider.memberGroup.name");

        public override string Type => Typing.Checkbox;

        public override int SortOrder => 20;

        public override IFilterItemModel DefaultValue => this.InitializeMemberGroup();

        public override bool DefaultSelected => true;

        #endregion

        #region Methods

        private IFilterItemModel InitializeMemberGroup()
        {
            var memberGroup = new ContentTypeFilterModel();

            // Groups are read from the service on every read of DefaultValue. If the service
            // returns none, no checkboxes are added and IncludeInQuery stays false.
            foreach (var group in ContextHelper.Services.MemberGroupService.GetAll().OrderBy(o => o.Name))
            {
                // Name is the group Id as text and Value is the group name shown beside the box.
                memberGroup.ListItems.Add(
                    new UI.Model.Fields.ListItem
                        {
                            Name = group.Id.ToString(), 
                            Value = group.Name
                        });
            }

            return memberGroup;
        }
        #endregion
    }


}
