// Stand-in for Umbraco 7's ILocalizedTextService: reads the plug-ins' language files the way Umbraco does
// (~/App_Plugins/{plugin}/Lang/en-US.xml: <language><area alias=".."><key alias="..">text</key></area></language>).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Umbraco.Core.IO;

namespace Umbraco.Core.Services
{
    public interface ILocalizedTextService
    {
        string Localize(string key);
    }

    public class LocalizedTextService : ILocalizedTextService
    {
        private List<XElement> areas;

        /// <summary>"area/key" looks in that area; a key without area is looked up in every area; names are case-sensitive. Unknown: "[key]".</summary>
        public string Localize(string key)
        {
            if (string.IsNullOrEmpty(key)) return string.Empty;
            var parts = key.Split(new[] { '/' }, 2);
            var area = parts.Length == 2 ? parts[0] : null;
            var alias = parts.Length == 2 ? parts[1] : parts[0];
            var text = Areas()
                .Where(a => area == null || string.Equals((string)a.Attribute("alias"), area, StringComparison.Ordinal))
                .Elements("key")
                .FirstOrDefault(k => string.Equals((string)k.Attribute("alias"), alias, StringComparison.Ordinal));
            return text != null ? text.Value : string.Format("[{0}]", alias);
        }

        /// <summary>
        /// Only the App_Plugins en-US files are read, once, and then cached. Umbraco also reads its
        /// own language files and other cultures.
        /// </summary>
        private IEnumerable<XElement> Areas()
        {
            if (areas != null) return areas;
            var result = new List<XElement>();
            var plugins = IOHelper.MapPath("~/App_Plugins", false);
            if (Directory.Exists(plugins))
            {
                foreach (var file in Directory.GetDirectories(plugins).Select(d => Path.Combine(d, "Lang", "en-US.xml")).Where(File.Exists))
                {
                    result.AddRange(XDocument.Load(file).Root.Elements("area"));
                }
            }
            return areas = result;
        }
    }
}
