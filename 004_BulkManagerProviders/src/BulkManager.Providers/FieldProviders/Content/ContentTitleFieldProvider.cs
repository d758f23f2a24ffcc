/*
 * Turns a node name into a JSON link object for display. The caption is the name, the title joins
 * the node id with the URL from umbraco.library.NiceUrl, and the link goes to the node's
 * back-office edit page, resolved against the application root. Export returns the raw value.
 */
using System.Web;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;

namespace BulkManager.Providers.FieldProviders.Content
{
    [FieldProvider(PropertyEditorAlias = "__BulkManager.NodeName", Priority = FieldProviderPrio.Low)]
    public class ContentTitleFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            if (fieldProviderOptions.RenderType == RenderType.Export)
            {
                return value;
            }
            string url = VirtualPathUtility.ToAbsolute(string.Format("/umbraco#/content/content/edit/{0}", id));
            string title = string.Format("{0}: {1}", id, umbraco.library.NiceUrl(id));
            return JsonConvert.SerializeObject(new DisplayUrl
            {
                Id = id,
                Title = title,
                Url = url,
                Caption = value.AsString(string.Empty)
            });
        }
    }
}
