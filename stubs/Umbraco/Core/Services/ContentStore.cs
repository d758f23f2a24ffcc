// Shared by the stand-in's content, media and member services: the umbracoNode tree (insert, move, trash,
// delete with the descendants) and the property values of a version in cmsPropertyData.
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    internal static class NodeStore
    {
        public const int RecycleBinContent = -20;
        public const int RecycleBinMedia = -21;

        /// <summary>Inserts a node as the last child of the parent; returns its id.</summary>
        public static int Insert(UmbracoDatabase database, string nodeObjectType, int parentId, string name, int userId, Guid key, DateTime createDate)
        {
            var parentPath = database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0", parentId) ?? "-1";
            var sortOrder = database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE parentID = @0", parentId);
            var trashed = parentId == RecycleBinContent || parentId == RecycleBinMedia || database.ExecuteScalar<bool>("SELECT trashed FROM umbracoNode WHERE id = @0", parentId);
            database.Execute(
                "INSERT INTO umbracoNode (trashed, parentID, nodeUser, level, path, sortOrder, uniqueID, text, nodeObjectType, createDate) VALUES (@0, @1, @2, @3, '', @4, @5, @6, @7, @8)",
                trashed, parentId, userId, database.ExecuteScalar<int>("SELECT level FROM umbracoNode WHERE id = @0", parentId) + 1, sortOrder, Key(key), name, nodeObjectType, createDate);
            var id = database.ExecuteScalar<int>("SELECT id FROM umbracoNode WHERE uniqueID = @0", Key(key));
            database.Execute("UPDATE umbracoNode SET path = @0 WHERE id = @1", parentPath + "," + id, id);
            return id;
        }

        /// <summary>Moves the node under the parent (last child); its descendants follow (path, level, trashed).</summary>
        public static void Move(UmbracoDatabase database, int id, int parentId)
        {
            var oldPath = database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0", id);
            var parentPath = database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0", parentId) ?? "-1";
            var trashed = parentId == RecycleBinContent || parentId == RecycleBinMedia || database.ExecuteScalar<bool>("SELECT trashed FROM umbracoNode WHERE id = @0", parentId);
            var sortOrder = database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE parentID = @0 AND id <> @1", parentId, id);
            var newPath = parentPath + "," + id;
            var levelShift = database.ExecuteScalar<int>("SELECT level FROM umbracoNode WHERE id = @0", parentId) + 1 - database.ExecuteScalar<int>("SELECT level FROM umbracoNode WHERE id = @0", id);
            database.Execute("UPDATE umbracoNode SET parentID = @0, sortOrder = @1 WHERE id = @2", parentId, sortOrder, id);
            foreach (var node in database.Fetch<NodeRow>("SELECT id AS Id, path AS Path, level AS Level FROM umbracoNode WHERE id = @0 OR path LIKE @1", id, oldPath + ",%"))
            {
                database.Execute("UPDATE umbracoNode SET path = @0, level = @1, trashed = @2 WHERE id = @3", newPath + node.Path.Substring(oldPath.Length), node.Level + levelShift, trashed, node.Id);
            }
        }

        /// <summary>The ids of the node's children of the kind, in their sort order.</summary>
        public static List<int> ChildIds(UmbracoDatabase database, int id, string nodeObjectType)
        {
            return database.Fetch<int>("SELECT id FROM umbracoNode WHERE parentID = @0 AND nodeObjectType = @1 ORDER BY sortOrder", id, nodeObjectType);
        }

        /// <summary>The node and its descendants, deepest first.</summary>
        public static List<int> WithDescendants(UmbracoDatabase database, int id)
        {
            var path = database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0", id);
            return database.Fetch<NodeRow>("SELECT id AS Id, path AS Path, level AS Level FROM umbracoNode WHERE id = @0 OR path LIKE @1", id, path + ",%")
                .OrderByDescending(n => n.Level).Select(n => n.Id).ToList();
        }

        /// <summary>
        /// Removes the node and its descendants with their rows in the kind's own table (cmsDocument, cmsMedia, cmsMember),
        /// their versions, values and relations.
        /// </summary>
        public static void Delete(UmbracoDatabase database, int id, string kindTable)
        {
            // Umbraco 7 also clears tables such as cmsContentXml and cmsPreviewXml when it deletes
            // content. This stub removes only the rows named below for each node.
            foreach (var node in WithDescendants(database, id))
            {
                database.Execute("DELETE FROM cmsPropertyData WHERE contentNodeId = @0", node);
                database.Execute(string.Format("DELETE FROM {0} WHERE nodeId = @0", kindTable), node);
                database.Execute("DELETE FROM cmsContentVersion WHERE ContentId = @0", node);
                database.Execute("DELETE FROM cmsContent WHERE nodeId = @0", node);
                database.Execute("DELETE FROM umbracoRelation WHERE parentId = @0 OR childId = @0", node);
                database.Execute("DELETE FROM umbracoNode WHERE id = @0", node);
            }
        }

        public static string Key(Guid id)
        {
            return id.ToString().ToUpperInvariant();
        }

        /// <summary>The node columns of a document, media item or member (umbracoNode n joined with cmsContent c), as NodeRow reads them.</summary>
        public const string Columns = @"n.id AS Id, n.uniqueID AS [Key], n.parentID AS ParentId, n.level AS Level, n.path AS Path, n.sortOrder AS SortOrder,
                         n.nodeUser AS CreatorId, n.createDate AS CreateDate, n.trashed AS Trashed, c.contentType AS ContentTypeId";

        /// <summary>Copies the node columns of the row onto the item.</summary>
        public static void Fill(ContentBase item, NodeRow row)
        {
            item.Id = row.Id;
            item.Key = row.Key;
            item.Name = row.Name;
            item.ParentId = row.ParentId;
            item.Level = row.Level;
            item.Path = row.Path;
            item.SortOrder = row.SortOrder;
            item.CreatorId = row.CreatorId;
            item.CreateDate = row.CreateDate;
            item.UpdateDate = row.UpdateDate;
            item.Trashed = row.Trashed;
        }
    }

    internal class NodeRow
    {
        public int Id { get; set; }
        public Guid Key { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
        public int Level { get; set; }
        public string Path { get; set; }
        public int SortOrder { get; set; }
        public int CreatorId { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool Trashed { get; set; }
        public int ContentTypeId { get; set; }
    }

    internal static class PropertyStore
    {
        /// <summary>Fills the item's properties with the values stored for the version.</summary>
        public static void Load(UmbracoDatabase database, IContentBase item, Guid versionId)
        {
            var rows = database.Fetch<PropertyRow>(
                "SELECT propertytypeid AS PropertyTypeId, dataInt AS DataInt, dataDecimal AS DataDecimal, dataDate AS DataDate, dataNvarchar AS DataNvarchar, dataNtext AS DataNtext FROM cmsPropertyData WHERE contentNodeId = @0 AND versionId = @1",
                item.Id, Key(versionId));
            foreach (var property in item.Properties)
            {
                var row = rows.FirstOrDefault(r => r.PropertyTypeId == property.PropertyType.Id);
                if (row == null) continue;
                switch (property.PropertyType.DataTypeDatabaseType)
                {
                    case DataTypeDatabaseType.Integer: property.Value = row.DataInt; break;
                    case DataTypeDatabaseType.Decimal: property.Value = row.DataDecimal; break;
                    case DataTypeDatabaseType.Date: property.Value = row.DataDate; break;
                    case DataTypeDatabaseType.Nvarchar: property.Value = row.DataNvarchar; break;
                    default: property.Value = row.DataNtext; break;
                }
            }
        }

        /// <summary>Stores the item's property values as the values of the version.</summary>
        public static void Save(UmbracoDatabase database, IContentBase item, Guid versionId)
        {
            database.Execute("DELETE FROM cmsPropertyData WHERE contentNodeId = @0 AND versionId = @1", item.Id, Key(versionId));
            foreach (var property in item.Properties)
            {
                var value = property.Value;
                var type = property.PropertyType.DataTypeDatabaseType;
                database.Execute(
                    "INSERT INTO cmsPropertyData (contentNodeId, versionId, propertytypeid, dataInt, dataDecimal, dataDate, dataNvarchar, dataNtext) VALUES (@0, @1, @2, @3, @4, @5, @6, @7)",
                    item.Id, Key(versionId), property.PropertyType.Id,
                    type == DataTypeDatabaseType.Integer && value != null ? (object)Convert.ToInt32(value) : null,
                    type == DataTypeDatabaseType.Decimal && value != null ? (object)Convert.ToDecimal(value) : null,
                    type == DataTypeDatabaseType.Date && value != null ? (object)Convert.ToDateTime(value) : null,
                    type == DataTypeDatabaseType.Nvarchar && value != null ? value.ToString() : null,
                    type == DataTypeDatabaseType.Ntext && value != null ? value.ToString() : null);
            }
        }

        private static string Key(Guid id)
        {
            return NodeStore.Key(id);
        }

        private class PropertyRow
        {
            public int PropertyTypeId { get; set; }
            public int? DataInt { get; set; }
            public decimal? DataDecimal { get; set; }
            public DateTime? DataDate { get; set; }
            public string DataNvarchar { get; set; }
            public string DataNtext { get; set; }
        }
    }
}
