/*
 * Shortens multi-line and rich-text values for on-screen display. Outside export, non-blank text
 * has carriage returns removed, newlines turned into spaces and HTML stripped, and is then cut at
 * a word boundary within 200 characters with "[..]" appended. Export values and blank values are
 * returned unchanged.
 */
using BulkManager.Extensions.Extensions;
using BulkManager.Extensions.Providers.FieldProvider;

namespace BulkManager.Providers.FieldProviders.Content
{
    [FieldProvider(PropertyEditorAlias = "5e9b75ae-face-41c8-b47e-5f4b0fd82f83", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "Umbraco.TextboxMultiple", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "60b7dabf-99cd-41eb-b8e9-4d2e669bbde9", Priority = FieldProviderPrio.Low)]
    [FieldProvider(PropertyEditorAlias = "Umbraco.TinyMCEv3", Priority = FieldProviderPrio.Low)]
    public class BodyTextFieldProvider : IFieldProvider
    {
        public object Parse(object value, int id, FieldProviderOptions fieldProviderOptions)
        {
            string text = value.AsString();
            if (!string.IsNullOrWhiteSpace(text) && fieldProviderOptions.RenderType != RenderType.Export)
            {
                return WordBreakAfterChars(umbraco.library.StripHtml(RemoveCRLF(text)), 200, "[..]");
            }
            return value;
        }

        /// <summary>
        /// Example with maxCharacters 10: "hello wonderful world" is cut to "hello wond", the last
        /// space is at index 5, and the result is "hello [..]". A string of exactly maxCharacters
        /// is returned without the marker.
        /// </summary>
        public static string WordBreakAfterChars(string s, int maxCharacters, string appendWhenStripped)
        {
            if (s.Length > maxCharacters)
            {
                s = s.Substring(0, maxCharacters);
                int lastSpace = s.LastIndexOf(' ');
                // A space at index 0, or no space at all, keeps the hard cut, so the text is never
                // shortened to nothing.
                if (lastSpace > 0)
                {
                    s = s.Substring(0, lastSpace);
                }
                return string.Format("{0} {1}", s, appendWhenStripped);
            }
            return s;
        }

        public string RemoveCRLF(string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                s = s.Replace("\r", string.Empty);
                s = s.Replace('\n', ' ');
            }
            return s;
        }
    }
}
