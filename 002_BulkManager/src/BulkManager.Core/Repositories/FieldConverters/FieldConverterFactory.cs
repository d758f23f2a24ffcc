/*
 * Keeps a process-wide registry of value converters, built once by scanning for every
 * IFieldConverter implementation. Each FieldConverterAttribute on a type becomes an entry with a
 * source alias, target alias and priority. The registry lives in static fields, so all instances
 * share it. Parse runs a value through the converters registered for the source property's editor
 * alias, lowest priority first, passing each result to the next until one asks to stop.
 * GetTargetPropertyAliassesFor uses the same registry to list which editor aliases a source alias
 * can be converted into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Extensions;
using BulkManager.Core.Helpers.TypeHelpers;
using BulkManager.Extensions.Exceptions;
using BulkManager.Extensions.Providers.FieldConverter;
using Umbraco.Core;
using TypeFinder = BulkManager.Core.Helpers.TypeHelpers.TypeFinder;

namespace BulkManager.Core.Repositories.FieldConverters
{
    public class FieldConverterFactory : SingleTon<FieldConverterFactory>
    {
        public FieldConverterFactory()
        {
        }

        #region Readonly Fields

        /// <summary>
        /// Locker object.
        /// </summary>
        private static readonly object _fieldConverterLocker = new object();

        #endregion

        #region Local Static Properties

        /// <summary>
        /// List of <see cref="FieldConverterInfo"/> objects.
        /// </summary>
        private static List<FieldConverterInfo> _fieldConverters = null;

        #endregion

        #region Local Methods

        /// <summary>
        /// Get's called from the <see cref="Parse"/> method.
        /// <para>This method iterates through all registered assemblies and collects all data providers.</para>
        /// </summary>
        private static void FillAvailableFieldConverters()
        {
            // The list is built locally and assigned only at the end, so an exception midway
            // leaves _fieldConverters unchanged.
            lock (_fieldConverterLocker)
            {
                var fieldConverters = new List<FieldConverterInfo>();

                IEnumerable<Type> typeList = TypeFinder.FindClassesOfType<IFieldConverter>(false).ToList();

                foreach (Type type in typeList)
                {
                    if (type != typeof(IFieldConverter))
                    {
                        // One instance per type is shared by every entry made from that type's
                        // attributes.
                        var instance = Activator.CreateInstance(type);
                        object[] attributes = type.GetCustomAttributes(typeof(FieldConverterAttribute), true);
                        // A converter type without the attribute, whether its own or inherited,
                        // aborts the scan. Since nothing is assigned, _fieldConverters stays null
                        // on first load, and the next call scans and throws again.
                        if (!attributes.AnyCustom())
                        {
                            throw new AttributeMissingException(type.Name);
                        }

                        // Each attribute yields its own entry, so one converter can handle several
                        // source and target alias pairs with separate priorities.
                        foreach (var attribute in attributes.Select(o => o as FieldConverterAttribute))
                        {
                            FieldConverterInfo info = new FieldConverterInfo();
                            info.SetProvider(instance as IFieldConverter);
                            info.SetSourceAlias(attribute.SourcePropertyEditorAlias);
                            info.SetTargetAlias(attribute.TargetPropertyEditorAlias);
                            info.Priority = (int)attribute.Priority;

                            fieldConverters.Add(info);
                        }
                    }
                }
                _fieldConverters = fieldConverters;
            }
        }

        private static List<FieldConverterInfo> GetAvailableFieldConverters()
        {
            if (_fieldConverters == null)
            {
                FillAvailableFieldConverters();
            }

            return _fieldConverters;
        }

        #endregion

        #region Public Methods

        public object Parse(object value, PropertyInfo sourcePropertyInfo, PropertyInfo targetPropertyInfo, FieldConverterOptions fieldConverterOptions)
        {
            // Matching on the source alias ignores case. With entries at priority 2 and 1, the
            // priority 1 converter runs first and its output becomes the input of the priority 2
            // one.
            foreach (var fieldConverterFactoryInfo in GetAvailableFieldConverters().Where(o => o.SourcePropertyEditorAlias.InvariantEquals(sourcePropertyInfo.PropertyEditorAlias)).OrderBy(o => o.Priority))
            {
                // Once value is DBNull, every remaining converter is skipped and DBNull is
                // returned.
                if (value != DBNull.Value)
                {
                    value = fieldConverterFactoryInfo.Provider.Parse(value, sourcePropertyInfo, targetPropertyInfo, fieldConverterOptions);
                    // The caller's options object is shared by the whole chain and Break is not
                    // reset here, so if it is already set, only the first matching converter runs.
                    if (fieldConverterOptions.Break)
                    {
                        break;
                    }
                }
            }

            return value;
        }

        public List<string> GetTargetPropertyAliassesFor(string sourcePropertyEditorAlias)
        {
            // The source alias always comes first, so a source with no converters still gets a
            // one-item list.
            List<String> aliases = new List<String>() { sourcePropertyEditorAlias };
            foreach (FieldConverterInfo fieldConvertFactoryInfo in GetAvailableFieldConverters().Where(o => o.SourcePropertyEditorAlias.InvariantEquals(sourcePropertyEditorAlias)))
            {
                aliases.AddUniqueItem(fieldConvertFactoryInfo.TargetPropertyEditorAlias);
            }
            return aliases;
        }
        #endregion
    }
}
