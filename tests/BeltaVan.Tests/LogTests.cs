using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace BeltaVan.Tests
{
    /// <summary>
    /// The two logs' writers, and the command runner, which logs its child's errors.
    /// </summary>
    public class LogTests : IDisposable
    {
        readonly byte verbosity = Log.BLogVerbosity;

        public void Dispose() { Log.BLogVerbosity = verbosity; }

        /// <summary>
        /// Log's file as Main sets it up, at the given verbosity. Log keeps the folder it first
        /// built, which an earlier test may have built without the paths, so it builds it again.
        /// </summary>
        static string StartLog(byte level)
        {
            Machine.Reset();
            Program.SetLogPaths();
            typeof(Log).GetField("bLogInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Log.BLogVerbosity = level;
            Log.Init();
            return Log.LogFilePath;
        }

        static bool WaitFor(string file, string text)
        {
            for (int i = 0; i < 150; i++, Thread.Sleep(100))
                if (File.Exists(file) && File.ReadAllText(file).Contains(text))
                    return true;
            return false;
        }

        [Fact]
        public void LogWriteAfterCloseReachesTheFile()
        {
            string file = StartLog(Log.VERBOSITY_MAX);
            Log.Close();
            Log.Write("LogTests", Log.VERBOSITY_INFO, "written after close");
            Assert.True(WaitFor(file, "written after close"));
        }

        [Fact]
        public void OperationsLogWriteAfterCloseReachesTheFile()
        {
            string line = "written after close " + Guid.NewGuid();
            LogOperations.Write("before close");
            LogOperations.Close();
            LogOperations.Write(line);
            Assert.True(WaitFor(LogOperations.LogFilePath, line));
        }

        [Fact]
        public void ErrorsLevelDropsInfoLines()
        {
            string file = StartLog(Log.VERBOSITY_ERRORS);
            Log.Write("LogTests", Log.VERBOSITY_INFO, "an info line");
            Log.Write("LogTests", Log.VERBOSITY_ERRORS, "an error line");
            Assert.True(WaitFor(file, "an error line"));
            Assert.DoesNotContain("an info line", File.ReadAllText(file));
        }

        [Fact]
        public void CommandWithMuchOutputReturnsItsCode()
        {
            // About 600 KB on standard output, more than the pipe holds.
            Task<int> run = Task.Run(() => GenericFunctions.CallShellExecute("seq", "1 100000", false));
            Assert.True(run.Wait(30000));
            Assert.Equal(0, run.Result);
        }
    }
}
