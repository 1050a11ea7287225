/*
 * Appends timestamped lines to a single log file. init resolves and creates the log directory and
 * must run before anything is written; while logFile is null, every line is dropped. Write filters
 * each line by the configured level, and both Write and Append catch every exception, so callers
 * never see a logging failure. One shared lock serializes setting the path and appending lines.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Core
{
    /// <summary>
    /// File log under AppFolder/LogDir. Lines above the configured LogLevel are dropped, and any
    /// failure while writing is swallowed, so logging never breaks the caller.
    /// </summary>
    public static class Logger
    {
        private static readonly object sync = new object();
        private static string logFile;

        public static void init()
        {
            lock (sync)
            {
                try
                {
                    string dir = Config.PlatformInfo.PathCombine(Config.PlatformInfo.AppFolder, Convert.ToString(Config.Values["LogDir"]));
                    if (!Config.PlatformInfo.DirectoryExists(dir))
                        Config.PlatformInfo.CreateDirectory(dir);
                    logFile = Config.PlatformInfo.PathCombine(dir, "Core.log");
                }
                catch
                {
                    // A failed setup turns logging off instead of throwing.
                    logFile = null;
                }
            }
        }

        public static void Start()
        {
            // The separator line bypasses the level filter.
            Append("---- " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public static void Write(LogLevel level, string msg)
        {
            try
            {
                // With no LogLevel in the config, only ERROR and the levels ordered below it pass.
                LogLevel max = Config.Values["LogLevel"] is LogLevel ? (LogLevel)Config.Values["LogLevel"] : LogLevel.ERROR;
                // OFF on either side silences the line; otherwise any level ordered after the
                // maximum is dropped.
                if (level == LogLevel.OFF || max == LogLevel.OFF || level > max)
                    return;
                Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + level + " " + msg);
            }
            catch
            {
            }
        }

        public static void LogException(string where, Exception e)
        {
            Write(LogLevel.ERROR, where + ": " + e);
        }

        public static void LogError(string where, string msg)
        {
            Write(LogLevel.ERROR, where + ": " + msg);
        }

        private static void Append(string line)
        {
            lock (sync)
            {
                try
                {
                    if (logFile != null)
                        File.AppendAllText(logFile, line + Environment.NewLine, new UTF8Encoding(false));
                }
                catch
                {
                }
            }
        }
    }
}
