using System;
using System.Collections.Generic;
using Umbraco.Core;

namespace BulkManager.Tests
{
    /// <summary>
    /// Documents for the bulk actions on documents: two document types (made once per database) and older versions.
    /// </summary>
    public partial class Seed
    {
        /// <summary>
        /// The id of "page" (title: textbox, date: Umbraco.Date; template pageMain) or "article" (heading: textbox,
        /// stamp: Umbraco.DateTime, body: textarea; templates articleAlt and articleMain).
        /// </summary>
        public int ActionType(string alias)
        {
            // Only "page" is checked, so the two types and three templates are created once per
            // database. Later calls only look up the id.
            if (Database.ExecuteScalar<int>("SELECT COUNT(*) FROM cmsContentType WHERE alias = 'page'") == 0)
            {
                var textbox = DataType("Umbraco.Textbox", "Nvarchar");
                var page = ContentType(Constants.ObjectTypes.DocumentType, "page", "Page",
                    Tuple.Create("title", "Title", textbox), Tuple.Create("date", "Date", DataType("Umbraco.Date", "Date")));
                var article = ContentType(Constants.ObjectTypes.DocumentType, "article", "Article",
                    Tuple.Create("heading", "Heading", textbox), Tuple.Create("stamp", "Stamp", DataType("Umbraco.DateTime", "Date")),
                    Tuple.Create("body", "Body", DataType("Umbraco.TextboxMultiple", "Ntext")));
                Template("pageMain", "Page main", page);
                Template("articleMain", "Article main", article);
                Template("articleAlt", "Article alt", article);
            }

            return Database.ExecuteScalar<int>("SELECT nodeId FROM cmsContentType WHERE alias = @0", alias);
        }

        /// <summary>A version older than the document's newest one, published or not, with its values.</summary>
        public void OldVersion(int id, int documentTypeId, DateTime date, bool published = false, IDictionary<string, object> values = null)
        {
            // The version reuses the node's current name. newest is false, so it never replaces
            // the current draft. It has user 0 and no template.
            DocumentVersion(id, documentTypeId, Database.ExecuteScalar<string>("SELECT text FROM umbracoNode WHERE id = @0", id), published, false, 0, date, null, values);
        }
    }
}
