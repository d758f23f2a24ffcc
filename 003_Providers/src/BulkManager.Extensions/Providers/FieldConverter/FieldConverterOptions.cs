/*
 * Carries a single Break flag into each IFieldConverter.Parse call.
 */
namespace BulkManager.Extensions.Providers.FieldConverter
{
    public class FieldConverterOptions
    {
        public bool Break { get; set; }
    }
}
