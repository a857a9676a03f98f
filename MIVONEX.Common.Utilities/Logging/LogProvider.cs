/*
 * Creates log4net-backed loggers named after the class that calls the factory method. Both
 * GetCurrentClassLogger methods take the declaring type of the method one stack frame up and pass
 * it to GetLogger. GetLogger wraps the log4net logger for that type in a private adapter, and each
 * ILog call on the adapter forwards to the log4net method of the same name.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using MIVONEX.Common.Interfaces;

namespace MIVONEX.Common.Utilities.Logging
{
    /// <summary>
    /// A class logger.
    /// </summary>
    public interface ILog : IPlatformLogger
    {
        void ErrorException(string message, Exception exception);
    }

    /// <summary>
    /// Creates the logger of the calling class, written through log4net.
    /// </summary>
    public static class LogProvider
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so frame 1 is the caller; if it
        /// were inlined, frame 1 could be a method further up and the logger would name the wrong
        /// class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLogger()
        {
            return GetLogger(new StackFrame(1, false).GetMethod().DeclaringType);
        }

        /// <summary>
        /// Every call builds a new adapter around log4net's logger for the given type.
        /// </summary>
        internal static ILog GetLogger(Type type)
        {
            return new Log4NetLogger(log4net.LogManager.GetLogger(type));
        }

        private sealed class Log4NetLogger : ILog
        {
            private readonly log4net.ILog _log;

            public Log4NetLogger(log4net.ILog log)
            {
                _log = log;
            }

            /// <summary>
            /// ErrorException is the ILog addition; it logs at error level exactly like
            /// Error(message, exception).
            /// </summary>
            public void ErrorException(string message, Exception exception) => _log.Error(message, exception);
            public void Debug(object message) => _log.Debug(message);
            public void Debug(object message, Exception exception) => _log.Debug(message, exception);
            public void DebugFormat(string format, params object[] args) => _log.DebugFormat(format, args);
            public void Error(object message) => _log.Error(message);
            public void Error(object message, Exception exception) => _log.Error(message, exception);
            public void ErrorFormat(string format, params object[] args) => _log.ErrorFormat(format, args);
            public void Fatal(object message) => _log.Fatal(message);
            public void Fatal(object message, Exception exception) => _log.Fatal(message, exception);
            public void FatalFormat(string format, params object[] args) => _log.FatalFormat(format, args);
            public void Info(object message) => _log.Info(message);
            public void Info(object message, Exception exception) => _log.Info(message, exception);
            public void InfoFormat(string format, params object[] args) => _log.InfoFormat(format, args);
            public void Warn(object message) => _log.Warn(message);
            public void Warn(object message, Exception exception) => _log.Warn(message, exception);
            public void WarnFormat(string format, params object[] args) => _log.WarnFormat(format, args);
            /// <summary>
            /// These level checks let callers skip building costly messages when log4net has that
            /// level switched off.
            /// </summary>
            public bool IsDebugEnabled => _log.IsDebugEnabled;
            public bool IsErrorEnabled => _log.IsErrorEnabled;
            public bool IsFatalEnabled => _log.IsFatalEnabled;
            public bool IsInfoEnabled => _log.IsInfoEnabled;
            public bool IsWarnEnabled => _log.IsWarnEnabled;
        }
    }

    /// <summary>
    /// Creates the platform logger of the calling class.
    /// </summary>
    public static class WrappedLogger
    {
        /// <summary>
        /// Same caller lookup as LogProvider.GetCurrentClassLogger, returned as the narrower
        /// IPlatformLogger; NoInlining is needed here for the same reason.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IPlatformLogger GetCurrentClassLogger()
        {
            return LogProvider.GetLogger(new StackFrame(1, false).GetMethod().DeclaringType);
        }
    }
}
