using System.Collections.Generic;
using System.Linq;
using BulkManager.Extensions.Helpers;
using BulkManager.UI.Definition.Form;
using BulkManager.UI.Model;

namespace BulkManager.UI.TypeExtensions
{
    public static class PageModelExtensions
    {
        /// <summary>
        /// Set's notification status
        /// </summary>
        /// <param name="model"></param>
        /// <param name="header"></param>
        /// <param name="description"></param>
        /// <param name="error"></param>
        public static void SetNotification(this PageModel model, string header, string description, bool error)
        {
            model.NotificationStatus.Header = header;
            model.NotificationStatus.Description = description;
            model.NotificationStatus.IsError = error;
        }

        /// <summary>
        /// Show's the saved notification.
        /// </summary>
        /// <param name="model">The model.</param>
        public static void ShowSavedNotification(this PageModel model)
        {
            // Uses the page name as the notification header.
            model.ShowSavedNotification(model.PageName);
        }

        /// <summary>
        /// Show's the saved notification.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="header">The header.</param>
        public static void ShowSavedNotification(this PageModel model, string header)
        {
            model.NotificationStatus.Header = header;
            model.NotificationStatus.Description = TranslationHelper.Localize("bulkManagerSave/notificationSaved");
            model.NotificationStatus.IsError = false;
        }

        /// <summary>
        /// Logs an exception to the validation message model
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ex"></param>
        public static void AddExceptionMessage(this PageModel model, System.Exception ex)
        {
            // Only one level of inner exception is unwrapped. Deeper causes still show the inner
            // exception's own message.
            var message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            model.ValidationMessages.Add($"Error rendering model:  {message}");
        }

        /// <summary>
        /// Get a specific tab'
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tabAlias">The Tab Alias</param>
        /// <param name="tabNameKey">The tab the form.</param>
        /// <returns></returns>
        internal static FormTab EnsureTab(this PageModel model, string tabAlias, string tabNameKey)
        {
            // A blank alias always maps to the default tab, and any tabNameKey passed in is
            // overridden.
            if (string.IsNullOrWhiteSpace(tabAlias))
            {
                tabAlias = "defaultTab";
                tabNameKey = "BulkManagerGeneral/defaultTab";
            }

            // Alias matching is case-sensitive, so differently cased aliases create separate tabs.
            var tab = model.Tabs.FirstOrDefault(t => t.Alias.Equals(tabAlias));
            if (tab != null)
                return tab;

            tab = new FormTab()
            {
                Alias = tabAlias,
                Label = tabNameKey,
                Id = model.Tabs.Count,
            };

            model.Tabs.Add(tab);

            return tab;
        }

        /// <summary>
        /// Gets all properties
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static IEnumerable<FormProperty> GetAllProperties(this PageModel model)
        {
            // Properties are yielded lazily in tab order.
            return model.Tabs.SelectMany((p) => p.Properties);
        }

        /// <summary>
        /// Converts all labels in model 
        /// </summary>
        internal static void LocalizeLabels(this PageModel model)
        {
            foreach (var tab in model.Tabs)
            {
                // Labels hold translation keys until this runs. Running it again would pass
                // already translated text to Localize as a key.
                tab.Label = TranslationHelper.Localize(tab.Label);

                foreach (var tabProp in tab.Properties)
                {
                    tabProp.Label = TranslationHelper.Localize(tabProp.Label);
                    // Blank descriptions are left untouched, while labels are always localized.
                    if (!string.IsNullOrWhiteSpace(tabProp.Description))
                        tabProp.Description = TranslationHelper.Localize(tabProp.Description);
                }
            }
        }
    }
}
