namespace BulkManager.Extensions.Providers.FieldProvider
{
    public enum FieldProviderPrio
    {
        High = 10,
        Medium = 100,
        Low = 250
    }

    /// <summary>
    /// A FieldProvider enables you to add custom conversions to your Umbraco solution
    /// The FieldProvider renders a specific DataEditor
    /// </summary>
    public interface IFieldProvider
    {
        object Parse(object value, int id, FieldProviderOptions fieldProviderOptions);
    }
}
