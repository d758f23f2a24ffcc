/*
 * Ignores the stored value and returns the publish-state description for the node id from the
 * shared NodeRepository instance, in display and export alike.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.Nodes;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.Content
{
    [FieldProvider(PropertyEditorAlias = "__BulkManager.PublishState", Priority = FieldProviderPrio.Low)]
    public class PublishStateFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            return SingleTon<NodeRepository>.Instance.GetPublishStateDescription(id);
        }
    }
}
