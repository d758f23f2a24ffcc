/*
 * Turns one filter, given as a field, a condition name and a typed value, into a parameterised SQL
 * comparison fragment. The value is added as a new parameter to the caller's list. Each method
 * names its parameter from the list's current count. Callers that share one list across several
 * criteria therefore get distinct names such as @p0, @p1 and @p2, and can join the returned
 * fragments freely.
 */
namespace BulkManager.Core.Helpers
{
    using System;
    using System.Collections.Generic;

    using BulkManager.Core.BaseTypes;

    /// <summary>
    /// The sql parser.
    /// </summary>
    public static class SqlParser
    {
        #region Public Methods and Operators

        /// <summary>
        /// The parse text criteria.
        /// </summary>
        /// <param name="field">
        /// The field.
        /// </param>
        /// <param name="condition">
        /// The condition.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ParseTextCriteria(string field, string condition, string value, List<BulkManager.Core.DAL.DbParameter> parameters)
        {
            // The name comes from the list size before the Add below. With two parameters already
            // in the list this is @p2, and after the Add the count is 3, ready for the next call.
            var parameterName = string.Format("@p{0}", parameters.Count);

            var compareCharacter = string.Empty;

            var formattedValue = value;

            // Condition names are matched as exact, case-sensitive strings. Equals and NotEquals
            // bind the value unchanged and only pick the operator.
            switch (condition)
            {
                case "Equals":
                    compareCharacter = "=";
                    break;
                case "NotEquals":
                    compareCharacter = "<>";
                    break;
                // The LIKE cases put the wildcard into the bound value rather than into the SQL
                // text, so the value stays a parameter. For example, Contains with abc on field
                // Title binds %abc% and returns "Title LIKE @p0".
                case "Contains":
                    compareCharacter = "LIKE";
                    formattedValue = string.Format("%{0}%", value);
                    break;
                case "StartsWith":
                    compareCharacter = "LIKE";
                    formattedValue = string.Format("{0}%", value);
                    break;
                case "EndsWith":
                    compareCharacter = "LIKE";
                    formattedValue = string.Format("%{0}", value);
                    break;
            }

            parameters.Add(SingleTon<DAL.DBProviderFactory>.Instance.CreateParameter(parameterName, formattedValue));

            // The field name goes into the SQL text as given; only the value is parameterised.
            return string.Format("{0} {1} {2}", field, compareCharacter, parameterName);
        }

        /// <summary>
        /// The parse int criteria.
        /// </summary>
        /// <param name="field">
        /// The field.
        /// </param>
        /// <param name="condition">
        /// The condition.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ParseIntCriteria(string field, string condition, int value, List<BulkManager.Core.DAL.DbParameter> parameters)
        {
            var parameterName = string.Format("@p{0}", parameters.Count);

            var compareCharacter = string.Empty;

            // Integer comparisons bind the value as received; the switch below only chooses the
            // operator.
            var formattedValue = value;

            switch (condition)
            {
                case "Equals":
                    {
                        compareCharacter = "=";
                        break;
                    }
                case "NotEquals":
                    {
                        compareCharacter = "<>";
                        break;
                    }
                case "GreaterThan":
                    {
                        compareCharacter = ">";
                        break;
                    }
                case "LessThan":
                    {
                        compareCharacter = "<";
                        break;
                    }
                case "GreaterOrEqual":
                    {
                        compareCharacter = ">=";
                        break;
                    }
                case "LessOrEqual":
                    {
                        compareCharacter = "<=";
                        break;
                    }
            }
            parameters.Add(SingleTon<DAL.DBProviderFactory>.Instance.CreateParameter(parameterName, formattedValue));

            return string.Format("{0} {1} {2}", field, compareCharacter, parameterName);
        }

        /// <summary>
        /// The parse date criteria.
        /// </summary>
        /// <param name="field">
        /// The field.
        /// </param>
        /// <param name="condition">
        /// The condition.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string ParseDateCriteria(string field, string condition, DateTime value, List<BulkManager.Core.DAL.DbParameter> parameters)
        {
            var parameterName = string.Format("@p{0}", parameters.Count);

            var compareCharacter = string.Empty;

            var formattedValue = value;

            switch (condition)
            {
                // StartsWith truncates the value to 00:00:00 of its own day and compares with <. A
                // value at 15:30 therefore binds midnight at the start of that same day.
                case "StartsWith":
                    {
                        compareCharacter = "<";
                        formattedValue = new DateTime(value.Year, value.Month, value.Day, 00, 00, 00);

                        break;
                    }
                case "EndsWith":
                    {
                        // EndsWith moves the value to 23:59:59 of its own day and compares with >.
                        // A value at 08:10 therefore binds 23:59:59 of that day.
                        compareCharacter = ">";
                        formattedValue = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);

                        break;
                    }
            }
            // The parameter is added to the caller's list before the fragment that refers to it is
            // returned, as in the other two methods.
            parameters.Add(SingleTon<DAL.DBProviderFactory>.Instance.CreateParameter(parameterName, formattedValue));

            return string.Format("{0} {1} {2}", field, compareCharacter, parameterName);
        }
        #endregion
    }
}
