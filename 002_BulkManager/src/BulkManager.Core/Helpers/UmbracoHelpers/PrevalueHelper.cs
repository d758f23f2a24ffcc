/*
 * Returns a data type prevalue's stored value by id, querying cmsDataTypePreValues on a cache miss
 * and caching the result under umbracoDataType-{id}.
 */
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Helpers;
using Umbraco.Core;

namespace BulkManager.Core.Helpers.UmbracoHelpers
{
    public static class PrevalueHelper
    {
        public static string GetPreValue(int id)
        {
            // Id 0 returns an empty string without touching the cache or the database.
            if (id == 0)
                return string.Empty;

            string cacheKey = $"umbracoDataType-{id}";
            string prevalue = CachingHelper.GetFromCache<string>(cacheKey);
            if (prevalue == null)
            {
                prevalue = ContextHelper.DataBase.ExecuteScalar<string>("SELECT value FROM cmsDataTypePreValues WHERE id = @0", id);
                CachingHelper.AddToCache(prevalue, cacheKey);
            }
            return prevalue;
        }
    }
}
