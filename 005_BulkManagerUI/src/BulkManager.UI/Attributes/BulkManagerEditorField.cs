/*
 * Property-only attribute that stores how a property appears as an editor field: alias,
 * localization keys for name and description, view, tab placement, property editor alias, and
 * whether it is required or its label hidden.
 */
using System;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using BulkManager.Core.BaseTypes;
using BulkManager.UI.Definition;
using BulkManager.UI.Model;
using BulkManager.UI.Services.UI;
using BulkManager.UI.TypeExtensions;

namespace BulkManager.UI.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class BulkManagerEditorField : Attribute
    {
        public string Alias { get; set; }

        public string NameKey { get; set; }

        public string DescriptionKey { get; set; }

        public string View { get; set; }

        public bool Required { get; set; }

        public string TabAlias { get; set; }

        public string TabKey { get; set; }

        public string PropertyEditorAlias { get; set; }

        public bool HideLabel { get; set; }

        /// <summary>
        /// Holds a Type rather than an instance because attribute arguments must be compile-time
        /// constants such as typeof expressions.
        /// </summary>
        public Type FieldConfiguration { get; set; }

		public Type FieldValueConverter { get; set; }
    }
}
