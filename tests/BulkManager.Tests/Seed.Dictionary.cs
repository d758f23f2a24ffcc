using System;

namespace BulkManager.Tests
{
    public partial class Seed
    {
        /// <summary>A language in umbracoLanguage; returns its id (en-US, id 1, comes with the schema).</summary>
        public int Language(string isoCode, string cultureName)
        {
            Database.Execute("INSERT INTO umbracoLanguage (languageISOCode, languageCultureName) VALUES (@0, @1)", isoCode, cultureName);
            // The id is read back by ISO code because the database assigns it.
            return Database.ExecuteScalar<int>("SELECT id FROM umbracoLanguage WHERE languageISOCode = @0", isoCode);
        }

        /// <summary>
        /// A dictionary item in cmsDictionary under the item with pk parentId (0: top level, parent NULL), with a
        /// translation per (language id, text) in cmsLanguageText; returns its pk.
        /// </summary>
        public int DictionaryItem(string key, int parentId = 0, params Tuple<int, string>[] translations)
        {
            // This upper-case GUID links the item to its translations in cmsLanguageText.
            var uniqueId = Guid.NewGuid().ToString().ToUpperInvariant();
            // The parent column holds the parent's GUID id, not its pk. It is null at the top
            // level.
            var parent = parentId == 0 ? null : Database.ExecuteScalar<string>("SELECT id FROM cmsDictionary WHERE pk = @0", parentId);
            Database.Execute("INSERT INTO cmsDictionary (id, parent, [key]) VALUES (@0, @1, @2)", uniqueId, parent, key);
            foreach (var translation in translations)
            {
                Database.Execute("INSERT INTO cmsLanguageText (languageId, UniqueId, value) VALUES (@0, @1, @2)", translation.Item1, uniqueId, translation.Item2);
            }

            // The pk is the database-assigned key, found by the GUID.
            return Database.ExecuteScalar<int>("SELECT pk FROM cmsDictionary WHERE id = @0", uniqueId);
        }
    }
}
