/*
 * Holds a major.minor.revision version parsed from a string, by default the
 * bulkmanager:client:umbraco:version app setting. Versions are compared through System.Version
 * values built from ToString. Missing parts stay 0, and Current caches one instance built from
 * configuration.
 */
using System;
using System.Configuration;
using BulkManager.Extensions.Extensions;

namespace BulkManager.Core.Info
{
    public class UmbracoVersionInfo
    {
        /// <summary>
        /// Built from configuration on the first read of Current and reused after that.
        /// </summary>
        static UmbracoVersionInfo _current;

        public UmbracoVersionInfo()
            : this(ConfigurationManager.AppSettings["bulkmanager:client:umbraco:version"])
        { }

        public UmbracoVersionInfo(string version)
        {
            ParseVersion(version);
        }

        public int Major { get; private set; }

        public int Minor { get; private set; }

        public int Revision { get; private set; }

        void ParseVersion(string version)
        {
            // Null or empty input leaves every part 0, so IsSpecified returns false.
            if (string.IsNullOrEmpty(version))
                return;

            var versionParts = version.Split('.');

            if (versionParts.Length > 0)
            {
                Major = versionParts[0].ToInt();
            }

            if (versionParts.Length > 1)
            {
                // A part that is exactly "B" counts as 0; e.g. "7.B.1" gives 7.0.1.
                Minor = HandleLetters(versionParts[1]).ToInt();
            }

            if (versionParts.Length > 2)
            {
                Revision = HandleLetters(versionParts[2]).ToInt();
            }
        }
        string HandleLetters(string versionPart)
        {
            if (string.IsNullOrEmpty(versionPart) || versionPart.Equals("B") == false)
                return versionPart;
            return "0";
        }

        public bool IsGreaterOrEqual(UmbracoVersionInfo version)
        {
            // Both sides go through the three-part ToString form, so parts compare as numbers;
            // e.g. 7.10.0 is greater than 7.9.0.
            var currentVersion = new Version(ToString());
            var otherVersion = new Version(version.ToString());
            return currentVersion.CompareTo(otherVersion) >= 0;

        }

        public bool IsSmallerOrEqual(UmbracoVersionInfo version)
        {
            var currentVersion = new Version(ToString());
            var otherVersion = new Version(version.ToString());
            return currentVersion.CompareTo(otherVersion) <= 0;
        }

        public bool IsSpecified()
        {
            // 0.0.0 counts as not specified.
            return Major != 0 || Minor != 0 || Revision != 0;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Revision);
        }

        public static UmbracoVersionInfo Current
        {
            get { return _current ?? (_current = new UmbracoVersionInfo()); }
        }
    }
}
