/*
 * Defines the dictionary picker filter option under the alias pickerPredValues, which
 * MediaPickerOptionProvider also uses. It has sort position 20 and only the equals operator.
 */
using System;
using System.Collections.Generic;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Dictionary
{
    using System;
    using System.Collections.Generic;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class DictionaryPickerOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public DictionaryPickerOptionProvider()
        {
        }

        #endregion

        #region Properties

        public override string ProviderAlias => "pickerPredValues";

        public override string Name => TranslationHelper.Localize("filterProvider.pickerPredValues.name");

        public override string Type => Typing.DictionaryPicker;

        public override int SortOrder => 20;

        /// <summary>
        /// The default picker has no Id, so PickerFilterModel.IncludeInQuery is false until an item
        /// is picked. PickerType stays null here, whereas the media variant sets it to media.
        /// </summary>
        public override IFilterItemModel DefaultValue => new PickerFilterModel();

        /// <summary>
        /// Starts selected, as do the text, media picker and member group options.
        /// </summary>
        public override bool DefaultSelected => true;

        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals
                                                                   });

        #endregion
    }
}
