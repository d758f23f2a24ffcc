// Stand-in for Umbraco 7's IMediaService: media in umbracoNode, cmsContent, cmsContentVersion, cmsMedia
// and cmsPropertyData.
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IMediaService
    {
        IMedia GetById(int id);
        IMedia GetById(Guid key);
        IEnumerable<IMedia> GetChildren(int id);
        void Move(IMedia media, int parentId, int userId);
        void MoveToRecycleBin(IMedia media, int userId);
        void Delete(IMedia media, int userId);
        IMedia CreateMedia(string name, int parentId, string mediaTypeAlias, int userId);
        void Save(IMedia media, int userId);
    }

    public class MediaService : RepositoryService, IMediaService
    {
        public MediaService(UmbracoDatabase database) : base(database)
        {
        }

        /// <summary>The media item with the values of its newest version, or null.</summary>
        public IMedia GetById(int id)
        {
            var row = Database.Fetch<MediaRow>(
                "SELECT " + NodeStore.Columns + @", n.text AS Name, v.VersionId AS Version, v.VersionDate AS UpdateDate
                  FROM umbracoNode n INNER JOIN cmsContent c ON c.nodeId = n.id INNER JOIN cmsContentVersion v ON v.ContentId = n.id
                  WHERE n.id = @0 AND n.nodeObjectType = @1 ORDER BY v.id DESC", id, Constants.ObjectTypes.Media).FirstOrDefault();
            if (row == null) return null;
            var media = new Media(new ContentTypeService(Database).GetAllMediaTypes(row.ContentTypeId).Single()) { Version = row.Version };
            NodeStore.Fill(media, row);
            PropertyStore.Load(Database, media, media.Version);
            return media;
        }

        public IMedia GetById(Guid key)
        {
            var id = Database.ExecuteScalar<int>("SELECT id FROM umbracoNode WHERE uniqueID = @0 AND nodeObjectType = @1", NodeStore.Key(key), Constants.ObjectTypes.Media);
            return id == 0 ? null : GetById(id);
        }

        public IEnumerable<IMedia> GetChildren(int id)
        {
            return NodeStore.ChildIds(Database, id, Constants.ObjectTypes.Media).Select(GetById).ToList();
        }

        /// <summary>Moves the item under the parent (the root, the recycle bin or a media item not trashed); its descendants follow.</summary>
        public void Move(IMedia media, int parentId, int userId)
        {
            var parent = parentId == -1 || parentId == NodeStore.RecycleBinMedia ? null : GetById(parentId);
            if (parentId != -1 && parentId != NodeStore.RecycleBinMedia && (parent == null || parent.Trashed))
            {
                throw new InvalidOperationException("Parent does not exist or is trashed.");
            }

            // userId is ignored here and no Moving or Moved events are raised; Umbraco raises both
            // and writes the user to its audit log.
            NodeStore.Move(Database, media.Id, parentId);
        }

        public void MoveToRecycleBin(IMedia media, int userId)
        {
            Move(media, NodeStore.RecycleBinMedia, userId);
        }

        /// <summary>Deletes the item and its descendants permanently, with their versions, values and relations.</summary>
        public void Delete(IMedia media, int userId)
        {
            NodeStore.Delete(Database, media.Id, "cmsMedia");
        }

        /// <summary>A new, not yet saved, media item of the type.</summary>
        public IMedia CreateMedia(string name, int parentId, string mediaTypeAlias, int userId)
        {
            var mediaType = new ContentTypeService(Database).GetAllMediaTypes().FirstOrDefault(t => string.Equals(t.Alias, mediaTypeAlias, StringComparison.InvariantCultureIgnoreCase));
            if (mediaType == null)
            {
                throw new Exception(string.Format("No MediaType matching the passed in Alias: '{0}' was found", mediaTypeAlias));
            }

            return new Media(mediaType) { Name = name, ParentId = parentId, CreatorId = userId, Key = Guid.NewGuid() };
        }

        /// <summary>Inserts a new item (node, content, version, media row) or updates the name; stores the values of its version.</summary>
        public void Save(IMedia media, int userId)
        {
            // No Saving or Saved events are raised, and userId reaches only NodeStore.Insert for a
            // new item; Umbraco raises both events and audits the save with the user.
            var item = (Media)media;
            var now = DateTime.Now;
            if (item.Id == 0)
            {
                item.Id = NodeStore.Insert(Database, Constants.ObjectTypes.Media, item.ParentId, item.Name, userId, item.Key, now);
                item.Version = Guid.NewGuid();
                Database.Execute("INSERT INTO cmsContent (nodeId, contentType) VALUES (@0, @1)", item.Id, item.ContentTypeId);
                Database.Execute("INSERT INTO cmsContentVersion (ContentId, VersionId, VersionDate) VALUES (@0, @1, @2)", item.Id, NodeStore.Key(item.Version), now);
                Database.Execute("INSERT INTO cmsMedia (nodeId, versionId, mediaPath) VALUES (@0, @1, @2)", item.Id, NodeStore.Key(item.Version), item.GetValue("umbracoFile"));
            }
            else
            {
                Database.Execute("UPDATE umbracoNode SET text = @0 WHERE id = @1", item.Name, item.Id);
                Database.Execute("UPDATE cmsContentVersion SET VersionDate = @0 WHERE VersionId = @1", now, NodeStore.Key(item.Version));
                Database.Execute("UPDATE cmsMedia SET mediaPath = @0 WHERE versionId = @1", item.GetValue("umbracoFile"), NodeStore.Key(item.Version));
            }

            PropertyStore.Save(Database, item, item.Version);
        }

        private class MediaRow : NodeRow
        {
            public Guid Version { get; set; }
        }
    }
}
