namespace BulkManager.Providers.BulkManagerProviders
{
    /// <summary>
    /// Constants of the managers. Being in the managers' own namespace, this class is the one their 'Constants' names
    /// (BulkManager.Core.Constants and Umbraco.Core.Constants are imported there as well).
    /// </summary>
    public static partial class Constants
    {
        public static class FilterProviders
        {
            public const string AliasId = "id";
            public const string AliasLevel = "level";
        }

        public static class DataTypes
        {
            public const string Textbox = "Textbox";
        }
    }
}
