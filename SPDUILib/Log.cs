using System;
using System.IO;
using System.Text;

namespace SPDUILib
{
    /// <summary>
    /// Log of the driver's UI: writes timestamped lines to one file in the folder given to Init.
    /// The level set by SetLogLevel (the queue's LogFlag) decides which calls are written:
    /// 0 writes nothing, 1 FATAL, 2 up to ERROR, 3 up to WARNING, 4 up to INFO, 5 up to DEBUG, 6 and above up to TRACE.
    /// No method throws into its caller.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Name of the log file in the folder given to Init.
        /// </summary>
        public const string FileName = "SPDUILib.log";

        private const int LEVEL_FATAL = 1;
        private const int LEVEL_ERROR = 2;
        private const int LEVEL_WARNING = 3;
        private const int LEVEL_INFO = 4;
        private const int LEVEL_DEBUG = 5;
        private const int LEVEL_TRACE = 6;

        private static readonly object mLock = new object();
        private static string mFilePath = null;
        private static int mLogLevel = 0;

        /// <summary>
        /// Opens the log in the folder path; a later Init moves it to another folder.
        /// </summary>
        public static void Init(string path)
        {
            lock (mLock)
            {
                try
                {
                    mFilePath = string.IsNullOrEmpty(path) ? null : Path.Combine(path, FileName);
                }
                catch (Exception)
                {
                    mFilePath = null;
                }
            }
        }

        /// <summary>
        /// Closes the log; later calls write nothing until the next Init.
        /// </summary>
        public static void Free()
        {
            lock (mLock)
            {
                mFilePath = null;
            }
        }

        /// <summary>
        /// Sets the level from the queue's LogFlag.
        /// </summary>
        public static void SetLogLevel(int logFlag)
        {
            lock (mLock)
            {
                mLogLevel = logFlag;
            }
        }

        public static void DEBUG(string className, string methodName, string format, params object[] args)
        {
            Write(LEVEL_DEBUG, "DEBUG", className, methodName, format, args);
        }

        public static void TRACE(string className, string methodName, string format, params object[] args)
        {
            Write(LEVEL_TRACE, "TRACE", className, methodName, format, args);
        }

        public static void INFO(string className, string methodName, string format, params object[] args)
        {
            Write(LEVEL_INFO, "INFO", className, methodName, format, args);
        }

        public static void WARNING(string className, string methodName, string format, params object[] args)
        {
            Write(LEVEL_WARNING, "WARNING", className, methodName, format, args);
        }

        public static void ERROR(string className, string methodName, string format, params object[] args)
        {
            Write(LEVEL_ERROR, "ERROR", className, methodName, format, args);
        }

        public static void FATAL(string className, string methodName, string format, params object[] args)
        {
            Write(LEVEL_FATAL, "FATAL", className, methodName, format, args);
        }

        /// <summary>
        /// Appends one line when the level is enabled; a format that does not fit its arguments is written as it is.
        /// </summary>
        private static void Write(int level, string levelName, string className, string methodName, string format, object[] args)
        {
            lock (mLock)
            {
                if (mFilePath == null || level > mLogLevel)
                {
                    return;
                }

                try
                {
                    string message;
                    try
                    {
                        message = (args == null || args.Length == 0) ? format : string.Format(format, args);
                    }
                    catch (FormatException)
                    {
                        message = format;
                    }

                    string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] {3}::{4} {5}{6}",
                        DateTime.Now, System.Diagnostics.Process.GetCurrentProcess().Id, levelName,
                        className, methodName, message, Environment.NewLine);
                    File.AppendAllText(mFilePath, line, Encoding.UTF8);
                }
                catch (Exception)
                {
                    // The log never fails its caller.
                }
            }
        }
    }
}
