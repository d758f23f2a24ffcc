using System;

namespace BulkManager.Extensions.Providers.Attributes
{
    /// <summary>
    /// Registers a bulk action: its id, the manager it belongs to, its menu entry and the route of its dialog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BulkActionProviderAttribute : Attribute
    {
        public string Id { get; set; }

        public string BulkManagerProviderId { get; set; }

        public string Icon { get; set; }

        public int SortOrder { get; set; }

        public string NameKey { get; set; }

        public string IntroKey { get; set; }

        public string ControllerRoute { get; set; }

        public bool UseMenuSeparator { get; set; }
    }
}
