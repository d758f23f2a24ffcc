using System;
using System.Collections.Generic;
using System.Linq;

namespace BulkManager.Extensions.Helpers
{
    public static class AttributeHelper
    {
        /// <summary>
        /// Returns the attributes of type T on the class of the instance.
        /// </summary>
        public static IEnumerable<T> GetAttributes<T>(this object instance) where T : Attribute
        {
            return instance.GetType().GetCustomAttributes(typeof(T), true).OfType<T>();
        }
    }
}
