// Stand-in for Umbraco 7's ILocalizationService: dictionary items in cmsDictionary and cmsLanguageText,
// languages in umbracoLanguage.
using System;
using System.Collections.Generic;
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

        public IDictionaryItem GetDictionaryItemById(int id) { throw new NotImplementedException(); }
        public IEnumerable<IDictionaryItem> GetDictionaryItemChildren(Guid parentId) { throw new NotImplementedException(); }
        public void Delete(IDictionaryItem dictionaryItem, int userId) { throw new NotImplementedException(); }
        public void Save(IDictionaryItem dictionaryItem) { throw new NotImplementedException(); }

        public IEnumerable<ILanguage> GetAllLanguages()
        {
            return Database.Fetch<Language>("SELECT id AS Id, languageISOCode AS IsoCode, languageCultureName AS CultureName FROM umbracoLanguage ORDER BY id");
        }
    }
}
