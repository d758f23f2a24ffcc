/*
 * Resolves a stored user id to a user name through the shared UserRepository instance. The same
 * lookup runs for export and display, because RenderType is never checked.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.Umbraco.Users;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.General
{
	[FieldProvider(PropertyEditorAlias = "__BulkManager.UserName", Priority = FieldProviderPrio.High)]
	public class UserNameFieldProvider : IFieldProvider
	{
		public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
		{
			return SingleTon<UserRepository>.Instance.GetUserName(value.ToInt());
		}
	}
}
