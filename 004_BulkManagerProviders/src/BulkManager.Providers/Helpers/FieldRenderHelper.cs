/*
 * Builds HTML snippets for grid cells. One is a content link showing the node name with its
 * NiceUrl as tooltip. The other is a media link showing either a 40x40 image thumbnail or the file
 * name. Both media overloads, int id or Guid, resolve the file name through MediaHelper and pass
 * it to DoRenderMediaHtml.
 */
using System.Text;
using System.Web;
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Helpers;
using BulkManager.Core.Repositories.Nodes;
using umbraco;

using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.Helpers
{
	public static class FieldRenderHelper
	{
		public static string RenderContentLinkHtml(int idValue)
		{
			
			// Zero or negative ids return an empty string without touching the repository.
			if (idValue > 0)
			{
				var nodeName = SingleTon<NodeRepository>.Instance.GetNodeName(idValue);

				var url = VirtualPathUtility.ToAbsolute("/umbraco/content/content/edit/" + idValue);
				var icon = string.Format("<i class=\"icon {0}\"></i>", url);
				// The link opens in a new tab, and the HTML-encoded NiceUrl of the node becomes
				// its tooltip.
				var link = string.Format(@"<a href=""/umbraco#/content/content/edit/{0}"" class=""btn-link"" data-toggle=""tooltip"" target=""_blank"" title=""{1}"">", idValue, HttpUtility.HtmlEncode(umbraco.library.NiceUrl(idValue)));
				// For id 1050 named "Home" the result is the anchor tag followed by Home and </a>.
				return string.Format(@"{0}{2}</a>", link, icon, HttpUtility.HtmlEncode(nodeName));
			}

			return string.Empty;
		}

		public static string RenderMediaHtml(int idValue)
		{
			var fileName = MediaHelper.GetUmbracoMediaFileName(idValue);

			return DoRenderMediaHtml(fileName, idValue);
		}

		public static string RenderMediaHtml( System.Guid idValue)
		{
			var fileName = MediaHelper.GetUmbracoMediaFileName(idValue);

			return DoRenderMediaHtml(fileName, idValue);
		}

		public static string DoRenderMediaHtml(string fileName, object idValue)
		{	
			var html = new StringBuilder();

			// A blank file name leaves the builder empty, so an empty string is returned.
			if (! string.IsNullOrWhiteSpace(fileName))
			{
				var encodedFileName = HttpUtility.HtmlEncode(fileName);
				// HtmlEncode takes the id as an object, so int and Guid ids are encoded the same
				// way.
				var link = string.Format(@"<a href=""/umbraco#/media/media/edit/{0}"" class=""btn-link"" data-toggle=""tooltip"" target=""_blank"" title=""{1}"">", HttpUtility.HtmlEncode(idValue), encodedFileName);
				

				if (!string.IsNullOrWhiteSpace(fileName) && fileName.IsImage())
				{
					// Images get a thumbnail whose src is the encoded file name followed by
					// ?width=40&height=40.
					html.AppendFormat(@"{1}<img src=""{0}?width=40&height=40"" title=""{0}"" /></a>", encodedFileName, link);
				}
				else if (!string.IsNullOrWhiteSpace(fileName))
				{
					html.AppendFormat(@"{1}{0}</a>", encodedFileName, link);
				}
			}

			return html.ToString();
		}
	}
}
