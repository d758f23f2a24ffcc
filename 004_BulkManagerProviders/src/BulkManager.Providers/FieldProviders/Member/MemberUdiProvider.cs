/*
 * Turns a stored member key into a member Udi. Exports get its string form, and display gets a
 * JSON object with that Udi as both name and udi, plus the icon-user class.
 */
using System;
using BulkManager.Core.BaseTypes;
using BulkManager.Providers.FieldProviders.Models;
using Newtonsoft.Json;
using Umbraco.Core;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.Member
{
	[FieldProvider(PropertyEditorAlias = "__BulkManager.MemberUdi", Priority = FieldProviderPrio.High)]
	public class MemberUdiProvider : IFieldProvider
	{
		public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
		{
			// Guid.Parse throws on any value that isn't a GUID string, and it does so before the
			// render type is checked.
			var memberUdi = Udi.Create(Constants.UdiEntityType.Member, Guid.Parse(value.AsString()));

			if (fieldProviderOptions.RenderType != RenderType.Export)
			{
				return string.Format("{{\"name\":\"{0}\",\"udi\":\"{1}\",\"icon\":\"icon-user\"}}", memberUdi, memberUdi);
			}
            return memberUdi.AsString();
		}
	}
}
