namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure.Logging
{
    /// <summary>
    /// A text log with three levels.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// The levels run from most to least detailed: trace, information, warning.
        /// </summary>
        void WriteTrace(string message);

        void WriteInformation(string message);

        void WriteWarning(string message);
    }
}
