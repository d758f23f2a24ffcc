/*
 * Contract for converting a field value to its UI form and back.
 */
namespace BulkManager.UI.Definition
{
    public interface IFieldValueConverter
    {
        object ToUIValue(object o);

        object FromUIValue(object o);
    }
}
