/*
 * Ignores the cell value and returns the member count that the shared NodeRepository reports for
 * the member group with the record id. Export and display get the same result.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Repositories.Nodes;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.Member
{
	[FieldProvider(PropertyEditorAlias = "__BulkManager.MemberGroupMemberCount", Priority = FieldProviderPrio.High)]
	public class MembergroupCountFieldProvider : IFieldProvider
	{
		public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
		{
			return SingleTon<NodeRepository>.Instance.MemberGroupCount(id);
		}
	}
}
