/*
 * Contract for types that supply a configuration dictionary, the same shape as
 * FormProperty.Config.
 */
using System.Collections.Generic;

namespace BulkManager.UI.Definition
{
    public interface IFieldConfiguration
    {
        IDictionary<string, object> GetConfig();
    }
}
