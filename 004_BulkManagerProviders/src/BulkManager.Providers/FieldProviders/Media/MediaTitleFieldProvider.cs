/*
 * Builds the media name column as a link cell. Exports pass the value through. Other renders get a
 * serialized DisplayUrl titled "ID: n" that points at the media edit page for the record id.
 */
using System.Web;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.Helpers;

namespace BulkManager.Providers.FieldProviders.Media
{
	[FieldProvider(PropertyEditorAlias = "__BulkManager.MediaNodeName", Priority = FieldProviderPrio.High)]
	public class MediaTitleFieldProvider : IFieldProvider
	{
		public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
		{
			if (fieldProviderOptions.RenderType == RenderType.Export)
				return value;

			// For id 1234 the link ends in editMedia.aspx?id=1234 and the title reads "ID: 1234".
			// Type is left unset, so it serializes as null.
			var url = VirtualPathUtility.ToAbsolute("/umbraco/mediafolder/editMedia.aspx?id=" + id);
			var text = string.Format("ID: {0}", id);

			return JsonConvert.SerializeObject(new DisplayUrl
			{
				Id = id,
				Title = text,
				Url = url,
				Caption = value.AsString("src")
			});
		}
	}
}
