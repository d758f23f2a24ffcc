/*
 * Binds a class to a property editor alias, with several bindings allowed per class and Priority
 * defaulting to Medium.
 */
using System;

namespace BulkManager.Extensions.Providers.FieldProvider
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class FieldProviderAttribute : Attribute
    {
        public FieldProviderAttribute()
        {
            this.Priority = FieldProviderPrio.Medium;
        }

        public string PropertyEditorAlias { get; set; }

        public FieldProviderPrio Priority { get; set; }
       
    }    
}
