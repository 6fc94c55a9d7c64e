/*
 * Sets up two NLog loggers once, in the static constructor: a diagnostics logger named after the
 * Log class, and one named "Journal". The Logger and Journal classes forward calls to them, so
 * callers write GALNOTIA.Common.Log.Logger.Log(...) or Journal.Log(...). The Trace methods carry
 * Conditional("DEBUG"), so their call sites are compiled away unless DEBUG is defined where they
 * are called.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using NLog;

namespace GALNOTIA.Common.Log
{
    public static class Log
    {
        public static readonly NLog.Logger Journal;
        public static readonly NLog.Logger Logger;
        /// <summary>
        /// Starts at 10. It can be assigned from anywhere because it is a public static
        /// non-readonly field.
        /// </summary>
        public static Int32 DefaultStackLevel;

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the fixed frame offsets below
        /// stay correct.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        private static void LogStackTrace(String message, Int32 StackLevel = 1)
        {
            StringBuilder sb = new StringBuilder(message).AppendLine();
            // Passing true captures file names and line numbers; these come out null and 0 when no
            // debug symbols are available.
            StackTrace stackTrace = new StackTrace(true);
            // Frame 0 is this method and frame 1 its direct caller, so output begins at frame 2
            // and is numbered from 0. With StackLevel 1 only frame 2 is written, and with 3,
            // frames 2 to 4.
            for (Int32 f = 2; f < stackTrace.FrameCount; f++)
            {
                if (f > StackLevel + 1)
                {
                    break;
                }
                StackFrame frame = stackTrace.GetFrame(f);
                sb.AppendLine(String.Format("({0}) {1}", f - 2, frame.GetMethod()));
                sb.AppendLine(String.Format("File: {0}", frame.GetFileName()));
                sb.AppendLine(String.Format("Line: {0}", frame.GetFileLineNumber()));
            }
            Logger.Trace(sb.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        public static void Trace(String message, Int32 StackLevel = 1)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        public static void Trace(String message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Log()
        {
            // GetCurrentClassLogger names this logger after the enclosing class,
            // GALNOTIA.Common.Log.Log, so NLog rules must target that name.
            Logger = LogManager.GetCurrentClassLogger();
            // Kept apart from the diagnostics logger so NLog configuration can route journal
            // entries to their own target.
            Journal = LogManager.GetLogger("Journal");
            DefaultStackLevel = 10;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        public static void Trace(String message, params Object[] parameters)
        {
        }
    }

    /// <summary>
    /// The diagnostics logger as its callers name it, GALNOTIA.Common.Log.Logger.Log(...).
    /// </summary>
    public static class Logger
    {
        public static void Log(LogLevel level, String message, params Object[] args)
        {
            // The message and args pass to NLog unchanged, so formatting happens there.
            global::GALNOTIA.Common.Log.Log.Logger.Log(level, message, args);
        }

        public static void Debug(String message)
        {
            global::GALNOTIA.Common.Log.Log.Logger.Debug(message);
        }

        public static void Log(LogLevel level, Exception exception)
        {
            global::GALNOTIA.Common.Log.Log.Logger.Log(level, exception);
        }

        public static void Log(LogLevel level, Exception exception, String message, params Object[] args)
        {
            global::GALNOTIA.Common.Log.Log.Logger.Log(level, exception, message, args);
        }

        public static void Log<TArgument1, TArgument2>(LogLevel level, String message, TArgument1 argument1, TArgument2 argument2)
        {
            global::GALNOTIA.Common.Log.Log.Logger.Log(level, message, argument1, argument2);
        }
    }

    /// <summary>
    /// The trading journal as its callers name it, GALNOTIA.Common.Log.Journal.Log(...).
    /// </summary>
    public static class Journal
    {
        /// <summary>
        /// Only a level and a fixed message are taken; there is no formatting overload here.
        /// </summary>
        public static void Log(LogLevel level, String message)
        {
            global::GALNOTIA.Common.Log.Log.Journal.Log(level, message);
        }
    }
}
