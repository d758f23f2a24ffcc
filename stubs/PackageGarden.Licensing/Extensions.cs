// Stand-in for PackageGarden.Licensing.Extensions (not served): the string-to-int helper its callers use.
namespace PackageGarden.Licensing.Extensions
{
    public static class StringExtensions
    {
        public static int? ToInt(this string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : (int?)null;
        }
    }
}
