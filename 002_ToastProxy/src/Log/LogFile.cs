/*
 * Appends one tab-separated line with the current time, a message and the calling member's name to
 * a log file under the user's local application data folder. Nothing is written unless that file
 * already exists, so creating it switches logging on. A shared lock keeps one call's writes
 * together within the process, and directory, I/O and access errors are swallowed.
 */
using System;
using System.IO;

namespace ToastProxy.Log
{
    using System.Runtime.CompilerServices;

    class LogFile
    {
        /// <summary>
        /// Begins with a backslash because it is appended by plain string concatenation to the
        /// LocalApplicationData path, which has no trailing separator.
        /// </summary>
        public static readonly string logFile = @"\CALTETIX\HardwareNotifyApp\ToastProxy.log";
        private static readonly object lockHelper = new object();

        public static void WriteLog(string logs,
                                    [CallerMemberName] string memberName = "",
                                    [CallerFilePath] string sourceFilePath = "",
                                    [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Held across all three appends so entries from different threads do not interleave.
            lock (lockHelper)
            {
                string logFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + logFile;

                // Return if the log file does not exist.
                if (!File.Exists(logFilePath))
                {
                    return;
                }

                try
                {
                    // For example, a call from Application_Startup yields
                    // "<time>\tApplication_Startup\tMethod: Application_Startup\r\n".
                    File.AppendAllText(logFilePath, DateTime.Now.ToString() + "\t");

                    File.AppendAllText(logFilePath, logs);

                    File.AppendAllText(logFilePath, "\tMethod: " + memberName + "\r\n");
                }
                catch (DirectoryNotFoundException)
                {
                    // Do nothing.
                }
                catch (IOException)
                {
                    // A file locked by another process is skipped too.
                }
                catch (UnauthorizedAccessException)
                {
                    // So is a read-only file.
                }
            }
        }

    }
}
