/*
 * Provides Json.NET helpers that serialize any object to a JSON string and turn a filter view
 * model into a typed filter model. ConvertFilterItemValue picks a model class from the item's
 * Alias, then passes the item's Value string to ToFilterItem, which deserializes it into that
 * class.
 */
using System;
using BulkManager.Extensions.Model.Filter;
using BulkManager.Extensions.Providers.Filter;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.Content;
using BulkManager.Providers.BulkmanagerFilterProviders.Models.FilterJsonModels.General;
using Newtonsoft.Json;

namespace BulkManager.Providers.Extensions
{
    public static class JSONObjectExtensions
    {
        public static string ToJSON(this object o)
        {
            return JsonConvert.SerializeObject(o);
        }

        public static IFilterItemModel ConvertFilterItemValue(this BulkmanagerFilterItemVm vm)
        {
            // A missing or blank alias yields null instead of an exception, so callers must handle
            // a null result.
            if (string.IsNullOrWhiteSpace(vm.Alias))
            {
                return null;
            }

            // Several aliases map to the same model class. For example, "DocumentType",
            // "mediaType", "memberTypeAlias" and "memberGroup" all deserialize into
            // ContentTypeFilterModel.
            switch (vm.Alias)
            {
                case "stringPredicate":
                    return vm.Value.ToFilterItem<TextFilterModel>();
                case "BulkManagerContentPicker":
                case "pickerPredValues":
                    return vm.Value.ToFilterItem<PickerFilterModel>();
                case "publish":
                    return vm.Value.ToFilterItem<PublishStateFilterModel>();
                case "DocumentType":
                case "mediaType":
                case "memberTypeAlias":
                case "memberGroup":
                    return vm.Value.ToFilterItem<ContentTypeFilterModel>();
                case "aliasTemplate":
                    return vm.Value.ToFilterItem<TemplateFilterModel>();
                case "creatorName":
                    return vm.Value.ToFilterItem<CreatedByFilterModel>();
                case "OnlyRecycleBin":
                case "isApproved":
                case "isLockedOut":
                    return vm.Value.ToFilterItem<BooleanFilterModel>();
                case "createDate":
                    return vm.Value.ToFilterItem<CreateDateFilterModel>();
                case "updateDate":
                    return vm.Value.ToFilterItem<UpdateDateFilterModel>();
                case "id":
                case "level":
                    return vm.Value.ToFilterItem<NumericFilterModel>();
                default:
                    // Any alias not listed above fails here with an ArgumentException that names
                    // the alias.
                    throw new ArgumentException(string.Format("No filter model for the filter alias {0}", vm.Alias));
            }
        }

        /// <summary>
        /// The string must be JSON whose shape fits T, because Json.NET fills T's members from it.
        /// </summary>
        public static T ToFilterItem<T>(this string s) where T : IFilterItemModel
        {
            return JsonConvert.DeserializeObject<T>(s);
        }
    }
}
