/*
 * Exception whose message gives the full name of a type that does not implement
 * IFieldValueConverter; a null type throws NullReferenceException instead.
 */
using System;

namespace BulkManager.UI.Exceptions
{
    public class InvalidFieldValueConverterClassException : ApplicationException
    {
        public InvalidFieldValueConverterClassException(Type type) : base(string.Format("Type {0} does not implement IFieldValueConverter",type.FullName))
        {
        }
    }
}
