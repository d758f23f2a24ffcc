/*
 * Describes a boolean recycle-bin filter option for content. It has alias OnlyRecycleBin, a
 * localized name, the boolean data type, sort position 60 and Equals as its only operator. Its
 * default value is a new BooleanFilterModel, and it is not selected by default. Each property is
 * recomputed on every read.
 */
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Extensions.Extensions;
using Umbraco.Core.Models.EntityBase;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Model.Fields;
using Umbraco.Core.Models;
using BulkManager.Extensions.Providers.Attributes;
using Umbraco.Web;
using BulkManager.Extensions.Model;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Content
{    
    public class OnlyRecyleBinOptionProvider : BulkManagerFilterOption
    {        
        public OnlyRecyleBinOptionProvider()
        {            
            
        }

        public override string ProviderAlias
        {
            get
            {
                // This alias is spelled OnlyRecycleBin, while the class name reads OnlyRecyleBin.
                return "OnlyRecycleBin";
            }
        }

        public override DropDownSelectorModel Operators
        {
            get
            {
                // Equals is the only operator offered.
                return base.InitializeOperators(new string[] { FilterOperators.Equals });
            }
        }

        public override string Name
        {
            get
            {
                return TranslationHelper.Localize("bulkManagerFilterOptionProvider/onlyRecycleBinName");
            }
        }

        public override string Type
        {
            get
            {
                return MultipleFilterDataType.Boolean;
            }
        }

        public override int SortOrder
        {
            get
            {
                // 60 places this after the content picker (20) and document type (40) options.
                return 60;
            }
        }

        public override IFilterItemModel DefaultValue
        {
            get
            {
                // A fresh BooleanFilterModel per read, so a changed default is not shared between
                // reads.
                return new BooleanFilterModel();
            }
        }

        public override bool DefaultSelected
        {
            get
            {
                return false;
            }
        }
    }
}
