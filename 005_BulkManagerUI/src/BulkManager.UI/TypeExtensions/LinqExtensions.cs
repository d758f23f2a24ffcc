using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using BulkManager.UI.Exceptions;

// ReSharper disable once CheckNamespace
namespace BulkManager.UI.TypeExtensions
{
    /// <summary>
    /// Sorts by a property whose name is only known at runtime as a string.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Gets the name of the property info.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static PropertyInfo GetPropertyInfo(Type type, string name)
        {
            // Matching ignores case and only considers properties, not fields. If two properties
            // differ only by case, the first one returned wins.
            var pi = type.GetProperties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            if (pi == null)
            {
                // An unknown name throws here instead of returning an unsorted sequence.
                throw new SortColumnNotFoundException(name, type);
            }
            return pi;
        }

        /// <summary>
        /// Gets the order expression.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="pi">The pi.</param>
        /// <returns></returns>
        private static LambdaExpression GetOrderExpression(Type type, PropertyInfo pi)
        {
            var paramExpr = Expression.Parameter(type);
            // Uses pi.Name rather than the caller's string, so the casing matches the real member.
            // Builds the lambda x => x.Property.
            var expr = Expression.PropertyOrField(paramExpr, pi.Name);
            return Expression.Lambda(expr, paramExpr);
        }

        /// <summary>
        /// Order an enumerable by a given propertyname
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IEnumerable<T> OrderBy<T>(this IEnumerable<T> query, string name)
        {
            var pi = GetPropertyInfo(typeof (T), name);
            var expression = GetOrderExpression(typeof (T), pi);

            // Two parameters selects the overload with source and key selector, skipping the one
            // that takes an IComparer.
            var method =
                typeof (Enumerable).GetMethods()
                    .FirstOrDefault(m => m.Name == "OrderBy" && m.GetParameters().Length == 2);

            // The key type must be the exact property type so the lambda fits Func<T, TKey>.
            var final = method.MakeGenericMethod(typeof (T), pi.PropertyType);

            // Enumerable needs a compiled delegate. Exceptions thrown inside Invoke arrive wrapped
            // in TargetInvocationException.
            return (IEnumerable<T>) final.Invoke(null, new object[] {query, expression.Compile()});
        }

        /// <summary>
        /// Order an queryable by a given propertyname
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IQueryable<T> OrderBy<T>(this IQueryable<T> query, string name)
        {
            var pi = GetPropertyInfo(typeof (T), name);
            var expression = GetOrderExpression(typeof (T), pi);

            var method =
                typeof (Queryable).GetMethods()
                    .FirstOrDefault(m => m.Name == "OrderBy" && m.GetParameters().Length == 2);

            var final = method.MakeGenericMethod(typeof (T), pi.PropertyType);
            // The expression tree is passed uncompiled so a query provider can translate it
            // instead of running it in memory.
            return (IQueryable<T>) final.Invoke(null, new object[] {query, expression});
        }


        /// <summary>
        /// Orders an enumerable descending by a given name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static IEnumerable<T> OrderByDescending<T>(this IEnumerable<T> query, string name)
        {
            var pi = GetPropertyInfo(typeof(T), name);
            var expression = GetOrderExpression(typeof(T), pi);

            // Mirrors OrderBy, with the same overload rule.
            var method =
                typeof(Enumerable).GetMethods()
                    .FirstOrDefault(m => m.Name == "OrderByDescending" && m.GetParameters().Length == 2);

            var final = method.MakeGenericMethod(typeof(T), pi.PropertyType);
            return (IEnumerable<T>)final.Invoke(null, new object[] { query, expression.Compile() });
        }

        /// <summary>
        /// Orders an queryable descending by a given name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static IQueryable<T> OrderByDescending<T>(this IQueryable<T> query, string name)
        {
            var pi = GetPropertyInfo(typeof(T), name);
            var expression = GetOrderExpression(typeof(T), pi);

            // Mirrors the queryable OrderBy and keeps the tree uncompiled.
            var method =
                typeof(Queryable).GetMethods()
                    .FirstOrDefault(m => m.Name == "OrderByDescending" && m.GetParameters().Length == 2);

            var final = method.MakeGenericMethod(typeof(T), pi.PropertyType);

            return (IQueryable<T>)final.Invoke(null, new object[] { query, expression });
        }
    }
}
