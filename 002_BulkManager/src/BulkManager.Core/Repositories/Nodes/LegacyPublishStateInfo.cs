/*
 * Accumulates publish state over one or more calls of ValidateNodeInfo; Published becomes true
 * once any call passes a published row and is never cleared here.
 */
using System;

namespace BulkManager.Core.Repositories.Nodes
{
    public class LegacyPublishStateInfo
    {
        public LegacyPublishStateInfo() { }

        private bool _published;
        private bool _hasPendingChanges;

        public void ValidateNodeInfo(bool published, bool newest, DateTime updateDate, DateTime versionDate)
        {
            if (published) Published = true;
            // Evaluated only for the newest row once some row was published: pending changes means
            // updateDate is over 500 ms after versionDate. For example, 800 ms gives true and 300
            // ms gives false.
            if (newest && Published) HasPendingChanges = new TimeSpan(updateDate.Ticks - versionDate.Ticks).TotalMilliseconds > 500; 
        }

        public bool Published
        {
            get { return _published; }
            set { _published = value; }
        }

        public bool HasPendingChanges
        {
            get { return _hasPendingChanges; }
            set { _hasPendingChanges = value; }
        }
    }
}
