/*
 * Two ways to take the first item of a sequence or the type's default; only FirstOrDefaultCustom
 * also accepts a null sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace BulkManager.Extensions.Helpers
{
    public static class CollectionHelper
    {
        public static T GetFirst<T>(IEnumerable<T> items)
        {
            return items.FirstOrDefault();
        }

        public static T FirstOrDefaultCustom<T>(this IEnumerable<T> items)
        {
            return items == null ? default(T) : items.FirstOrDefault();
        }
    }
}
