namespace BulkManager.Core.Extensions.UmbracoExtensions
{
    using System;
    using System.Linq;

    using global::BulkManager.Extensions.Helpers;

    using global::Umbraco.Core.Models;

    public static class UmbracoExtensions
    {
        /// <summary>
        /// Alias of the relation type between a media item and its copy.
        /// </summary>
        public const string RelateMediaOnCopyAlias = "relateMediaOnCopy";

        /// <summary>
        /// Copies the media item with its property values under the parent, its children under the copy (Umbraco 7's MediaService has no copy).
        /// </summary>
        public static IMedia Copy(this IMedia media, int parentId, int userId, bool relateToOriginal)
        {
            var mediaService = ContextHelper.Services.MediaService;
            var children = mediaService.GetChildren(media.Id).ToList();
            var copy = mediaService.CreateMedia(media.Name, parentId, media.ContentType.Alias, userId);
            foreach (var property in media.Properties)
            {
                copy.SetValue(property.Alias, property.Value);
            }

            mediaService.Save(copy, userId);

            if (relateToOriginal)
            {
                var relationType = global::BulkManager.Core.Helpers.UmbracoHelpers.RelationTypeHelper.EnsuredGetRelationType(RelateMediaOnCopyAlias);
                ContextHelper.Services.RelationService.Relate(media.Id, copy.Id, relationType);
            }

            foreach (var child in children)
            {
                child.Copy(copy.Id, userId, relateToOriginal);
            }

            return copy;
        }

        /// <summary>
        /// Moves the dictionary item under the item with the given key, and saves it.
        /// </summary>
        public static void Move(this IDictionaryItem item, Guid parentKey)
        {
            item.ParentId = parentKey;
            ContextHelper.Services.LocalizationService.Save(item);
        }
    }
}
