// Stand-in for Semver.SemVersion (the served Semver 3.0.0 lacks the five-argument constructor the
// plug-in calls): a comparable major.minor.patch version with prerelease and build parts.
using System;

namespace Semver
{
    public sealed class SemVersion : IComparable<SemVersion>, IComparable
    {
        public SemVersion(int major, int minor = 0, int patch = 0, string prerelease = "", string build = "")
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            Prerelease = prerelease ?? string.Empty;
            Build = build ?? string.Empty;
        }

        public int Major { get; }
        public int Minor { get; }
        public int Patch { get; }
        public string Prerelease { get; }
        public string Build { get; }

        public static SemVersion Parse(string version)
        {
            var build = string.Empty;
            var prerelease = string.Empty;
            var plus = version.IndexOf('+');
            if (plus >= 0) { build = version.Substring(plus + 1); version = version.Substring(0, plus); }
            var dash = version.IndexOf('-');
            if (dash >= 0) { prerelease = version.Substring(dash + 1); version = version.Substring(0, dash); }
            var parts = version.Split('.');
            return new SemVersion(int.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 0, parts.Length > 2 ? int.Parse(parts[2]) : 0, prerelease, build);
        }

        public int CompareTo(SemVersion other)
        {
            if (other == null) return 1;
            var result = Major.CompareTo(other.Major);
            if (result == 0) result = Minor.CompareTo(other.Minor);
            if (result == 0) result = Patch.CompareTo(other.Patch);
            if (result == 0 && Prerelease != other.Prerelease)
            {
                // a version without prerelease ranks above one with a prerelease
                if (Prerelease.Length == 0) return 1;
                if (other.Prerelease.Length == 0) return -1;
                // Prerelease tags are compared here as one ordinal string, so "alpha.10" ranks
                // below "alpha.2". The Semver library compares them dot by dot, with numeric
                // identifiers compared as numbers, which gives the reverse order.
                result = string.CompareOrdinal(Prerelease, other.Prerelease);
            }
            return result;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as SemVersion);
        }

        public override bool Equals(object obj)
        {
            var other = obj as SemVersion;
            return other != null && CompareTo(other) == 0 && Build == other.Build;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            var version = string.Format("{0}.{1}.{2}", Major, Minor, Patch);
            if (Prerelease.Length > 0) version += "-" + Prerelease;
            if (Build.Length > 0) version += "+" + Build;
            return version;
        }
    }
}
