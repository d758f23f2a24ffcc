// Stand-in for Umbraco 7's logging and resolvers (Umbraco.Core.Logging, Umbraco.Core.ObjectResolution):
// a logger that writes to the console's error stream.
using System;

namespace Umbraco.Core.Logging
{
    public interface ILogger
    {
        void Error(Type callingType, string message, Exception exception);
        void Info(Type callingType, string message);
    }

    public class ConsoleLogger : ILogger
    {
        public void Error(Type callingType, string message, Exception exception)
        {
            Console.Error.WriteLine("ERROR {0}: {1} {2}", callingType.Name, message, exception);
        }

        public void Info(Type callingType, string message)
        {
            Console.Error.WriteLine("INFO {0}: {1}", callingType.Name, message);
        }
    }

    public class ProfilingLogger
    {
        public ProfilingLogger(ILogger logger)
        {
            Logger = logger;
        }

        public ILogger Logger { get; }
    }

    public sealed class LoggerResolver : Umbraco.Core.ObjectResolution.ResolverBase<LoggerResolver>
    {
        public ILogger Logger
        {
            get { return ApplicationContext.Current.ProfilingLogger.Logger; }
        }
    }
}

namespace Umbraco.Core.ObjectResolution
{
    public abstract class ResolverBase<TResolver> where TResolver : class, new()
    {
        private static TResolver current;

        public static TResolver Current
        {
            // Reading Current before it is set creates a new resolver here, whereas Umbraco 7
            // throws InvalidOperationException.
            get { return current ?? (current = new TResolver()); }
            set { current = value; }
        }
    }
}
