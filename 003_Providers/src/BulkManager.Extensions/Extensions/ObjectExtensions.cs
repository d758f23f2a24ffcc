/*
 * Lenient conversions of loosely typed values, such as database cells, into text, numbers,
 * booleans, dates, guids and lists, plus thin string wrappers over the translation, JSON and media
 * helpers. Conversions go through AsString with the invariant culture and fall back to a default
 * (empty string, 0, false, DateTime.MinValue, Guid.Empty) instead of throwing on bad input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BulkManager.Core.Helpers;
using BulkManager.Extensions.Helpers;

namespace BulkManager.Extensions.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as text; an empty string for null.
        /// </summary>
        public static string AsString(this object o)
        {
            // DBNull is treated like null, so an empty database cell reads as empty text.
            return o == null || o == DBNull.Value ? string.Empty : Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as text, or the default value when it is empty.
        /// </summary>
        public static string AsString(this object o, string defaultValue)
        {
            var value = o.AsString();
            // Empty text, which includes null and DBNull, falls back to the given default.
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static int ToInt(this object o)
        {
            int result;
            // Only whole numbers parse: "42" or " -7 " convert, but "4.2", "1,000" or a value
            // beyond int range give 0.
            return int.TryParse(o.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static bool ToBool(this object o)
        {
            var value = o.AsString().Trim();
            // "1" or "true" in any case, with surrounding spaces trimmed, are true; anything else,
            // including "0", "yes" and empty, is false.
            return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static DateTime ToDate(this object o)
        {
            if (o is DateTime)
            {
                return (DateTime)o;
            }

            DateTime result;
            // A DateTime is returned as is; text is parsed in the invariant culture, and empty or
            // unparsable text gives DateTime.MinValue.
            return DateTime.TryParse(o.AsString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }
    }

    public static class StringExtensions
    {
        public static Guid ToGuid(this string s)
        {
            Guid result;
            return Guid.TryParse(s, out result) ? result : Guid.Empty;
        }

        /// <summary>
        /// The integers of a comma separated list.
        /// </summary>
        public static List<int> ToIntegerList(this string s)
        {
            // Each item goes through ToInt, so "1, x, 3" gives [1, 0, 3]: non-numbers become 0
            // rather than being dropped.
            return s.ToList().Select(i => i.ToInt()).ToList();
        }

        /// <summary>
        /// The items of a comma separated list.
        /// </summary>
        public static IEnumerable<string> ToList(this string s)
        {
            // Null gives an empty sequence; empty entries such as the middle one in "a,,b" are
            // dropped before trimming, so a blank entry like the one in "a, ,b" survives as an
            // empty string.
            return (s ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Trim());
        }

        public static string ToCsv(this IEnumerable<string> list)
        {
            return string.Join(",", list);
        }

        public static string Localize(this string key)
        {
            return TranslationHelper.Localize(key);
        }

        public static bool IsJSON(this string s)
        {
            return JSONHelper.IsJSON(s);
        }

        public static string GetValue(this string json, string element)
        {
            return JSONHelper.GetValue(json, element);
        }

        public static bool IsImage(this string fileName)
        {
            return MediaHelper.IsImage(fileName);
        }
    }
}
