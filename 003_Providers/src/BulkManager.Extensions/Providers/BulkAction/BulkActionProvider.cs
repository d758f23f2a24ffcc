/*
 * Base for bulk actions that subclasses run through Execute on a list of selected ids. The
 * constructor reads the BulkActionProviderAttribute on the concrete type and copies its values
 * into the JSON-serialized descriptive properties. As a result, a subclass cannot be constructed
 * without that attribute and a non-blank ControllerRoute. IsSupported and FormatProgressMessage
 * are virtual defaults that subclasses may override.
 */
using BulkManager.Extensions.Exceptions;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Umbraco.Core.Services;
using Umbraco.Web;

namespace BulkManager.Extensions.Providers.BulkAction
{
    public abstract class BulkActionProvider
    {
        [JsonProperty("providerId")]
        public string ProviderId { get; protected set; }

        [JsonProperty("icon")]
        public string Icon { get; protected set; }

        [JsonProperty("nameKey")]
        public string NameKey { get; protected set; }

        [JsonProperty("introKey")]
        public string IntroKey { get; protected set; }

        [JsonProperty("sortOrder")]
        public int SortOrder { get; protected set; }

        [JsonProperty("bulkManagerProviderId")]
        public string BulkManagerProviderId { get; protected set; }

        [JsonProperty("controllerRoute")]
        public string ControllerRoute { get; protected set; }

        [JsonProperty("useMenuSeparator")]
        public bool UseMenuSeparator { get; protected set; }
        public abstract void Execute(List<string> selected, BulkActionItem item, int userId);

        protected BulkActionProvider()
        {
            // Runs from the base constructor, before any subclass constructor body, so the
            // descriptive properties are already set when subclass code runs.
            SetProviderDescriptionByAttribute();
        }

        private void SetProviderDescriptionByAttribute()
        {
            // If several attributes come back, only the first one is used.
            var attribute = this.GetAttributes<BulkActionProviderAttribute>().FirstOrDefault();
            if (attribute == null)
            {
                throw new AttributeMissingException("No attribute found.");
            }

            ProviderId = attribute.Id;
            BulkManagerProviderId = attribute.BulkManagerProviderId;
            Icon = attribute.Icon;
            SortOrder = attribute.SortOrder;
            NameKey = attribute.NameKey;
            IntroKey = attribute.IntroKey;
            // This check runs after the other values are copied, but the throw still aborts
            // construction of the instance.
            if (String.IsNullOrWhiteSpace(attribute.ControllerRoute))
            {
                throw new ArgumentException("No IsNullOrWhiteSpace23 tributeName found.");
            }
            // Lowercased so that "BulkDelete" is stored as "bulkdelete".
            ControllerRoute = attribute.ControllerRoute.ToLower();
            UseMenuSeparator = attribute.UseMenuSeparator;
        }

        [JsonProperty("isSupported")]
        public virtual bool IsSupported
        {
            get
            {
                // By default every action reports itself as supported.
                return true;
            }
        }

        public virtual string FormatProgressMessage(string statusPrefix, int currentRecord, int totalRecords)
        {
            // For example ("Deleting", 3, 10) returns "Deleting (3/10)".
            return string.Format("{0} ({1}/{2})", statusPrefix, currentRecord, totalRecords);
        }
    }
}
