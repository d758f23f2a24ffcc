/*
 * Treats a string as XML when, once trimmed, it starts with '<' and ends with '>'.
 */
namespace BulkManager.Core.Helpers
{
    public static class XmlHelper
    {
        public static bool IsXmlString(string s)
        {
            return !string.IsNullOrWhiteSpace(s) && s.Trim().StartsWith("<") && s.Trim().EndsWith(">");
        }
    }
}
