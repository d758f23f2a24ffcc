/*
 * Describes a content-picker filter option for content. It has a fixed alias, a localized name,
 * the alphanumeric data type and sort position 20. Its default value is an empty
 * PickerFilterModel, it is selected by default, and Equals is its only operator. Every property is
 * computed on each read, so the default model and the operator list are new objects each time.
 */
using BulkManager.Extensions.Helpers;
using Umbraco.Web;
using BulkManager.Extensions.Providers.Attributes;
using Umbraco.Core.Models;
using BulkManager.UI.Model.Fields;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Extensions.Model;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;
using System;
using Umbraco.Core;
using Umbraco.Core.Services;
using Umbraco.Core.Models.EntityBase;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Content
{    
    public class ContentPickerOptionProvider : BulkManagerFilterOption
    {        
        public ContentPickerOptionProvider()
        {            
            
        }

        public override string ProviderAlias
        {
            get
            {
                // Constant alias, independent of the localized Name.
                return "BulkManagerContentPicker";
            }
        }

        public override string Name
        {
            get
            {
                return TranslationHelper.Localize("bulkManagerFilterOptionProvider/contentPickerOption");
            }
        }

        public override string Type
        {
            get
            {
                return MultipleFilterDataType.Alfanumeric;
            }
        }

        public override int SortOrder
        {
            get
            {
                // Sorts before document type (40) and recycle bin (60).
                return 20;
            }
        }

        public override IFilterItemModel DefaultValue
        {
            get
            {
                // A new PickerFilterModel per read, so changes to one returned default don't carry
                // over to the next read.
                return new PickerFilterModel();
            }
        }

        public override bool DefaultSelected
        {
            get
            {
                // Unlike the document type and recycle bin options, this one starts selected.
                return true;
            }
        }

        public override DropDownSelectorModel Operators
        {
            get
            {
                // Only Equals is offered; InitializeOperators builds the selector from this
                // one-element list.
                return base.InitializeOperators(new string[] { FilterOperators.Equals });
            }
        }
    }
}
