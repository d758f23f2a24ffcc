using Umbraco.Core.Logging;

namespace BulkManager.Core.Info
{
    public static class DBType
    {
        public static string Parse(string value)
        {
            if (value == "DateTime")
            {
                return DataDate;
            }
            if (value == "Integer")
            {
                return DataInt;
            }
            if (value == "TrueFalse")
            {
                return DataBool;
            }
            if (value == "Textbox multiple")
            {
                return DataNtext;
            }
            if (value == "Decimal")
            {
                return DataDecimal;
            }
            if (value == "Textstring")
            {
                return DataNvarchar;
            }
            return string.Empty;
        }

        public static string DataDate { get { return "DateTime"; } }
        public static string DataInt { get { return "Integer"; } }
        public static string DataBool { get { return "TrueFalse"; } }
        public static string DataDecimal { get { return "Decimal"; } }
        public static string DataNtext { get { return "Textbox multiple"; } }
        public static string DataNvarchar { get { return "Textstring"; } }

    }
}
