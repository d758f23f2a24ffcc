namespace BulkManager.Extensions.Helpers
{
    /// <summary>
    /// Localizes the plug-in's texts through Umbraco's text service (language files of the plug-in).
    /// </summary>
    public static class TranslationHelper
    {
        public static string Localize(string key)
        {
            return ContextHelper.Services.TextService.Localize(key);
        }
    }
}
