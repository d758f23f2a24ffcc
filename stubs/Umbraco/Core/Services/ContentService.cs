// Stand-in for Umbraco 7's IContentService: documents in umbracoNode, cmsContent, cmsDocument,
// cmsContentVersion and cmsPropertyData.
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IContentService
    {
        IContent GetById(int id);
        IEnumerable<IContent> GetChildren(int id);
        bool HasChildren(int id);
        bool Publish(IContent content, int userId);
        Attempt<PublishStatus> SaveAndPublishWithStatus(IContent content, int userId, bool raiseEvents);
        bool UnPublish(IContent content, int userId);
        void Save(IContent content, int userId, bool raiseEvents);
        IContent Copy(IContent content, int parentId, bool relateToOriginal, bool recursive, int userId);
        void Move(IContent content, int parentId, int userId);
        void MoveToRecycleBin(IContent content, int userId);
        void Delete(IContent content, int userId);
        IEnumerable<Guid> GetVersionIds(int id, int maxRows);
        void DeleteVersion(int id, Guid versionId, bool deletePriorVersions, int userId);
    }

    /// <summary>
    /// As Umbraco 7: saving over a published version or publishing a draft starts a new version (cmsContentVersion +
    /// cmsDocument, newest = 1); saving a draft or republishing updates the newest version in place. Only one version
    /// is published; unpublishing clears the flag on all of them.
    /// </summary>
    public class ContentService : RepositoryService, IContentService
    {
        private const string RelateDocumentOnCopyAlias = "relateDocumentOnCopy";

        public ContentService(UmbracoDatabase database) : base(database)
        {
        }

        /// <summary>The document with the values of its newest version, or null.</summary>
        public IContent GetById(int id)
        {
            var row = Database.Fetch<DocumentRow>(
                "SELECT " + NodeStore.Columns + @",
                         d.versionId AS Version, d.text AS Name, d.published AS Published, d.updateDate AS UpdateDate, d.templateId AS TemplateId
                  FROM umbracoNode n INNER JOIN cmsContent c ON c.nodeId = n.id INNER JOIN cmsDocument d ON d.nodeId = n.id AND d.newest = 1
                  WHERE n.id = @0 AND n.nodeObjectType = @1", id, Constants.ObjectTypes.Document).FirstOrDefault();
            if (row == null)
            {
                return null;
            }

            var content = new Content(new ContentTypeService(Database).GetContentType(row.ContentTypeId))
            {
                Published = row.Published, Version = row.Version,
                Template = row.TemplateId.HasValue ? new FileService(Database).GetTemplates().FirstOrDefault(t => t.Id == row.TemplateId.Value) : null
            };
            NodeStore.Fill(content, row);
            PropertyStore.Load(Database, content, row.Version);
            return content;
        }

        public IEnumerable<IContent> GetChildren(int id)
        {
            return NodeStore.ChildIds(Database, id, Constants.ObjectTypes.Document).Select(GetById).ToList();
        }

        public bool HasChildren(int id)
        {
            return Database.ExecuteScalar<int>("SELECT COUNT(*) FROM umbracoNode WHERE parentID = @0 AND nodeObjectType = @1", id, Constants.ObjectTypes.Document) > 0;
        }

        public bool Publish(IContent content, int userId)
        {
            return SaveAndPublishWithStatus(content, userId, true).Success;
        }

        /// <summary>Publishes the document; one in the recycle bin or under an unpublished parent is only saved.</summary>
        public Attempt<PublishStatus> SaveAndPublishWithStatus(IContent content, int userId, bool raiseEvents)
        {
            // No Saving or Publishing events are raised and raiseEvents is ignored, so
            // FailedCancelledByEvent is never returned. In Umbraco an event handler can cancel the
            // publish and produce that status.
            var ancestors = content.Path.Split(',').Select(int.Parse).Where(i => i != -1 && i != content.Id).ToList();
            var publishable = !content.Trashed && (ancestors.Count == 0
                || Database.ExecuteScalar<int>("SELECT COUNT(DISTINCT nodeId) FROM cmsDocument WHERE published = 1 AND nodeId IN (@0)", ancestors) == ancestors.Count);
            Persist(content, userId, publishable);
            return new Attempt<PublishStatus>(publishable, new PublishStatus(content, publishable ? PublishStatusType.Success : PublishStatusType.FailedPathNotPublished));
        }

        public bool UnPublish(IContent content, int userId)
        {
            Database.Execute("UPDATE cmsDocument SET published = 0 WHERE nodeId = @0", content.Id);
            Database.Execute("UPDATE cmsDocument SET documentUser = @0, updateDate = @1 WHERE nodeId = @2 AND newest = 1", userId, DateTime.Now, content.Id);
            content.Published = false;
            return true;
        }

        public void Save(IContent content, int userId, bool raiseEvents)
        {
            // raiseEvents is ignored here as well: no Saving or Saved events are raised, and no
            // audit entry records the user.
            Persist(content, userId, false);
        }

        /// <summary>Copies the document (unpublished, name made unique) under the parent; with recursive its children follow.</summary>
        public IContent Copy(IContent content, int parentId, bool relateToOriginal, bool recursive, int userId)
        {
            EnsureParent(parentId, 0);
            var children = recursive ? GetChildren(content.Id).ToList() : new List<IContent>();
            var copy = new Content(content.ContentType) { Key = Guid.NewGuid(), Name = UniqueName(parentId, content.Name, 0), Template = content.Template, CreatorId = userId, CreateDate = DateTime.Now };
            foreach (var property in content.Properties)
            {
                copy.SetValue(property.Alias, property.Value);
            }

            copy.Id = NodeStore.Insert(Database, Constants.ObjectTypes.Document, parentId, copy.Name, userId, copy.Key, copy.CreateDate);
            Database.Execute("INSERT INTO cmsContent (nodeId, contentType) VALUES (@0, @1)", copy.Id, copy.ContentTypeId);
            ReadTree(copy);
            Persist(copy, userId, false);
            if (relateToOriginal)
            {
                var relationType = new RelationService(Database).GetAllRelationTypes().First(r => r.Alias == RelateDocumentOnCopyAlias);
                new RelationService(Database).Relate(content.Id, copy.Id, relationType);
            }

            foreach (var child in children)
            {
                Copy(child, copy.Id, relateToOriginal, true, userId);
            }

            return copy;
        }

        /// <summary>Moves the document under the parent; paths and levels of its descendants follow.</summary>
        public void Move(IContent content, int parentId, int userId)
        {
            if (parentId == NodeStore.RecycleBinContent)
            {
                MoveToRecycleBin(content, userId);
                return;
            }

            EnsureParent(parentId, content.Id);
            NodeStore.Move(Database, content.Id, parentId);
            ReadTree(content);
        }

        /// <summary>Unpublishes the document and its descendants and moves it under the recycle bin (-20).</summary>
        public void MoveToRecycleBin(IContent content, int userId)
        {
            // No Trashing or Trashed events are raised and no audit entry is written, whereas
            // Umbraco raises both events and records the user.
            Database.Execute("UPDATE cmsDocument SET published = 0 WHERE nodeId IN (@0)", NodeStore.WithDescendants(Database, content.Id));
            NodeStore.Move(Database, content.Id, NodeStore.RecycleBinContent);
            ReadTree(content);
            content.Published = false;
        }

        /// <summary>Removes the document and its descendants with their versions, values and relations.</summary>
        public void Delete(IContent content, int userId)
        {
            // No Deleting or Deleted events are raised and userId is unused. Umbraco raises those
            // events and writes an audit entry for the user.
            NodeStore.Delete(Database, content.Id, "cmsDocument");
        }

        /// <summary>The document's versions, newest first.</summary>
        public IEnumerable<Guid> GetVersionIds(int id, int maxRows)
        {
            return Versions(id).Take(maxRows).Select(v => v.Version).ToList();
        }

        /// <summary>Deletes the version (and with deletePriorVersions the older ones), never the newest nor the published one.</summary>
        public void DeleteVersion(int id, Guid versionId, bool deletePriorVersions, int userId)
        {
            var versions = Versions(id).SkipWhile(v => v.Version != versionId).Take(deletePriorVersions ? int.MaxValue : 1);
            foreach (var version in versions.Where(v => !v.Newest && !v.Published).ToList())
            {
                Database.Execute("DELETE FROM cmsPropertyData WHERE contentNodeId = @0 AND versionId = @1", id, NodeStore.Key(version.Version));
                Database.Execute("DELETE FROM cmsDocument WHERE nodeId = @0 AND versionId = @1", id, NodeStore.Key(version.Version));
                Database.Execute("DELETE FROM cmsContentVersion WHERE ContentId = @0 AND VersionId = @1", id, NodeStore.Key(version.Version));
            }
        }

        /// <summary>Writes the document as its newest version, published or not (see the class).</summary>
        private void Persist(IContent content, int userId, bool publish)
        {
            var newest = Versions(content.Id).FirstOrDefault(v => v.Newest);
            var now = DateTime.Now;
            content.Name = UniqueName(content.ParentId, content.Name, content.Id);
            content.UpdateDate = now;
            if (publish)
            {
                Database.Execute("UPDATE cmsDocument SET published = 0 WHERE nodeId = @0", content.Id);
            }

            var templateId = content.Template != null ? (object)content.Template.Id : null;
            if (newest == null || newest.Published != publish)
            {
                Database.Execute("UPDATE cmsDocument SET newest = 0 WHERE nodeId = @0", content.Id);
                content.Version = Guid.NewGuid();
                Database.Execute("INSERT INTO cmsContentVersion (ContentId, VersionId, VersionDate) VALUES (@0, @1, @2)", content.Id, NodeStore.Key(content.Version), now);
                Database.Execute("INSERT INTO cmsDocument (nodeId, published, documentUser, versionId, text, updateDate, templateId, newest) VALUES (@0, @1, @2, @3, @4, @5, @6, 1)",
                    content.Id, publish, userId, NodeStore.Key(content.Version), content.Name, now, templateId);
            }
            else
            {
                content.Version = newest.Version;
                Database.Execute("UPDATE cmsContentVersion SET VersionDate = @0 WHERE VersionId = @1", now, NodeStore.Key(content.Version));
                Database.Execute("UPDATE cmsDocument SET published = @0, documentUser = @1, text = @2, updateDate = @3, templateId = @4 WHERE versionId = @5",
                    publish, userId, content.Name, now, templateId, NodeStore.Key(content.Version));
            }

            Database.Execute("UPDATE umbracoNode SET text = @0 WHERE id = @1", content.Name, content.Id);
            if (Database.ExecuteScalar<int>("SELECT contentType FROM cmsContent WHERE nodeId = @0", content.Id) != content.ContentTypeId)
            {
                // a new document type: the values of the old type's properties go, in every version
                Database.Execute("UPDATE cmsContent SET contentType = @0 WHERE nodeId = @1", content.ContentTypeId, content.Id);
                var kept = content.Properties.Select(p => p.PropertyType.Id).ToList();
                foreach (var propertyTypeId in Database.Fetch<int>("SELECT DISTINCT propertytypeid FROM cmsPropertyData WHERE contentNodeId = @0", content.Id).Except(kept))
                {
                    Database.Execute("DELETE FROM cmsPropertyData WHERE contentNodeId = @0 AND propertytypeid = @1", content.Id, propertyTypeId);
                }
            }

            PropertyStore.Save(Database, content, content.Version);
            content.Published = publish;
        }

        private List<VersionRow> Versions(int id)
        {
            return Database.Fetch<VersionRow>(
                    @"SELECT v.id AS Id, v.VersionId AS Version, v.VersionDate AS VersionDate, d.published AS Published, d.newest AS Newest
                      FROM cmsContentVersion v INNER JOIN cmsDocument d ON d.versionId = v.VersionId WHERE v.ContentId = @0", id)
                .OrderByDescending(v => v.VersionDate).ThenByDescending(v => v.Id).ToList();
        }

        /// <summary>The parent must be the root or a document outside the moved node.</summary>
        private void EnsureParent(int parentId, int id)
        {
            var path = Database.ExecuteScalar<string>("SELECT path FROM umbracoNode WHERE id = @0 AND nodeObjectType = @1", parentId, Constants.ObjectTypes.Document);
            if (parentId != -1 && (path == null || ("," + path + ",").Contains("," + id + ",")))
            {
                throw new InvalidOperationException(string.Format("No document {0} to put the document under.", parentId));
            }
        }

        /// <summary>As Umbraco 7: a name that a sibling already has gets " (1)", " (2)", ...</summary>
        private string UniqueName(int parentId, string name, int id)
        {
            var names = Database.Fetch<string>("SELECT text FROM umbracoNode WHERE parentID = @0 AND id <> @1 AND nodeObjectType = @2", parentId, id, Constants.ObjectTypes.Document);
            var unique = name;
            for (var i = 1; names.Contains(unique, StringComparer.InvariantCultureIgnoreCase); i++)
            {
                unique = string.Format("{0} ({1})", name, i);
            }

            return unique;
        }

        private void ReadTree(IContent content)
        {
            var row = Database.Fetch<DocumentRow>("SELECT parentID AS ParentId, level AS Level, path AS Path, sortOrder AS SortOrder, trashed AS Trashed FROM umbracoNode WHERE id = @0", content.Id).Single();
            content.ParentId = row.ParentId;
            content.Level = row.Level;
            content.Path = row.Path;
            content.SortOrder = row.SortOrder;
            ((Content)content).Trashed = row.Trashed;
        }

        private class DocumentRow : NodeRow
        {
            public Guid Version { get; set; }
            public bool Published { get; set; }
            public int? TemplateId { get; set; }
        }

        private class VersionRow
        {
            public int Id { get; set; }
            public Guid Version { get; set; }
            public DateTime VersionDate { get; set; }
            public bool Published { get; set; }
            public bool Newest { get; set; }
        }
    }
}
