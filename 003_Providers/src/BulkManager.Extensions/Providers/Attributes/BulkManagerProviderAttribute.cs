using System;

namespace BulkManager.Extensions.Providers.Attributes
{
    /// <summary>
    /// Registers a manager (documents, media, members, dictionary): its id, icon and place in the tree.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BulkManagerProviderAttribute : Attribute
    {
        public string Id { get; set; }

        public string Icon { get; set; }

        public int SortOrder { get; set; }
    }
}
