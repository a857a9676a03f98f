namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure.Logging
{
    /// <summary>
    /// A log that drops every message; the default until a real log is set.
    /// </summary>
    public class NoneLog : ILog
    {
        /// <summary>
        /// Lets callers log without checking for a log, since every message is discarded.
        /// </summary>
        public void WriteTrace(string message)
        {
        }

        public void WriteInformation(string message)
        {
        }

        public void WriteWarning(string message)
        {
        }
    }
}
