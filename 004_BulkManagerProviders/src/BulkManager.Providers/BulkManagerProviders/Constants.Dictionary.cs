namespace BulkManager.Providers.BulkManagerProviders
{
    /// <summary>
    /// The dictionary search (BulkManagerDictionaryProvider): cmsDictionary with one column per language
    /// (cmsLanguageText of each umbracoLanguage), on SQL Server and SQLite alike.
    /// </summary>
    public static partial class Constants
    {
        // {0} the translation columns, {1} their joins, {2} the criteria; the ORDER BY follows
        public const string MainQuery = "SELECT cmsDictionary.pk AS [Id], cmsDictionary.[key] AS [PropKey], cmsDictionary.id AS [UniqueId]{0} FROM cmsDictionary{1}{2} ";

        // {0} language id, {1} iso code (the column's alias)
        public const string SelectQueryTranslation = ", [lang{0}].[value] AS [{1}]";

        // {0} language id; every key is kept, with or without a translation
        public const string FromQueryLeftJoin = " LEFT JOIN cmsLanguageText AS [lang{0}] ON [lang{0}].UniqueId = cmsDictionary.id AND [lang{0}].languageId = {0}";

        /// <summary>
        /// Always true, so every criterion can be appended as " AND ..." without tracking whether
        /// it is the first.
        /// </summary>
        public const string WhereQueryIdentifier = " WHERE 1 = 1";
        /// <summary>
        /// Opens an OR group that is closed by WhereQueryEnd or WhereQueryPickerEnd.
        /// </summary>
        public const string WhereQueryStart = " AND (";
        /// <summary>
        /// Each key ends with " OR ", and WhereQueryEnd supplies the final operand. For example,
        /// keys a and b give " AND (a OR b OR 1 = 0)".
        /// </summary>
        public const string WhereQueryPropKeyOr = "{0} OR ";
        /// <summary>
        /// Closes the group with a false term. A group with no keys becomes " AND (1 = 0)", which
        /// matches no rows.
        /// </summary>
        public const string WhereQueryEnd = "1 = 0)";
        public const string WhereQueryOr = " OR {0}";
        /// <summary>
        /// Closes a group whose parts were joined with WhereQueryOr.
        /// </summary>
        public const string WhereQueryPickerEnd = ")";
        public const string WhereQueryAnd = " AND {0}";

        public const string DictionaryKeyTextField = "cmsDictionary.[key]";
        /// <summary>
        /// {0} is a language id, which names the join alias from FromQueryLeftJoin.
        /// </summary>
        public const string DictionaryTranslationTextField = "[lang{0}].[value]";
        public const string DictionaryKeyUniqueIdField = "cmsDictionary.id";
        public const string DictionaryKeyParentUniqueIdField = "cmsDictionary.parent";

        public const string DictionaryKeyId = "cmsDictionary.pk";
        public const string DictionaryKeyIdAlias = "Id";
        public const string DictionaryKeyIdName = "Id";
        public const string DictionaryKeyKey = "__BulkManager.DictionaryKey";
        public const string DictionaryKeyKeyAlias = "PropKey";
        public const string DictionaryKeyKeyName = "Key";
        public const string DictionaryKeyUniqueId = "cmsDictionary.id";
        public const string DictionaryKeyUniqueIdAlias = "UniqueId";
        public const string DictionaryKeyUniqueIdName = "Unique id";
        public const string DictionaryLanguageIdentifier = "cmsLanguageText.value";

        public const string DisplayTypeBold = "Bold";
    }
}
