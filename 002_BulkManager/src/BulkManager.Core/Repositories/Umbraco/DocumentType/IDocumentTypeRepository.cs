/*
 * Declares document type lookups, both by alias and through the types used by a selected set of
 * documents.
 */
namespace BulkManager.Core.Repositories.Umbraco.DocumentType
{
    using System.Collections.Generic;
    using global::BulkManager.Extensions.Providers.FieldConverter;
    using global::Umbraco.Core.Models;

    public interface IDocumentTypeRepository
    {
        IEnumerable<IContentType> GetAll();
        IEnumerable<IContentType> GetAllExcept(IEnumerable<string> documentTypeAlias);
        IContentType Single(string documentTypeAlias);
        /// <summary>
        /// newDocumentTypeAlias is handed on to the property conversion for every type found.
        /// </summary>
        IEnumerable<PropertyInfo> GetAllPropertiesForSelectedDocuments(string selectedDocuments, string newDocumentTypeAlias);
        bool SelectionHasMultipleDocTypes(string selectedDocuments);
    }
}
