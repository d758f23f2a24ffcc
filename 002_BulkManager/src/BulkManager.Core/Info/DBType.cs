/*
 * Maps data type names such as Date or Integer to the names of the columns that hold typed
 * property data. Parse compares case-sensitively and returns an empty string for any other name.
 */
using Umbraco.Core.Logging;

namespace BulkManager.Core.Info
{
    public static class DBType
    {
        public static string Parse(string value)
        {
            if (value == "Date")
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
            if (value == "Ntext")
            {
                return DataNtext;
            }
            if (value == "Decimal")
            {
                return DataDecimal;
            }
            if (value == "Nvarchar")
            {
                return DataNvarchar;
            }
            return string.Empty;
        }

        public static string DataDate { get { return "dataDate"; } }
        public static string DataInt { get { return "dataInt"; } }
        /// <summary>
        /// DataBool returns dataInt, so TrueFalse and Integer both map to dataInt.
        /// </summary>
        public static string DataBool { get { return "dataInt"; } }
        public static string DataDecimal { get { return "dataDecimal"; } }
        public static string DataNtext { get { return "dataNtext"; } }
        public static string DataNvarchar { get { return "dataNvarchar"; } }

    }
}
