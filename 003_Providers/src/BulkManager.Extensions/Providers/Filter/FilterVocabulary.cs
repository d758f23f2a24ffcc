namespace BulkManager.Extensions.Providers.Filter
{
    /// <summary>
    /// The editor types of the filter rows.
    /// </summary>
    public static class Typing
    {
        /// <summary>
        /// These values are identifiers matched as strings, not labels, so renaming one changes
        /// what is matched.
        /// </summary>
        public const string Text = "text";
        public const string Numeric = "numeric";
        public const string Date = "date";
        public const string Bool = "boolean";
        public const string Checkbox = "checkboxlist";
        public const string DictionaryPicker = "dictionarypicker";
        public const string MediaPicker = "mediapicker";
        public const string DropDown = "dropdown";
    }

    public static class MultipleFilterDataType
    {
        public const string Alfanumeric = "alfanumeric";
        public const string Group = "group";
        public const string Boolean = "boolean";
    }

    /// <summary>
    /// The operators of the filter rows: the condition names that the SqlParser turns into SQL
    /// (dates: StartsWith is before the day, EndsWith after it).
    /// </summary>
    public static class Operator
    {
        /// <summary>
        /// Notequal and StringUnequal share the value "NotEquals" and cannot be told apart by
        /// value.
        /// </summary>
        public static class DisplayName
        {
            /// <summary>
            /// The new modifier hides object.Equals so that the constant can use this name.
            /// </summary>
            public new const string Equals = "Equals";
            public const string Notequal = "NotEquals";
            public const string GreaterThen = "EndsWith";
            public const string SmallerThen = "StartsWith";
            public const string GreaterOrEqualTo = "GreaterOrEqual";
            public const string SmallerOrEqualTo = "LessOrEqual";
            public const string StringContains = "Contains";
            public const string StringUnequal = "NotEquals";
        }
    }

    /// <summary>
    /// These values equal Operator.DisplayName.Equals and Notequal.
    /// </summary>
    public static class FilterOperators
    {
        public new const string Equals = "Equals";
        public const string Not = "NotEquals";
    }
}
