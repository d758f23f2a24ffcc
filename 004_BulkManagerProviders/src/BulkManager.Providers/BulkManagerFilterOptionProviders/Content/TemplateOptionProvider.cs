/*
 * Sets up the template filter option, a dropdown at sort position 50 with equals and not-equal
 * operators. InitializeTemplate builds its default value on each read, listing every template the
 * FileService returns. The dropdown therefore reflects the templates that exist when the default
 * is requested.
 */
using System;
using System.Collections.Generic;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Content
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class TemplateOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public TemplateOptionProvider()
        {
        }

        #endregion

        #region Public Properties

        public override string ProviderAlias => "aliasTemplate";

        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                            new[]
                                                                {
                                                                    Operator.DisplayName.Equals,
                                                                    Operator.DisplayName.Notequal
                                                                });

        public override string Name => TranslationHelper.Localize("filterProvider.aliasTemplate.name");

        public override string Type => Typing.DropDown;

        public override int SortOrder => 50;

        public override IFilterItemModel DefaultValue => this.InitializeTemplate();

        public override bool DefaultSelected => false;

        #endregion

        #region Methods

        private IFilterItemModel InitializeTemplate()
        {
            var templateModel = new TemplateFilterModel { DropDownItems = new List<NameValue>() };

            // FileService is queried on every call, and nothing is cached between reads of
            // DefaultValue.
            foreach (var template in ContextHelper.Services.FileService.GetTemplates())
            {
                // Name carries the template Id as text and Value carries the template name. A
                // template with Id 1052 named Home becomes Name "1052", Value "Home".
                templateModel.DropDownItems.Add(new NameValue { Name = template.Id.ToString(), Value = template.Name });
            }

            return templateModel;
        }
        #endregion
    }


}
