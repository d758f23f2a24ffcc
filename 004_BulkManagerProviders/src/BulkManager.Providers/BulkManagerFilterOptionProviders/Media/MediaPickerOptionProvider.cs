/*
 * Defines the media picker filter option. It shares several settings with the dictionary picker:
 * the alias pickerPredValues, the localized name, sort position 20, default selection and the
 * equals-only operator. It differs by using the MediaPicker input type.
 */
using System;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Media
{
    using System;

    using BulkManager.Extensions.Helpers;
    using BulkManager.Extensions.Model;
    using BulkManager.Extensions.Providers.Filter;
    using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

    public class MediaPickerOptionProvider : BulkManagerFilterOption
    {
        #region Constructors and Destructors

        public MediaPickerOptionProvider()
        {
        }

        #endregion

        #region Properties

        public override string ProviderAlias => "pickerPredValues";

        public override string Name => TranslationHelper.Localize("filterProvider.pickerPredValues.name");

        public override string Type => Typing.MediaPicker;

        public override int SortOrder => 20;

        /// <summary>
        /// PickerType is media here, while the dictionary default leaves it null. Id stays unset,
        /// so IncludeInQuery is false until an item is picked.
        /// </summary>
        public override IFilterItemModel DefaultValue => new PickerFilterModel { PickerType = "media" };

        public override bool DefaultSelected => true;

        /// <summary>
        /// Only Equals is offered.
        /// </summary>
        public override DropDownSelectorModel Operators => this.InitializeOperators(
                                                               new[]
                                                                   {
                                                                       Operator.DisplayName.Equals
                                                                   });

        #endregion
    }
}
