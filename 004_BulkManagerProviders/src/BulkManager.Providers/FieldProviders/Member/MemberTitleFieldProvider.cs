/*
 * Works like the media title cell but for members. Exports return the value untouched, and display
 * returns a serialized DisplayUrl linking to the backoffice member edit route for the record id.
 */
using System.Web;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;
using BulkManager.Providers.Helpers;

namespace BulkManager.Providers.FieldProviders.Member
{
	[FieldProvider(PropertyEditorAlias = "__BulkManager.MemberName", Priority = FieldProviderPrio.High)]
	public class MemberTitleFieldProvider : IFieldProvider
	{
		public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
		{
			if (fieldProviderOptions.RenderType == RenderType.Export)
				return value;
			var url = VirtualPathUtility.ToAbsolute("/umbraco/#/member/member/edit/" + id);
			// For id 42 the title is "ID: 42", the url ends in /member/member/edit/42 and Type
			// stays null.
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
