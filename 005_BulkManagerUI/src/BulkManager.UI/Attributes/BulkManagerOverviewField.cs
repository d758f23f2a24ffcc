/*
 * Property-only attribute that stores an overview column's alias, header and template, and whether
 * the column can be sorted.
 */
using System;

namespace BulkManager.UI.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class BulkManagerOverviewField : Attribute
    {
        public string Alias { get; set; }

        public string Header { get; set; }

        public bool AllowSort { get; set; }

        public string Template { get; set; }
    }
}
