/*
 * Field configuration whose GetConfig returns a new dictionary on each call, holding only
 * "updateUI" set to true.
 */
using System.Collections.Generic;
using BulkManager.UI.Definition;

namespace BulkManager.UI.Config
{
    public class UpdateUIFieldConfiguration : IFieldConfiguration
    {
        public IDictionary<string, object> GetConfig()
        {
            return new Dictionary<string, object>
            {
                {"updateUI", true}
            };
        }
    }
}
