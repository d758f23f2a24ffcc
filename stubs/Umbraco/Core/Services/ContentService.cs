// Stand-in for Umbraco 7's IContentService: documents in umbracoNode, cmsContent, cmsDocument,
// cmsContentVersion and cmsPropertyData.
using System;
using System.Collections.Generic;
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

    public class ContentService : RepositoryService, IContentService
    {
        public ContentService(UmbracoDatabase database) : base(database)
        {
        }

        public IContent GetById(int id) { throw new NotImplementedException(); }
        public IEnumerable<IContent> GetChildren(int id) { throw new NotImplementedException(); }
        public bool HasChildren(int id) { throw new NotImplementedException(); }
        public bool Publish(IContent content, int userId) { throw new NotImplementedException(); }
        public Attempt<PublishStatus> SaveAndPublishWithStatus(IContent content, int userId, bool raiseEvents) { throw new NotImplementedException(); }
        public bool UnPublish(IContent content, int userId) { throw new NotImplementedException(); }
        public void Save(IContent content, int userId, bool raiseEvents) { throw new NotImplementedException(); }
        public IContent Copy(IContent content, int parentId, bool relateToOriginal, bool recursive, int userId) { throw new NotImplementedException(); }
        public void Move(IContent content, int parentId, int userId) { throw new NotImplementedException(); }
        public void MoveToRecycleBin(IContent content, int userId) { throw new NotImplementedException(); }
        public void Delete(IContent content, int userId) { throw new NotImplementedException(); }
        public IEnumerable<Guid> GetVersionIds(int id, int maxRows) { throw new NotImplementedException(); }
        public void DeleteVersion(int id, Guid versionId, bool deletePriorVersions, int userId) { throw new NotImplementedException(); }
    }
}
