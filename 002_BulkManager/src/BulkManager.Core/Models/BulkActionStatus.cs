/*
 * Snapshot of a bulk action's id, status message and finished flag, copied from the item at
 * construction, so later changes to the item aren't reflected.
 */
using BulkManager.Extensions.Providers.BulkAction;

namespace BulkManager.Core.Models
{
    public class BulkActionStatus
    {
        public BulkActionStatus(BulkActionItem item)
        {
            this.Id = item.Id;
            this.StatusMessage = item.StatusMessage;
            this.Finished = item.Finished;
        }

        public string Id { get; private set; }

        public string StatusMessage { get; set; }
        public bool Finished { get; set; }
    }
}
