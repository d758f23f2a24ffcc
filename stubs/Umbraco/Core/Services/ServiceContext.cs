// Stand-in for Umbraco 7's ServiceContext (Umbraco.Core.Services): the services the plug-in calls, each
// keeping its data in Umbraco's tables of the database behind umbracoDbDSN.
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public class ServiceContext
    {
        /// <summary>
        /// Every service is built here on the one UmbracoDatabase taken from the context, so they
        /// all share it. Umbraco 7's ServiceContext also offers services this stub lacks, such as
        /// IDataTypeService.
        /// </summary>
        public ServiceContext(DatabaseContext databaseContext)
        {
            var database = databaseContext.Database;
            ContentService = new ContentService(database);
            MediaService = new MediaService(database);
            MemberService = new MemberService(database);
            LocalizationService = new LocalizationService(database);
            ContentTypeService = new ContentTypeService(database);
            FileService = new FileService(database);
            MemberGroupService = new MemberGroupService(database);
            MemberTypeService = new MemberTypeService(database);
            UserService = new UserService(database);
            RelationService = new RelationService(database);
            ApplicationTreeService = new ApplicationTreeService();
            MigrationEntryService = new MigrationEntryService(database);
            TextService = new LocalizedTextService();
        }

        public IContentService ContentService { get; }
        public IMediaService MediaService { get; }
        public IMemberService MemberService { get; }
        public ILocalizationService LocalizationService { get; }
        public IContentTypeService ContentTypeService { get; }
        public IFileService FileService { get; }
        public IMemberGroupService MemberGroupService { get; }
        public IMemberTypeService MemberTypeService { get; }
        public IUserService UserService { get; }
        public IRelationService RelationService { get; }
        public IApplicationTreeService ApplicationTreeService { get; }
        public IMigrationEntryService MigrationEntryService { get; }
        public ILocalizedTextService TextService { get; }
    }

    /// <summary>Shared by the stand-in services: the database.</summary>
    public abstract class RepositoryService
    {
        protected RepositoryService(UmbracoDatabase database)
        {
            Database = database;
        }

        protected UmbracoDatabase Database { get; }
    }
}
