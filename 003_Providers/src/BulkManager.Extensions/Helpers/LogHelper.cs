using System;
using Umbraco.Core;

namespace BulkManager.Extensions.Helpers
{
    /// <summary>
    /// Writes the plug-in's errors to Umbraco's log.
    /// </summary>
    public static class LogHelper
    {
        public static void LogError<T>(string message, Exception ex)
        {
            ApplicationContext.Current.ProfilingLogger.Logger.Error(typeof(T), message, ex);
        }
    }
}
