/*
 * Small helpers for sequences and lists: a null-tolerant check for any item, adding items without
 * duplicates, finding a column's display name, and picking the next free @pN parameter name.
 */
namespace BulkManager.Core.Extensions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using BulkManager.Core.DAL;
    using BulkManager.Extensions.Providers.BulkManager;

    public static class CollectionExtensions
    {
        public static bool AnyCustom(this IEnumerable source)
        {
            // Works on the non-generic IEnumerable by asking its enumerator for a first item; a
            // null source counts as empty.
            return source != null && source.GetEnumerator().MoveNext();
        }

        public static void AddUniqueItem<T>(this List<T> list, T item)
        {
            // Contains uses T's default equality, so for a reference type without overridden
            // Equals only the same instance counts as a duplicate.
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        public static void AddUnique<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.AddUniqueItem(item);
            }
        }

        /// <summary>
        /// The display name of the column with this alias, or the alias.
        /// </summary>
        public static string GetNameByAlias(this IEnumerable<ColumnInfo> columns, string alias)
        {
            var column = columns.FirstOrDefault(c => c.Alias == alias);
            return column != null && !string.IsNullOrEmpty(column.Name) ? column.Name : alias;
        }

        /// <summary>
        /// A parameter name that follows the SqlParser's numbering (@p0, @p1, ...).
        /// </summary>
        public static string EnsureUniqueDBParameterName(this List<DbParameter> parameters)
        {
            // Starts at the count so numbering continues after the existing names; e.g. with @p0
            // and @p1 present it returns @p2, while with @p0 and @p2 it skips the taken @p2 and
            // returns @p3.
            var index = parameters.Count;
            while (parameters.Any(p => p.Name == string.Format("@p{0}", index)))
            {
                index++;
            }

            return string.Format("@p{0}", index);
        }
    }
}
