using BulkManager.UI.Definition;
using BulkManager.Extensions.Extensions;

namespace BulkManager.UI.ValueConverters
{
    public class IntegerValueConverter : IFieldValueConverter
    {
        /// <summary>
        /// To value
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public object ToUIValue(object o)
        {
            return o.AsString();
        }

        /// <summary>
        /// From value
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public object FromUIValue(object o)
        {
            return o.ToInt();
        }
    }
}
