namespace BulkManager.Core.Helpers.TypeHelpers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using global::Umbraco.Core.IO;

    /// <summary>
    /// The type finder.
    /// </summary>
    public static class TypeFinder
    {
        #region Public Methods and Operators

        /// <summary>
        /// By default this searches the plugin bin folder and returns concrete classes only.
        /// </summary>
        public static List<Type> FindClassesOfType<T>()
        {
            return FindClassesOfType<T>(true);
        }

        /// <summary>
        /// The find classes of type.
        /// </summary>
        /// <param name="useSeperateAppDomain">
        /// The use seperate app domain.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static System.Collections.Generic.List<Type> FindClassesOfType<T>(bool useSeperateAppDomain)
        {
            return FindClassesOfType<T>(useSeperateAppDomain, true);
        }

        /// <summary>
        /// The find classes of type.
        /// </summary>
        /// <param name="useSeperateAppDomain">
        /// The use seperate app domain.
        /// </param>
        /// <param name="onlyConcreteClasses">
        /// The only concrete classes.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static List<Type> FindClassesOfType<T>(bool useSeperateAppDomain, bool onlyConcreteClasses)
        {
            if (useSeperateAppDomain)
            {
                // Assemblies are looked for as BulkManager.*.dll under BulkManager/Bin below the
                // site root. The type names found are resolved with Type.GetType in this domain,
                // and names it cannot resolve give null and are dropped before matching.
                return
                    TypeResolver.GetAssignablesFromType<T>(Path.Combine(IOHelper.MapPath("/", false), "BulkManager/Bin"), "BulkManager.*.dll")
                                .Select(x => Type.GetType(x))
                                .Where(x => x != null)
                                .ToList()
                                .FindAll(IsMatchingType(typeof(T), onlyConcreteClasses));
            }

            return FindClassesOfType(typeof(T), onlyConcreteClasses);
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// The find classes of type.
        /// </summary>
        /// <param name="assignTypeFrom">
        /// The assign type from.
        /// </param>
        /// <param name="onlyConcreteClasses">
        /// The only concrete classes.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private static System.Collections.Generic.List<Type> FindClassesOfType(Type assignTypeFrom, bool onlyConcreteClasses)
        {
            var result = new System.Collections.Generic.List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assemblies loaded from the global assembly cache are skipped, so their types
                // never match.
                if (!a.GlobalAssemblyCache)
                {
                    Type[] types;
                    try
                    {
                        types = a.GetExportedTypes();
                    }
                    catch
                    {
                        // this is a just a fail safe due to this: http://stackoverflow.com/questions/7889228/assembly-getexportedtypes-sometimes-throws-security-exception-but-not-always
                        continue;
                    }

                    // Matches are collected per assembly, in the order the domain lists its
                    // assemblies.
                    var typesToAdd = new System.Collections.Generic.List<Type>();

                    typesToAdd.AddRange(types);

                    var matchedTypes =
                        typesToAdd.FindAll(IsMatchingType(assignTypeFrom, onlyConcreteClasses));

                    result.AddRange(matchedTypes);
                }
            }

            return result;
        }

        /// <summary>
        /// The is matching type.
        /// </summary>
        /// <param name="assignTypeFrom">
        /// The assign type from.
        /// </param>
        /// <param name="onlyConcreteClasses">
        /// The only concrete classes.
        /// </param>
        /// <returns>
        /// The <see cref="Predicate"/>.
        /// </returns>
        private static Predicate<Type> IsMatchingType(Type assignTypeFrom, bool onlyConcreteClasses)
        {
            return t =>
                {
                    // Interfaces and abstract types never match, and T itself matches when it is a
                    // concrete class. With onlyConcreteClasses false, value types that implement T
                    // match as well.
                    return !t.IsInterface && !t.IsAbstract && assignTypeFrom.IsAssignableFrom(t)
                           && (!onlyConcreteClasses || t.IsClass);
                };
        }

        #endregion Methods
    }
}
