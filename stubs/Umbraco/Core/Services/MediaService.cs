// Stand-in for Umbraco 7's IMediaService: media in umbracoNode, cmsContent, cmsContentVersion, cmsMedia
// and cmsPropertyData.
using System;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IMediaService
    {
        IMedia GetById(int id);
        IMedia GetById(Guid key);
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

        public IMedia GetById(int id) { throw new NotImplementedException(); }
        public IMedia GetById(Guid key) { throw new NotImplementedException(); }
        public void Move(IMedia media, int parentId, int userId) { throw new NotImplementedException(); }
        public void MoveToRecycleBin(IMedia media, int userId) { throw new NotImplementedException(); }
        public void Delete(IMedia media, int userId) { throw new NotImplementedException(); }
        public IMedia CreateMedia(string name, int parentId, string mediaTypeAlias, int userId) { throw new NotImplementedException(); }
        public void Save(IMedia media, int userId) { throw new NotImplementedException(); }
    }
}
