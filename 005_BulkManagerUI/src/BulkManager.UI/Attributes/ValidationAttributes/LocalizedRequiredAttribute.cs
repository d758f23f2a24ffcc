/*
 * Required-field validation that builds one localized error message in the constructor and reuses
 * that same text for client-side validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using BulkManager.Extensions.Helpers;

namespace BulkManager.UI.Attributes.ValidationAttributes
{
    
    /// <summary>
    /// Validation attribute used for the client to display errors
    /// </summary>
    public class LocalizedRequiredAttribute : RequiredAttribute, IClientValidatable
    {
        public LocalizedRequiredAttribute(string label)
        {
            string sLabel = TranslationHelper.Localize(label);
            string requiredSuffix = TranslationHelper.Localize("BulkManagerGeneral/requiredSuffix");
            // The label is localized first, so the argument is a translation key; for example,
            // "Name" plus the suffix "is required" gives "Name is required".
            ErrorMessage = string.Format("{0} {1}", sLabel, requiredSuffix);
        }

        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            // ValidationType "required" selects the standard client-side required rule, and it
            // carries the message set in the constructor.
            yield return new ModelClientValidationRule { ErrorMessage = ErrorMessage, ValidationType = "required" };
        }
    }
}
