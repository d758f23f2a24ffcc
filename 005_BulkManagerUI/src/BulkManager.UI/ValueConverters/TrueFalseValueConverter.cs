using BulkManager.UI.Definition;
using BulkManager.Extensions.Extensions;

namespace BulkManager.UI.ValueConverters
{
    public class TrueFalseValueConverter : IFieldValueConverter
    {
        /// <summary>
        /// To value
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public object ToUIValue(object o)
        {
            return o.ToBool() ? "1" : "0";
        }

        /// <summary>
        /// From value
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public object FromUIValue(object o)
        {
            return o.AsString().Equals("1") || o.AsString().Equals("true", System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
