/*
 * Two render targets, Page and Export, chosen through FieldProviderOptions.RenderType.
 */
namespace BulkManager.Extensions.Providers.FieldProvider
{
    public enum RenderType
    {
        Page,
        Export        
    }
}
