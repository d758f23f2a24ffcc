/*
 * Exception whose message holds a type's full name and a column name, for a sort column that is
 * not a property of that type.
 */
using System;

namespace BulkManager.UI.Exceptions
{
    public class SortColumnNotFoundException : ApplicationException
    {
        public SortColumnNotFoundException(string column, Type type) : base(string.Format("Class {0} does contail property {1}",type.FullName,column))
        {
            
        }
    }
}
