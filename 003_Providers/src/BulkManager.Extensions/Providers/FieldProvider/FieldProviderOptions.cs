/*
 * Options passed to IFieldProvider.Parse: a Break flag and the render target.
 */
namespace BulkManager.Extensions.Providers.FieldProvider
{
    public class FieldProviderOptions
    {
        public bool Break { get; set; }
        public RenderType RenderType { get; set; }
    }
}
