// Stand-in for Umbraco 7's ILocalizationService: dictionary items in cmsDictionary and cmsLanguageText,
// languages in umbracoLanguage.
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Models;
using Umbraco.Core.Persistence;

namespace Umbraco.Core.Services
{
    public interface ILocalizationService
    {
        IDictionaryItem GetDictionaryItemById(int id);
        IEnumerable<IDictionaryItem> GetDictionaryItemChildren(Guid parentId);
        void Delete(IDictionaryItem dictionaryItem, int userId);
        IEnumerable<ILanguage> GetAllLanguages();
        void Save(IDictionaryItem dictionaryItem);
    }

    public class LocalizationService : RepositoryService, ILocalizationService
    {
        public LocalizationService(UmbracoDatabase database) : base(database)
        {
        }

        private const string SelectItems = "SELECT pk AS Id, id AS [Key], [key] AS ItemKey, parent AS ParentId FROM cmsDictionary";

        public IDictionaryItem GetDictionaryItemById(int id)
        {
            return Database.Fetch<DictionaryItem>(SelectItems + " WHERE pk = @0", id).FirstOrDefault();
        }

        public IEnumerable<IDictionaryItem> GetDictionaryItemChildren(Guid parentId)
        {
            return Database.Fetch<DictionaryItem>(SelectItems + " WHERE parent = @0 ORDER BY [key]", NodeStore.Key(parentId));
        }

        /// <summary>Deletes the item and its translations (not its children).</summary>
        public void Delete(IDictionaryItem dictionaryItem, int userId)
        {
            // Umbraco's delete also removes the item's descendants; here they are left in place.
            Database.Execute("DELETE FROM cmsLanguageText WHERE UniqueId = @0", NodeStore.Key(dictionaryItem.Key));
            Database.Execute("DELETE FROM cmsDictionary WHERE pk = @0", dictionaryItem.Id);
        }

        /// <summary>Saves the key and the parent of an existing item.</summary>
        public void Save(IDictionaryItem dictionaryItem)
        {
            // Translations are neither written here nor read by GetDictionaryItemById, and an
            // unsaved item is not inserted; Umbraco's service does all three.
            Database.Execute("UPDATE cmsDictionary SET [key] = @0, parent = @1 WHERE pk = @2",
                dictionaryItem.ItemKey, dictionaryItem.ParentId.HasValue ? NodeStore.Key(dictionaryItem.ParentId.Value) : null, dictionaryItem.Id);
        }

        public IEnumerable<ILanguage> GetAllLanguages()
        {
            return Database.Fetch<Language>("SELECT id AS Id, languageISOCode AS IsoCode, languageCultureName AS CultureName FROM umbracoLanguage ORDER BY id");
        }
    }
}
