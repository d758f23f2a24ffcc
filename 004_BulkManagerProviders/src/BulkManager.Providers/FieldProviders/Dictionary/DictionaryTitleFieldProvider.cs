/*
 * Turns a dictionary key into a JSON link object for display. The caption is the key, the title is
 * "ID: " followed by the id, and the link goes to the dictionary item's back-office edit page,
 * resolved against the application root. Export returns the raw value.
 */
using System.Web;
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;

namespace BulkManager.Providers.FieldProviders.Dictionary
{
    [FieldProvider(PropertyEditorAlias = "__BulkManager.DictionaryKey", Priority = FieldProviderPrio.Low)]
    public class DictionaryTitleFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            if (fieldProviderOptions.RenderType == RenderType.Export)
            {
                return value;
            }
            string url = VirtualPathUtility.ToAbsolute(string.Format("/umbraco#/settings/dictionary/edit/{0}", id));
            string title = string.Format("ID: {0}", id);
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
