/*
 * Runs the program's logger against a new temporary folder for each test. The constructor points
 * the log at that folder, each test sets a level, writes through the level methods and reads the
 * log file back, and Dispose frees the log, sets the level back to zero and deletes the folder.
 * The Log collection keeps these tests from running in parallel with other tests that share the
 * logger's static state.
 */
using System;
using System.IO;
using Xunit;
using Log = SyvaVel.Model.Log;

namespace SyvaVel.Tests
{
    /// <summary>
    /// The program's logger (src/Model/Log.cs over SPDUILib.Log): the queue's LogFlag decides what is written.
    /// </summary>
    [Collection("Log")]
    public class LogTests : IDisposable
    {
        private readonly string mDir;
        private readonly string mFile;

        public LogTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "SyvaVelLog" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
            mFile = Path.Combine(mDir, SPDUILib.Log.FileName);
            Log.Init(mDir);
        }

        public void Dispose()
        {
            Log.Free();
            Log.SetLogLevel(0);
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// When no log file exists, this returns an empty string, so writing nothing compares the
        /// same as an empty file.
        /// </summary>
        private string Written()
        {
            return File.Exists(mFile) ? File.ReadAllText(mFile) : "";
        }

        [Fact]
        public void MessageAtEnabledLevelReachesFileAndOneAboveDoesNot()
        {
            // Level 2 is expected to let ERROR through but not WARNING.
            Log.SetLogLevel(2);
            Log.ERROR("Cls", "Meth", "failed {0}", 42);
            Log.WARNING("Cls", "Meth", "warned");

            string text = Written();
            Assert.Contains("[ERROR] Cls::Meth failed 42", text);
            Assert.DoesNotContain("warned", text);
        }

        [Fact]
        public void LevelZeroWritesNothing()
        {
            Log.SetLogLevel(0);
            Log.FATAL("Cls", "Meth", "fatal");

            Assert.Equal("", Written());
        }

        [Fact]
        public void FormatThatDoesNotFitItsArgumentsIsWrittenAsItIs()
        {
            Log.SetLogLevel(6);
            // The format names {1} while only one argument is given. The test expects the raw
            // format text in the file, not an exception.
            Log.TRACE("Cls", "Meth", "value {1}", "only one");

            Assert.Contains("[TRACE] Cls::Meth value {1}", Written());
        }
    }
}
