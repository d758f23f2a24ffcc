/*
 * Writes rows straight into Umbraco 7's tables so tests can build data without going through
 * Umbraco's services. Node is the base of every seeded kind: it places a node under its parent and
 * works out level, sort order, path and the trashed flag, while the other methods add the rows for
 * their kind on top. ContentType and DataType define properties and the column each one's values
 * use, and PropertyValues resolves values by alias through them, so a type's properties must exist
 * before values are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core;
using Umbraco.Core.Persistence;

namespace BulkManager.Tests
{
    /// <summary>
    /// Writes test data into Umbraco's tables the way Umbraco 7 stores it. Partial: each area adds its own kinds of node.
    /// </summary>
    public partial class Seed
    {
        /// <summary>
        /// Fixed default for create and version dates, so seeded rows are the same on every run
        /// unless a test passes its own date.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 1, 1);

        public Seed(UmbracoDatabase database)
        {
            Database = database;
        }

        public UmbracoDatabase Database { get; }

        /// <summary>A node in umbracoNode under the parent; returns its id.</summary>
        public int Node(string objectType, int parentId, string name, int userId = 0, DateTime? createDate = null)
        {
            var key = Guid.NewGuid().ToString().ToUpperInvariant();
            // Falls back to -1 when the parent has no row, treating the new node as top level.
            var parentPath = Database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0", parentId) ?? "-1";
            // A parent path beginning -1,-20 or -1,-21 marks the node trashed; for old.jpg under
            // -21 the parent path is -1,-21, so it is trashed.
            var trashed = parentPath.StartsWith("-1,-20") || parentPath.StartsWith("-1,-21");
            // The sibling count becomes the sort order, so children are numbered 0, 1, 2 in the
            // order they are seeded.
            var sortOrder = Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE parentID = @0", parentId);
            // The path is inserted empty because the id is only known after the insert; the level
            // is the parent's level plus one.
            Database.Execute(
                "INSERT INTO umbracoNode (trashed, parentID, nodeUser, level, path, sortOrder, uniqueID, text, nodeObjectType, createDate) VALUES (@0, @1, @2, @3, '', @4, @5, @6, @7, @8)",
                trashed, parentId, userId, Database.ExecuteScalar<int>("SELECT level FROM umbracoNode WHERE id = @0", parentId) + 1, sortOrder, key, name, objectType, createDate ?? Day);
            // Reads the id back by the fresh GUID, then completes the path: under a parent with
            // path -1,1050 the node 1051 gets -1,1050,1051.
            var id = Database.ExecuteScalar<int>("SELECT id FROM umbracoNode WHERE uniqueID = @0", key);
            Database.Execute("UPDATE umbracoNode SET path = @0 WHERE id = @1", parentPath + "," + id, id);
            return id;
        }

        /// <summary>A data type: an editor and the cmsPropertyData column (Integer, Date, Nvarchar, Ntext, Decimal) its values go to.</summary>
        public int DataType(string propertyEditorAlias, string dbType)
        {
            // Data types are nodes under -1 named by their editor alias; dbType picks the
            // cmsPropertyData column PropertyValues writes to.
            var id = Node(Constants.ObjectTypes.DataType, -1, propertyEditorAlias);
            Database.Execute("INSERT INTO cmsDataType (nodeId, propertyEditorAlias, dbType) VALUES (@0, @1, @2)", id, propertyEditorAlias, dbType);
            return id;
        }

        /// <summary>A document, media or member type with its properties (alias, name, data type id).</summary>
        public int ContentType(string objectType, string alias, string name, params Tuple<string, string, int>[] properties)
        {
            var id = Node(objectType, -1, name);
            Database.Execute("INSERT INTO cmsContentType (nodeId, alias, icon) VALUES (@0, @1, 'icon-document')", id, alias);
            var sortOrder = 0;
            foreach (var property in properties)
            {
                Database.Execute("INSERT INTO cmsPropertyType (dataTypeId, contentTypeId, Alias, Name, sortOrder, UniqueID) VALUES (@0, @1, @2, @3, @4, @5)",
                    property.Item3, id, property.Item1, property.Item2, sortOrder++, Guid.NewGuid().ToString().ToUpperInvariant());
            }

            return id;
        }

        public int PropertyTypeId(int contentTypeId, string alias)
        {
            return Database.ExecuteScalar<int>("SELECT id FROM cmsPropertyType WHERE contentTypeId = @0 AND Alias = @1", contentTypeId, alias);
        }

        public int Template(string alias, string name, params int[] allowedForDocumentTypes)
        {
            var id = Node(Constants.ObjectTypes.Template, -1, name);
            Database.Execute("INSERT INTO cmsTemplate (nodeId, alias) VALUES (@0, @1)", id, alias);
            foreach (var documentType in allowedForDocumentTypes)
            {
                // Each listed document type may use the template, but never as its default.
                Database.Execute("INSERT INTO cmsDocumentType (contentTypeNodeId, templateNodeId, IsDefault) VALUES (@0, @1, 0)", documentType, id);
            }

            return id;
        }

        public int User(string name, string login)
        {
            // The login doubles as the local part of the e-mail address and is the key used to
            // read the new id back.
            Database.Execute("INSERT INTO umbracoUser (userName, userLogin, userEmail, createDate, updateDate) VALUES (@0, @1, @2, @3, @3)", name, login, login + "@example.org", Day);
            return Database.ExecuteScalar<int>("SELECT id FROM umbracoUser WHERE userLogin = @0", login);
        }

        /// <summary>
        /// A document as Umbraco 7 keeps it: a version per save in cmsContentVersion and cmsDocument (newest = the current
        /// draft, published = the published version) with its values in cmsPropertyData. Published with pending changes
        /// has a published version and a newer draft.
        /// </summary>
        public int Document(int documentTypeId, int parentId, string name, DocumentState state = DocumentState.Published, int userId = 0,
            DateTime? createDate = null, DateTime? updateDate = null, int? templateId = null, IDictionary<string, object> values = null)
        {
            var id = Node(Constants.ObjectTypes.Document, parentId, name, userId, createDate);
            Database.Execute("INSERT INTO cmsContent (nodeId, contentType) VALUES (@0, @1)", id, documentTypeId);
            // Pending first writes a published version that is not newest, at the create date; the
            // draft written next becomes the newest.
            if (state == DocumentState.Pending)
            {
                DocumentVersion(id, documentTypeId, name, true, false, userId, createDate ?? Day, templateId, values);
            }

            // The newest version is published only for Published, so Unpublished and Pending end
            // with an unpublished newest version. Its date prefers updateDate, then createDate,
            // then Day, and both versions of a pending document get the same values.
            DocumentVersion(id, documentTypeId, name, state == DocumentState.Published, true, userId, updateDate ?? createDate ?? Day, templateId, values);
            return id;
        }

        private void DocumentVersion(int id, int documentTypeId, string name, bool published, bool newest, int userId, DateTime date, int? templateId, IDictionary<string, object> values)
        {
            // Each version gets its own GUID, shared by its cmsContentVersion, cmsDocument and
            // cmsPropertyData rows.
            var version = Guid.NewGuid().ToString().ToUpperInvariant();
            Database.Execute("INSERT INTO cmsContentVersion (ContentId, VersionId, VersionDate) VALUES (@0, @1, @2)", id, version, date);
            Database.Execute("INSERT INTO cmsDocument (nodeId, published, documentUser, versionId, text, updateDate, templateId, newest) VALUES (@0, @1, @2, @3, @4, @5, @6, @7)",
                id, published, userId, version, name, date, templateId, newest);
            PropertyValues(id, documentTypeId, version, values);
        }

        /// <summary>Stores values (by property alias) of a version in the column of each property's data type.</summary>
        public void PropertyValues(int nodeId, int contentTypeId, string version, IDictionary<string, object> values)
        {
            foreach (var value in values ?? new Dictionary<string, object>())
            {
                // Single throws unless the content type has exactly one property with this alias.
                var property = Database.Fetch<PropertyRow>(
                    "SELECT pt.id AS Id, dt.dbType AS DbType FROM cmsPropertyType pt INNER JOIN cmsDataType dt ON dt.nodeId = pt.dataTypeId WHERE pt.contentTypeId = @0 AND pt.Alias = @1",
                    contentTypeId, value.Key).Single();
                // The column is data plus the data type's dbType, except Integer, which maps to
                // dataInt; Nvarchar, for example, goes to dataNvarchar.
                Database.Execute(string.Format("INSERT INTO cmsPropertyData (contentNodeId, versionId, propertytypeid, data{0}) VALUES (@0, @1, @2, @3)", property.DbType == "Integer" ? "Int" : property.DbType),
                    nodeId, version, property.Id, value.Value);
            }
        }

        /// <summary>
        /// Row shape for the Fetch above; the query's column aliases match these property names.
        /// </summary>
        private class PropertyRow
        {
            public int Id { get; set; }
            public string DbType { get; set; }
        }
    }

    /// <summary>
    /// Selects the versions Document writes: one published version, a published one plus a newer
    /// draft, or one unpublished version.
    /// </summary>
    public enum DocumentState
    {
        Published,
        Pending,
        Unpublished
    }
}
