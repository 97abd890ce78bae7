/*
 * Tests that LogFile.WriteLog appends only to a log file that already exists. The constructor
 * points XDG_DATA_HOME at a fresh temp folder, and Dispose restores the variable and deletes that
 * folder; xUnit runs both around each test.
 */
using System;
using System.IO;
using ToastProxy.Log;
using Xunit;

namespace Tests
{
    public class LogFileTests : IDisposable
    {
        /// <summary>
        /// May be null, in which case setting it back in Dispose removes the variable again.
        /// </summary>
        private readonly string _OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _LogFilePath;

        public LogFileTests()
        {
            // On Linux LocalApplicationData follows XDG_DATA_HOME, so the log lands under _Root.
            var dataHome = Path.Combine(_Root, "data");
            Directory.CreateDirectory(dataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            _LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + LogFile.logFile;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _OldDataHome);
            Directory.Delete(_Root, true);
        }

        [Fact]
        public void WriteLog_WithoutLogFile_CreatesAndWritesNothing()
        {
            LogFile.WriteLog("Application_Startup");

            // Only the data folder may exist, so no log file or folder was created.
            Assert.Equal(new[] { Path.Combine(_Root, "data") }, Directory.GetFileSystemEntries(_Root, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void WriteLog_WithLogFile_AppendsMessageAndCaller()
        {
            File.WriteAllText(_LogFilePath, "first\r\n");

            LogFile.WriteLog("Application_Startup");

            var text = File.ReadAllText(_LogFilePath);
            Assert.StartsWith("first\r\n", text);
            // The appended line holds the message after a tab, then this test method's own name as
            // the caller.
            Assert.EndsWith("\tApplication_Startup\tMethod: " + nameof(WriteLog_WithLogFile_AppendsMessageAndCaller) + "\r\n", text);
        }
    }
}
