/*
 * Numeric converter priorities (High 10, Medium 100, Low 250) and the Parse contract, which takes
 * this namespace's PropertyInfo class, not reflection's.
 */
namespace BulkManager.Extensions.Providers.FieldConverter
{
    public enum FieldConverterPrio
    {
        High = 10,
        Medium = 100,
        Low = 250
    }

    public interface IFieldConverter
    {
        object Parse(object value, PropertyInfo sourceProperty, PropertyInfo targetProperty, FieldConverterOptions fieldConverterOptions);
    }
}
