/*
 * Exception whose message gives the full name of a type that does not implement
 * IFieldConfiguration.
 */
using System;

namespace BulkManager.UI.Exceptions
{
    public class InvalidConfigClassException : ApplicationException
    {
        public InvalidConfigClassException(Type type) : base(string.Format("Type {0} does not implement IFieldConfiguration", type.FullName))
        {
        }
    }
}
