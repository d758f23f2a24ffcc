/*
 * Saved view state: name, provider, owner, filter and columns, keyed by a Guid.
 */
using BulkManager.Extensions.Providers.BulkManager;
using BulkManager.Extensions.Providers.Filter;
using System;
using System.Collections.Generic;

namespace BulkManager.Core.Models
{
    [Serializable]
    public class StateModel
    {
        private Guid _id;
        public StateModel()
        { }

        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Assigning Guid.Empty stores a new Guid instead, but a new instance keeps
                // Guid.Empty until Id is set.
                _id = value == Guid.Empty ? Guid.NewGuid() : value;
            }
        }     

        public string Name { get; set; }
        public string ProviderId { get; set; }
        public bool BindDataOnLoad { get; set; }
        public int UserId { get; set; }
        public bool ThisUser { get; set; }
        public BulkManagerFilter Filter { get; set; }
        public List<ColumnInfo> Columns { get; set; }
    }
}
