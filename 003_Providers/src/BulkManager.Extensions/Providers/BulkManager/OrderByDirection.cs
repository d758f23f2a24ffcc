/*
 * Sort directions; each member's name is written as-is after ORDER BY.
 */
namespace BulkManager.Extensions.Providers.BulkManager
{
    public enum OrderByDirection
    {
        Asc,
        Desc,
    }
}
