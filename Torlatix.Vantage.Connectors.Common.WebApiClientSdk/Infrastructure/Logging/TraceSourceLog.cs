namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure.Logging
{
    using System.Diagnostics;

    /// <summary>
    /// Writes to a <see cref="TraceSource"/> named after the source (e.g. the activity's display name),
    /// through the trace listener of the given name when the host has registered one.
    /// </summary>
    public class TraceSourceLog : ILog
    {
        private readonly TraceSource _traceSource;

        public TraceSourceLog(string listenerName, string sourceName)
        {
            // SourceLevels.All passes every event type on, and any filtering is left to the
            // listeners.
            _traceSource = new TraceSource(sourceName, SourceLevels.All);
            var listener = Trace.Listeners[listenerName];
            // With no registered listener of that name, nothing is added, and messages reach only
            // the source's own listeners.
            if (listener != null)
            {
                _traceSource.Listeners.Add(listener);
            }
        }

        public void WriteTrace(string message) => Write(TraceEventType.Verbose, message);

        public void WriteInformation(string message) => Write(TraceEventType.Information, message);

        public void WriteWarning(string message) => Write(TraceEventType.Warning, message);

        private void Write(TraceEventType eventType, string message)
        {
            _traceSource.TraceEvent(eventType, 0, message);
            // Flushes after every message so that output is written at once, at the cost of one
            // flush per message.
            _traceSource.Flush();
        }
    }
}
