/*
 * Regex validation attribute whose error message is a localized label followed by a localized
 * "invalid" suffix. The same message and pattern are also sent to the client as an unobtrusive
 * regex rule, so browser and server report the same text.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using BulkManager.Extensions.Helpers;

namespace BulkManager.UI.Attributes.ValidationAttributes
{
    public class LocalizeRegularExpressionAttribute : RegularExpressionAttribute, IClientValidatable
    {

        public LocalizeRegularExpressionAttribute(string pattern, string label) : base(pattern)
        {
            string sLabel = TranslationHelper.Localize(label);
            string invalidSuffix = TranslationHelper.Localize("BulkManagerGeneral/invalidSuffix");
            // The message is fixed when the attribute is built. For example, a label that
            // localizes to "Email" gives "Email", a space, and then the suffix text.
            ErrorMessage = string.Format("{0} {1}", sLabel, invalidSuffix);
        }

        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            yield return new ModelClientValidationRegexRule(ErrorMessage, Pattern);
        }

        
    }
}
