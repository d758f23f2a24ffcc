/*
 * Marks a class as a converter from one property editor alias to another. AllowMultiple lets one
 * class declare several pairs, and Priority starts at Medium unless the attribute sets it.
 */
using System;

namespace BulkManager.Extensions.Providers.FieldConverter
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class FieldConverterAttribute : Attribute
    {
        public FieldConverterAttribute()
        {
            this.Priority = FieldConverterPrio.Medium;
        }

        public string SourcePropertyEditorAlias { get; set; }

        public string TargetPropertyEditorAlias { get; set; }

        public FieldConverterPrio Priority { get; set; }
    }
}
