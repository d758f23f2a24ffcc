/*
 * Tracks bulk actions by id in an in-memory dictionary held by the singleton. Start registers the
 * item and runs its provider synchronously on the calling thread, then marks the item finished
 * when Execute returns. GetProgress and Error read or update items by id. Dictionary access is
 * under one lock, while the items themselves are changed outside it.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Models;
using BulkManager.Extensions.Helpers;
using BulkManager.Extensions.Providers.BulkAction;
using System.Collections.Generic;

namespace BulkManager.Core.Repositories.BulkActionQueue
{
    public class BulkActionQueueRepository : SingleTon<BulkActionQueueRepository>, IBulkActionQueue
    {
        private readonly Dictionary<string, BulkActionItem> _queue = new Dictionary<string, BulkActionItem>();
        private readonly object syncObject = new object();
        public BulkActionQueueRepository()
        { }

        public BulkActionItem Start(string id, BulkActionProvider bulkAction, List<string> selected, int userId) 
        {
            var item = new BulkActionItem(id, bulkAction, selected, userId);
            item.StatusMessage = TranslationHelper.Localize("bulkManager.startedStatus");

            lock (syncObject)
            {
                // With a duplicate id the existing item stays queued, and StartAction then runs
                // that existing item rather than the new one returned.
                if (!this.Queue.ContainsKey(id))
                {
                    this.Queue.Add(id, item);
                }
            }

            // Blocks until the provider finishes; an exception from Execute propagates to the
            // caller and leaves Finished false.
            StartAction(id);
            return item;
        }

        public void RemoveItemFromQueue(string id)
        {
            lock (syncObject)
            {
                try
                {
                    if (this.Queue.ContainsKey(id))
                    {
                        this.Queue.Remove(id);
                    }
                    return;
                }
                catch { return; }
            }
        }

        private void StartAction(string id)
        {
            BulkActionItem item;
            lock (syncObject)
            {
                item = this.Queue[id];
            }
            // Execute runs outside the lock, so GetProgress and Error can reach the item while the
            // action runs.
            item.Provider.Execute(item.Selected, item, item.UserId);
            item.Finished = true;
            item.StatusMessage = TranslationHelper.Localize("bulkManager.finished");
        }

        public BulkActionStatus GetProgress(string id)
        {
            BulkActionItem item;
            if (!TryGetQueued(id, out item))
            {
                // no longer in the queue (canceled, or started before a restart): nothing runs under this id
                item = new BulkActionItem(id, null, null, 0) { Finished = true, StatusMessage = TranslationHelper.Localize("bulkManager.finished") };
            }

            // Either the queued item or a finished placeholder for an unknown id is copied into a
            // status snapshot.
            return new BulkActionStatus(item);
        }

        public void Error(string id, string message)
        {
            BulkActionItem action;
            // Ids that aren't queued are ignored.
            if (TryGetQueued(id, out action))
            {
                action.StatusMessage = message;
                action.Finished = true;
            }
        }

        private bool TryGetQueued(string id, out BulkActionItem item)
        {
            lock (syncObject)
            {
                return this.Queue.TryGetValue(id, out item);
            }
        }

        Dictionary<string, BulkActionItem> Queue { get { return this._queue; } }
    }
}
