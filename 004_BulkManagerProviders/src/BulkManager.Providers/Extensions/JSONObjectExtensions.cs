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
            if (string.IsNullOrWhiteSpace(vm.Alias))
            {
                return null;
            }

            switch (vm.Alias)
            {
                case "byVariantCultureAlias":
                    return vm.Value.ToFilterItem<TextFilterModel>();
                case "UNREADABLE_ALIAS_02":
                case "UNREADABLE_ALIAS_10":
                    return vm.Value.ToFilterItem<PickerFilterModel>();
                case "UNREADABLE_ALIAS_03":
                    return vm.Value.ToFilterItem<PublishStateFilterModel>();
                case "UNREADABLE_ALIAS_04":
                case "UNREADABLE_ALIAS_13":
                case "UNREADABLE_ALIAS_14":
                    return vm.Value.ToFilterItem<ContentTypeFilterModel>();
                case "UNREADABLE_ALIAS_05":
                    return vm.Value.ToFilterItem<TemplateFilterModel>();
                case "UNREADABLE_ALIAS_06":
                    return vm.Value.ToFilterItem<CreatedByFilterModel>();
                case "UNREADABLE_ALIAS_07":
                case "UNREADABLE_ALIAS_11":
                case "UNREADABLE_ALIAS_12":
                    return vm.Value.ToFilterItem<BooleanFilterModel>();
                case "UNREADABLE_ALIAS_08":
                    return vm.Value.ToFilterItem<CreateDateFilterModel>();
                case "UNREADABLE_ALIAS_09":
                    return vm.Value.ToFilterItem<UpdateDateFilterModel>();
                case "UNREADABLE_ALIAS_15":
                case "UNREADABLE_ALIAS_16":
                    return vm.Value.ToFilterItem<NumericFilterModel>();
                default:
                    throw new ArgumentException(string.Format("UNREADABLE_MESSAGE {0}", vm.Alias));
            }
        }

        public static T ToFilterItem<T>(this string s) where T : IFilterItemModel
        {
            return JsonConvert.DeserializeObject<T>(s);
        }
    }
}
