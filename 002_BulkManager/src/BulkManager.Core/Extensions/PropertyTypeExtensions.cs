namespace BulkManager.Core.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    using BulkManager.Core.BaseTypes;
    using BulkManager.Core.Repositories.FieldConverters;
    using BulkManager.Extensions.Providers.FieldConverter;

    using global::Umbraco.Core.Models;


    public static class PropertyTypeExtensions
    {
        /// <summary>
        /// The property types as PropertyInfo, each with the properties of the new document type that its value can go to:
        /// those with the same editor or an editor that a field converter converts to.
        /// </summary>
        public static IEnumerable<PropertyInfo> ToUmbracoPropertyInfo(this IEnumerable<PropertyType> propertyTypes, string newDocumentTypeAlias)
        {
            var newDocumentType = global::Umbraco.Core.ApplicationContext.Current.Services.ContentTypeService.GetContentType(newDocumentTypeAlias);
            var targets = newDocumentType != null ? newDocumentType.CompositionPropertyTypes.Select(ToPropertyInfo).ToList() : new List<PropertyInfo>();

            foreach (var propertyType in propertyTypes)
            {
                var propertyInfo = ToPropertyInfo(propertyType);
                var editors = SingleTon<FieldConverterFactory>.Instance.GetTargetPropertyAliassesFor(propertyType.PropertyEditorAlias);
                propertyInfo.AllowedTargetProperties.AddRange(targets.Where(t => editors.Contains(t.PropertyEditorAlias)));
                yield return propertyInfo;
            }
        }

        private static PropertyInfo ToPropertyInfo(PropertyType propertyType)
        {
            return new PropertyInfo
            {
                Alias = propertyType.Alias,
                Name = propertyType.Name,
                PropertyEditorAlias = propertyType.PropertyEditorAlias,
                SortOrder = propertyType.SortOrder
            };
        }
    }
}
