using System.Collections.Generic;

namespace BulkManager.Extensions.Providers.BulkAction
{
    /// <summary>
    /// A bulk action in the queue: the action, the selected items, who started it and how far it is.
    /// </summary>
    public class BulkActionItem
    {
        public BulkActionItem(string id, BulkActionProvider provider, List<string> selected, int userId)
        {
            Id = id;
            Provider = provider;
            Selected = selected;
            UserId = userId;
        }

        public string Id { get; private set; }

        public BulkActionProvider Provider { get; private set; }

        public List<string> Selected { get; private set; }

        public int UserId { get; private set; }

        public string StatusMessage { get; set; }

        public bool Finished { get; set; }
    }
}
