namespace BulkManager.Core.Extensions
{
    using System.Text;
    using System.Xml.Linq;
    using System.Linq;

    public static class StringExtensions
    {
        /// <summary>
        /// Appends the value, preceded by the prefix when the builder already holds text (or always, when asked).
        /// </summary>
        public static void AppendWithPrefix(this StringBuilder sb, string value, string prefix, bool prefixWhenEmpty)
        {
            if (sb.Length > 0 || prefixWhenEmpty)
            {
                sb.Append(prefix);
            }

            sb.Append(value);
        }

        public static void AddWithConditionalPrefix(this StringBuilder sb, bool addPrefix, string prefix, string value)
        {
            if (addPrefix)
            {
                sb.Append(prefix);
            }

            sb.Append(value);
        }

        /// <summary>
        /// True when the text holds at least one character that is not white space.
        /// </summary>
        public static bool MeetsMiniumLength(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        public static int ToUmbracoBooleanValue(this bool b)
        {
            return b ? 1 : 0;
        }

        public static XElement SelectSingleNode(this XDocument document, string name)
        {
            return document.Root != null && document.Root.Name.LocalName == name ? document.Root : document.Descendants(name).FirstOrDefault();
        }

        public static string GetAttributeValue(this XElement element, string attribute)
        {
            var xAttribute = element.Attribute(attribute);
            return xAttribute != null ? xAttribute.Value : null;
        }
    }
}
