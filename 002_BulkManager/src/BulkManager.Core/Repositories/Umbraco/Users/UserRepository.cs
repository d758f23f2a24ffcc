/*
 * Resolves user names from the umbracoUser table, caching each name found under a key built from
 * the id; user 5 uses "userKey5".
 */
namespace BulkManager.Core.Repositories.Umbraco.Users
{
    using global::BulkManager.Core.BaseTypes;
    using global::BulkManager.Core.Helpers;
    using global::BulkManager.Extensions.Helpers;

    public class UserRepository : SingleTon<UserRepository>, IUserRepository
    {
        public string GetUserName(int userId)
        {
            var cachkey = string.Format("userKey{0}", userId);
            var result = CachingHelper.GetFromCache<string>(cachkey);
            // A blank cache entry counts as a miss, so the database is queried.
            if (string.IsNullOrWhiteSpace(result))
            {
                result = ContextHelper.DataBase.ExecuteScalar<string>("SELECT userName from umbracoUser WHERE id = @0", userId);
                // Blank results are not cached, so each later call for that id queries again.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    CachingHelper.AddToCache(result, cachkey);
                }
            }

            return result;
        }
    }
}
