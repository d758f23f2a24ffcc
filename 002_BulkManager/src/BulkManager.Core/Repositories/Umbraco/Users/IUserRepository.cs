/*
 * Declares a lookup from a numeric user id to that user's name.
 */
namespace BulkManager.Core.Repositories.Umbraco.Users
{
    public interface IUserRepository
    {
        string GetUserName(int userId);
    }
}
