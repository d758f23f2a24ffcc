/*
 * Reads document types through the content type service held by the current application context.
 * For a selection string of node ids, it queries cmsContent for the distinct content types those
 * nodes use. It either merges their properties or reports whether more than one type appears.
 * Instances come from the SingleTon base.
 */
namespace BulkManager.Core.Repositories.Umbraco.DocumentType
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::BulkManager.Core.BaseTypes;
    using global::BulkManager.Extensions.Extensions;
    using global::BulkManager.Extensions.Providers.FieldConverter;
    using Core.Extensions;

    using global::Umbraco.Core.Models;

    using global::Umbraco.Core;

    using global::Umbraco.Core.Persistence;

    public class DocumentTypeRepository : SingleTon<DocumentTypeRepository>, IDocumentTypeRepository 
    {
        public IEnumerable<IContentType> GetAll()
        {
            return ApplicationContext.Current.Services.ContentTypeService.GetAllContentTypes();
        }

        public IEnumerable<IContentType> GetAllExcept(IEnumerable<string> documentTypeAlias)
        {
            // Each type's alias is checked against the whole exclusion sequence, and ToList
            // materializes the result; an empty exclusion list returns every type.
            return GetAll().Where(i => !documentTypeAlias.Contains(i.Alias)).ToList();
        }

        public IContentType Single(string documentTypeAlias)
        {
            return ApplicationContext.Current.Services.ContentTypeService.GetContentType(documentTypeAlias);
        }

        public IEnumerable<PropertyInfo> GetAllPropertiesForSelectedDocuments(string selectedDocuments, string newDocumentTypeAlias)
        {
            var result = new List<PropertyInfo>();

            // The integer list from the selection is passed as the single @0 argument of the IN
            // clause; each distinct content type id is then resolved to its full content type
            // through the service.
            foreach (var documentType in ApplicationContext.Current.DatabaseContext.Database.Fetch<int>("SELECT  DISTINCT contentType FROM cmsContent WHERE nodeId IN (@0)", selectedDocuments.ToIntegerList())
                     .Select(i => ApplicationContext.Current.Services.ContentTypeService.GetContentType(i)))
            {
                // Composition property types include properties brought in by compositions; each
                // type's set is converted against the new alias and merged through AddUnique.
                result.AddUnique(documentType.CompositionPropertyTypes.ToUmbracoPropertyInfo(newDocumentTypeAlias));
            }

            return result;
        }

        public bool SelectionHasMultipleDocTypes(string selectedDocuments)
        {
            // Nodes spanning two content types give a count of 2 and return true; a single type,
            // or no matching rows, gives false.
            return ApplicationContext.Current.DatabaseContext.Database.ExecuteScalar<int>("SELECT  COUNT(DISTINCT contentType) FROM cmsContent WHERE nodeId IN (@0)", selectedDocuments.ToIntegerList()) > 1;
        }
    }
}
