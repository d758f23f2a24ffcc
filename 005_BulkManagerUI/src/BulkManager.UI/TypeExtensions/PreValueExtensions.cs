using System.Collections.Generic;
using Umbraco.Core.Models;

// ReSharper disable once CheckNamespace
namespace BulkManager.UI.TypeExtensions
{
    public static class PreValueExtensions
    {
        /// <summary>
        /// Converts the PreValue into a dictonary of key and value objects
        /// </summary>
        /// <param name="preValue"></param>
        /// <returns></returns>
        public static IDictionary<string, object> PreValueAsDictionary(this PreValue preValue)
        {
            return new Dictionary<string, object> { { "value", preValue.Value }, { "sortOrder", preValue.SortOrder } };
        }
    }
}
