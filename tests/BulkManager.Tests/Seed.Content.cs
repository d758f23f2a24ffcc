/*
 * Extends Seed with a document tree: two users, text, flag and multi-line text data types, a Home
 * type and an Article type with one template, then the documents themselves. Every id the tests
 * need is returned in a ContentData. Article turns a day number into a creation date and passes on
 * the article type, the template and the headline and featured values. Values turns a flat
 * alias/value list into the dictionary that Document takes.
 */
using System;
using System.Collections.Generic;
using Umbraco.Core;

namespace BulkManager.Tests
{
    public partial class Seed
    {
        /// <summary>
        /// Ten documents of two types: Home (published) with News (and its articles: published, pending, unpublished) and
        /// About us (with two articles), a second site (unpublished) and an article in the recycle bin. Home has an intro (textarea, Ntext).
        /// </summary>
        public ContentData Content()
        {
            // Both users are created first, so their ids can be passed as the userId of each
            // document.
            var data = new ContentData { Eve = User("Eve Editor", "eve"), Will = User("Will Writer", "will") };
            var text = DataType("Umbraco.Textbox", "Nvarchar");
            var flag = DataType("Umbraco.TrueFalse", "Integer");
            // Home's intro uses an Ntext data type, while siteTitle and the article headline share
            // the Nvarchar textbox.
            data.HomeType = ContentType(Constants.ObjectTypes.DocumentType, "home", "Home Page", Tuple.Create("siteTitle", "Site title", text),
                Tuple.Create("intro", "Intro", DataType("Umbraco.TextboxMultiple", "Ntext")));
            data.ArticleType = ContentType(Constants.ObjectTypes.DocumentType, "article", "Article", Tuple.Create("headline", "Headline", text), Tuple.Create("featured", "Featured", flag));
            data.ArticleTemplate = Template("Article", "Article template", data.ArticleType);

            // Parent -1 places Home at the root.
            data.Home = Document(data.HomeType, -1, "Home", userId: data.Eve, values: Values("siteTitle", "Our site", "intro", "<p>Everything we cook</p>"));
            // News is itself an Article: published, by Eve, day 2, with featured 0.
            data.News = Article(data, data.Home, "News", DocumentState.Published, data.Eve, 2, "All the news", 0);
            Article(data, data.News, "Sunny weekend", DocumentState.Published, data.Will, 5, "Sun all weekend", 1);
            Article(data, data.News, "Rainy week", DocumentState.Pending, data.Will, 6, "Rain again", 0);
            Article(data, data.News, "Storm warning", DocumentState.Unpublished, data.Eve, 7, "Storm ahead", 0);
            // About us is a Home-type page under Home, with only siteTitle set.
            data.About = Document(data.HomeType, data.Home, "About us", userId: data.Eve, createDate: Day.AddDays(2), values: Values("siteTitle", "About"));
            Article(data, data.About, "Our team", DocumentState.Published, data.Will, 4, "Who we are", 0);
            Article(data, data.About, "Old team", DocumentState.Published, data.Will, 4, "Who we were", 0);
            Article(data, -20, "Deleted news", DocumentState.Published, data.Will, 9, "Gone", 0);
            Document(data.HomeType, -1, "Second site", DocumentState.Unpublished, data.Will, Day.AddDays(9));
            return data;
        }

        private int Article(ContentData data, int parentId, string name, DocumentState state, int userId, int day, string headline, int featured)
        {
            // Day 1 is Day itself. For example, day 5 gives Day plus four days.
            var created = Day.AddDays(day - 1);
            // The second date passed to Document is two days after creation for a pending article
            // and equal to it otherwise. For example, "Rainy week" (day 6) is created on Day+5 and
            // gets Day+7.
            return Document(data.ArticleType, parentId, name, state, userId, created, state == DocumentState.Pending ? created.AddDays(2) : created, data.ArticleTemplate,
                Values("headline", headline, "featured", featured));
        }

        private static IDictionary<string, object> Values(params object[] aliasesAndValues)
        {
            var values = new Dictionary<string, object>();
            // Reads the arguments in pairs. An odd count throws at i + 1, and a repeated alias
            // keeps its last value.
            for (var i = 0; i < aliasesAndValues.Length; i += 2)
            {
                values[(string)aliasesAndValues[i]] = aliasesAndValues[i + 1];
            }

            return values;
        }
    }

    /// <summary>
    /// Ids of the seeded users, types, template and the three top pages, filled in by Content.
    /// </summary>
    public class ContentData
    {
        public int Eve { get; set; }
        public int Will { get; set; }
        public int HomeType { get; set; }
        public int ArticleType { get; set; }
        public int ArticleTemplate { get; set; }
        public int Home { get; set; }
        public int News { get; set; }
        public int About { get; set; }
    }
}
