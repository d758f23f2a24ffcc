// Stand-in for Umbraco 7's IContentTypeService: document and media types from umbracoNode, cmsContentType,
// cmsPropertyType, cmsDataType and cmsDocumentType.
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    /// <summary>
    /// Only four of the Umbraco interface's many members are declared here.
    /// </summary>
    public interface IContentTypeService
    {
        IEnumerable<IContentType> GetAllContentTypes(params int[] ids);
        IContentType GetContentType(string alias);
        IContentType GetContentType(int id);
        IEnumerable<IMediaType> GetAllMediaTypes(params int[] ids);
    }

    public class ContentTypeService : RepositoryService, IContentTypeService
    {
        public ContentTypeService(UmbracoDatabase database) : base(database)
        {
        }

        public IEnumerable<IContentType> GetAllContentTypes(params int[] ids)
        {
            return ContentTypeLoader.Load<ContentType>(Database, Constants.ObjectTypes.DocumentType, ids).Select(WithTemplates).ToList();
        }

        public IContentType GetContentType(string alias)
        {
            return GetAllContentTypes().FirstOrDefault(t => string.Equals(t.Alias, alias, StringComparison.InvariantCultureIgnoreCase));
        }

        public IContentType GetContentType(int id)
        {
            return GetAllContentTypes(id).FirstOrDefault();
        }

        public IEnumerable<IMediaType> GetAllMediaTypes(params int[] ids)
        {
            return ContentTypeLoader.Load<MediaType>(Database, Constants.ObjectTypes.MediaType, ids).ToList();
        }

        private IContentType WithTemplates(ContentType contentType)
        {
            var templates = Database.Fetch<TemplateRow>(
                @"SELECT t.nodeId AS Id, t.alias AS Alias, n.text AS Name, d.IsDefault AS IsDefault FROM cmsDocumentType d
                  INNER JOIN cmsTemplate t ON t.nodeId = d.templateNodeId INNER JOIN umbracoNode n ON n.id = t.nodeId
                  WHERE d.contentTypeNodeId = @0 ORDER BY n.text", contentType.Id);
            contentType.AllowedTemplates = templates.Select(t => new Template { Id = t.Id, Alias = t.Alias, Name = t.Name }).ToList();
            contentType.DefaultTemplate = contentType.AllowedTemplates.FirstOrDefault(t => templates.Any(r => r.Id == t.Id && r.IsDefault));
            return contentType;
        }

        private class TemplateRow
        {
            public int Id { get; set; }
            public string Alias { get; set; }
            public string Name { get; set; }
            public bool IsDefault { get; set; }
        }
    }

    /// <summary>Loads content, media and member types with their property types.</summary>
    internal static class ContentTypeLoader
    {
        public static List<T> Load<T>(UmbracoDatabase database, string nodeObjectType, int[] ids) where T : ContentTypeBase, new()
        {
            var rows = database.Fetch<TypeRow>(
                @"SELECT n.id AS Id, n.uniqueID AS [Key], n.text AS Name, ct.alias AS Alias, ct.icon AS Icon FROM umbracoNode n
                  INNER JOIN cmsContentType ct ON ct.nodeId = n.id WHERE n.nodeObjectType = @0 ORDER BY n.id", nodeObjectType);
            var types = new List<T>();
            foreach (var row in rows.Where(r => ids == null || ids.Length == 0 || ids.Contains(r.Id)))
            {
                // Only these fields and the property types are set; Umbraco also fills each type's
                // description, parent, allowed child types, compositions and property groups, so
                // those keep their defaults here.
                var type = new T { Id = row.Id, Key = row.Key, Name = row.Name, Alias = row.Alias, Icon = row.Icon };
                type.PropertyTypes = LoadPropertyTypes(database, row.Id);
                types.Add(type);
            }
            return types;
        }

        public static List<PropertyType> LoadPropertyTypes(UmbracoDatabase database, int contentTypeId)
        {
            return database.Fetch<PropertyTypeRow>(
                    @"SELECT pt.id AS Id, pt.Alias AS Alias, pt.Name AS Name, pt.Description AS Description, pt.sortOrder AS SortOrder,
                             pt.dataTypeId AS DataTypeId, dt.propertyEditorAlias AS PropertyEditorAlias, dt.dbType AS DbType
                      FROM cmsPropertyType pt INNER JOIN cmsDataType dt ON dt.nodeId = pt.dataTypeId
                      WHERE pt.contentTypeId = @0 ORDER BY pt.sortOrder, pt.id", contentTypeId)
                .Select(r => new PropertyType
                {
                    Id = r.Id,
                    Alias = r.Alias,
                    Name = r.Name,
                    Description = r.Description,
                    SortOrder = r.SortOrder,
                    DataTypeDefinitionId = r.DataTypeId,
                    PropertyEditorAlias = r.PropertyEditorAlias,
                    DataTypeDatabaseType = (DataTypeDatabaseType)Enum.Parse(typeof(DataTypeDatabaseType), r.DbType, true)
                })
                .ToList();
        }

        private class TypeRow
        {
            public int Id { get; set; }
            public Guid Key { get; set; }
            public string Name { get; set; }
            public string Alias { get; set; }
            public string Icon { get; set; }
        }

        private class PropertyTypeRow
        {
            public int Id { get; set; }
            public string Alias { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int SortOrder { get; set; }
            public int DataTypeId { get; set; }
            public string PropertyEditorAlias { get; set; }
            public string DbType { get; set; }
        }
    }
}
