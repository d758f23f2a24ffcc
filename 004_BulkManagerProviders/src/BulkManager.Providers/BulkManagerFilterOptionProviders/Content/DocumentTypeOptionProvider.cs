/*
 * Describes a document type filter option for content: alias DocumentType, a localized name, the
 * group data type and sort position 40. It offers Equals and Not and is not selected by default.
 * Its default value is a group model listing every content type by name, rebuilt from the content
 * type service on each DefaultValue read.
 */
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using Umbraco.Core.Models;
using System.Linq;
using BulkManager.UI.Model.Fields;
using BulkManager.Extensions.Model;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;

namespace BulkManager.Providers.BulkManagerFilterOptionProviders.Content
{    
    public class DocumentTypeOptionProvider : BulkManagerFilterOption
    {        
        public DocumentTypeOptionProvider()
        {            
            
        }

        public override string ProviderAlias
        {
            get
            {
                return "DocumentType";
            }
        }

        public override DropDownSelectorModel Operators
        {
            get
            {
                // Two operators, so the filter can match content of a chosen type or exclude it.
                return base.InitializeOperators(new string[] { FilterOperators.Equals, FilterOperators.Not } );
            }
        }

        public override string Name
        {
            get
            {
                return TranslationHelper.Localize("bulkManagerFilterOptionProvider/documentTypeName");
            }
        }

        public override string Type
        {
            get
            {
                return MultipleFilterDataType.Group;
            }
        }

        public override int SortOrder
        {
            get
            {
                return 40;
            }
        }

        public override IFilterItemModel DefaultValue
        {
            get
            {
                // Each read queries all content types again through GetDocumentTypesGroup, so the
                // list reflects types added since the last read.
                return GetDocumentTypesGroup();
            }
        }

        public override bool DefaultSelected
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Content types are sorted by Name and added in that order. Name holds the numeric id as
        /// text and Value the display name, the reverse of the member-group items, which use the
        /// name for both. Example: id 1051 named Article gives Name "1051", Value "Article".
        /// </summary>
        private IFilterItemModel GetDocumentTypesGroup()
        {
            ContentTypeFilterModel result = new ContentTypeFilterModel();

            foreach (IContentType documenttype in ContextHelper.Services.ContentTypeService.GetAllContentTypes().OrderBy(o => o.Name))
            {
                result.ListItems.Add(new UI.Model.Fields.ListItem() { Name = documenttype.Id.ToString(), Value = documenttype.Name });
            }

            return result;
        }
    }
}
