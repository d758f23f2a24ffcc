/*
 * Keeps a static registry of field providers, built once by scanning for every IFieldProvider
 * implementation. Each FieldProviderAttribute on a type becomes an entry with its property editor
 * alias and priority. Unlike the converter factory, every member used here is static, so no
 * instance is needed. Parse formats a value for a node id by running it through the providers
 * registered for an editor alias in ascending priority, each receiving the previous result, until
 * one sets Break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Extensions;
using BulkManager.Core.Helpers.TypeHelpers;
using BulkManager.Extensions.Exceptions;
using BulkManager.Extensions.Providers.FieldProvider;
using Umbraco.Core;
using TypeFinder = BulkManager.Core.Helpers.TypeHelpers.TypeFinder;

namespace BulkManager.Core.Repositories.FieldProviders
{
    public class FieldProviderFactory
    {
        public FieldProviderFactory()
        {
        }

        #region Readonly Fields

        /// <summary>
        /// Locker object.
        /// </summary>
        private static readonly object _fieldProviderLocker = new object();

        #endregion

        #region Local Static Properties

        /// <summary>
        /// List of <see cref="FieldProviderInfo"/> objects.
        /// </summary>
        private static List<FieldProviderInfo> _fieldProviders = null;

        #endregion

        #region Local Methods

        /// <summary>
        /// Get's called from the <see cref="Parse"/> method.
        /// <para>This method iterates through all registered assemblies and collects all data providers.</para>
        /// </summary>
        private static void FillAvailableFieldProviders()
        {
            // The list is published to _fieldProviders only after the whole scan succeeds.
            lock (_fieldProviderLocker)
            {
                var fieldProviders = new List<FieldProviderInfo>();

                IEnumerable<Type> typeList = TypeFinder.FindClassesOfType<IFieldProvider>(false).ToList();

                foreach (Type type in typeList)
                {
                    if (type != typeof(IFieldProvider))
                    {
                        // Every entry made from this type's attributes shares this one instance.
                        var instance = Activator.CreateInstance(type);
                        object[] attributes = type.GetCustomAttributes(typeof(FieldProviderAttribute), true);
                        // A provider type lacking FieldProviderAttribute, own or inherited, aborts
                        // loading. On first load _fieldProviders then stays null, so each later
                        // Parse scans again and throws again.
                        if (!attributes.AnyCustom())
                        {
                            throw new AttributeMissingException(type.Name);
                        }

                        // Each attribute becomes a separate entry, so one provider can serve
                        // several editor aliases with different priorities.
                        foreach (var attribute in attributes.Select(o => o as FieldProviderAttribute))
                        {
                            FieldProviderInfo info = new FieldProviderInfo();
                            info.SetProvider(instance as IFieldProvider);
                            info.SetPropertyEditorAlias(attribute.PropertyEditorAlias);
                            info.Priority = (int)attribute.Priority;

                            fieldProviders.Add(info);
                        }
                    }
                }
                _fieldProviders = fieldProviders;
            }
        }

        private static List<FieldProviderInfo> GetAvailableFieldProviders()
        {
            if (_fieldProviders == null)
            {
                FillAvailableFieldProviders();
            }

            return _fieldProviders;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Options are created fresh for each call and carry the requested RenderType, so a Break
        /// set by a provider affects only this call.
        /// </summary>
        public static object Parse(object value, int id, string propertyEditorAlias, RenderType renderType)
        {
            FieldProviderOptions fieldProviderOptions = new FieldProviderOptions();
            fieldProviderOptions.RenderType = renderType;

            // Alias matching ignores case; for priorities 0, 5 and 10 the providers run in that
            // order, each fed the previous output.
            foreach (var fieldProviderFactoryInfo in GetAvailableFieldProviders().Where(o => o.PropertEditorAlias.InvariantEquals(propertyEditorAlias)).OrderBy(o => o.Priority))
            {
                // After value becomes DBNull, no further provider is called and DBNull is
                // returned.
                if (value != DBNull.Value)
                {
                    value = fieldProviderFactoryInfo.Provider.Parse(value, id, fieldProviderOptions);
                    if (fieldProviderOptions.Break)
                    {
                        break;
                    }
                }
            }

            return value;
        }

        #endregion
    }
}
