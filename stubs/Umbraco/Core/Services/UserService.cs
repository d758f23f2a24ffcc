// Stand-in for Umbraco 7's IUserService: back-office users from umbracoUser.
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models.Membership;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface IUserService
    {
        IEnumerable<IUser> GetAll(int pageIndex, int pageSize, out int totalRecords);
        IUser GetUserById(int id);
    }

    public class UserService : RepositoryService, IUserService
    {
        /// <summary>
        /// Only these four columns are read. Umbraco 7 also fills user fields such as the user type
        /// and the start nodes.
        /// </summary>
        private const string Select = "SELECT id AS Id, userName AS Name, userLogin AS Username, userEmail AS Email FROM umbracoUser";

        public UserService(UmbracoDatabase database) : base(database)
        {
        }

        public IEnumerable<IUser> GetAll(int pageIndex, int pageSize, out int totalRecords)
        {
            var users = Database.Fetch<User>(Select + " ORDER BY userName");
            totalRecords = users.Count;
            return users.Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }

        public IUser GetUserById(int id)
        {
            return Database.Fetch<User>(Select + " WHERE id = @0", id).FirstOrDefault();
        }
    }
}
