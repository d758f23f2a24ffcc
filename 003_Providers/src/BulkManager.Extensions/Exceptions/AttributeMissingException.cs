using System;

namespace BulkManager.Extensions.Exceptions
{
    /// <summary>
    /// Thrown when a provider class lacks the attribute that describes it.
    /// </summary>
    public class AttributeMissingException : Exception
    {
        public AttributeMissingException(string message) : base(message)
        {
        }
    }
}
