using System;
using System.Collections.Generic;
using Umbraco.Core;

namespace BulkManager.Tests
{
    /// <summary>Media as Umbraco 7 stores it: umbracoNode, cmsContent, one cmsContentVersion, cmsMedia and the values in cmsPropertyData.</summary>
    public partial class Seed
    {
        /// <summary>The media types Folder (no properties) and Image (umbracoFile, an upload field); returns their ids.</summary>
        public Tuple<int, int> MediaTypes()
        {
            var upload = DataType("Umbraco.UploadField", "Nvarchar");
            return Tuple.Create(
                ContentType(Constants.ObjectTypes.MediaType, "Folder", "Folder"),
                ContentType(Constants.ObjectTypes.MediaType, "Image", "Image", Tuple.Create("umbracoFile", "Upload image", upload)));
        }

        /// <summary>
        /// Photos (admin) with Holiday (folder, beach.jpg by the editor, 10 March) and cat.png (1 February); Documents by the
        /// editor; old.jpg in the recycle bin. Returns the ids by name, with "Folder", "Image" and "Editor".
        /// </summary>
        public Dictionary<string, int> MediaLibrary()
        {
            var types = MediaTypes();
            // "Folder" and "Image" are content type ids and "Editor" is a user id. The other
            // entries are media node ids.
            var ids = new Dictionary<string, int> { { "Folder", types.Item1 }, { "Image", types.Item2 }, { "Editor", User("Editor", "editor") } };
            ids["Photos"] = Media(types.Item1, -1, "Photos");
            ids["Holiday"] = Media(types.Item1, ids["Photos"], "Holiday");
            ids["beach.jpg"] = Media(types.Item2, ids["Holiday"], "beach.jpg", "/media/1/beach.jpg", ids["Editor"], new DateTime(2026, 3, 10, 12, 0, 0));
            ids["cat.png"] = Media(types.Item2, ids["Photos"], "cat.png", "/media/2/cat.png", createDate: new DateTime(2026, 2, 1, 9, 0, 0));
            ids["Documents"] = Media(types.Item1, -1, "Documents", userId: ids["Editor"]);
            // Parent -21: Node marks old.jpg as trashed because the parent's path starts with
            // "-1,-21".
            ids["old.jpg"] = Media(types.Item2, -21, "old.jpg", "/media/3/old.jpg");
            return ids;
        }

        public int Media(int mediaTypeId, int parentId, string name, string file = null, int userId = 0, DateTime? createDate = null)
        {
            var id = Node(Constants.ObjectTypes.Media, parentId, name, userId, createDate);
            var version = Guid.NewGuid().ToString().ToUpperInvariant();
            Database.Execute("INSERT INTO cmsContent (nodeId, contentType) VALUES (@0, @1)", id, mediaTypeId);
            // A media item has exactly one version, dated createDate or else Day.
            Database.Execute("INSERT INTO cmsContentVersion (ContentId, VersionId, VersionDate) VALUES (@0, @1, @2)", id, version, createDate ?? Day);
            // A folder has no file, so its mediaPath is null.
            Database.Execute("INSERT INTO cmsMedia (nodeId, versionId, mediaPath) VALUES (@0, @1, @2)", id, version, file);
            // Only a file gives a property row (umbracoFile). Folders store no values.
            PropertyValues(id, mediaTypeId, version, file == null ? null : new Dictionary<string, object> { { "umbracoFile", file } });
            return id;
        }
    }
}
