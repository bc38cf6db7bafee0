/*
 * Runs the command line as Main does, by calling ManageCommandLine.GestCommandLineParams after
 * CommandLineVars.Init. Each test checks the exit code, the first line of the result file and the
 * scratch state files. Only the help test starts the program in a separate mono process. The codes
 * seen here are 0 for success, 1 for a missing name, 2 for an unknown printer and 3 for an unknown
 * driver.
 */
using System;
using System.IO;
using BeltaVan.Multilang;
using Microsoft.Win32;
using System.Diagnostics;
using Xunit;

namespace BeltaVan.Tests
{
    /// <summary>
    /// The command line as Main runs it. The switches are hidden strings: here each is its key
    /// (README).
    /// </summary>
    public class CommandLineTests
    {
        private const string HELP = "2010722525";
        private const string FORCEEVERYTHING = "2010723132";
        private const string CLEANSYSTEM = "2010723123";
        private const string DELETE_PRINTER = "2010723082";
        private const string DELETE_PDRIVER = "2010723076";
        private const string RESULTFILE = "993477719";

        /// <summary>
        /// What Main does with an operation switch: fresh options, then GestCommandLineParams.
        /// </summary>
        private static int Run(params string[] args)
        {
            // Reset comes before Init, and Init before each parse. The call must return true, and
            // the code it writes through ref replaces the starting -1.
            Machine.Reset();
            CommandLineVars.Init();
            int exitcode = -1;
            Assert.True(ManageCommandLine.GestCommandLineParams(args, ref exitcode));
            return exitcode;
        }

        private static string[] ResultFile()
        {
            // The file is named by the RESULTFILE constant under the scratch root; its first line
            // holds the exit code as text.
            return File.ReadAllLines(Path.Combine(Machine.Root, RESULTFILE));
        }

        [Fact]
        public void HelpSwitchPrintsTheHelpAndEnds()
        {
            // Main closes the logs on its way out, so it runs in a process of its own.
            Machine.Reset();
            // CodeBase is a file URI; LocalPath turns it into the assembly path, which is quoted
            // in case it contains spaces.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath + "\" " + HELP);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process program = Process.Start(start))
            {
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.Equal(0, program.ExitCode);
                // The output must equal GetHelpMessage(false) line by line, once the trailing
                // newline is trimmed.
                Assert.Equal(ManageCommandLine.GetHelpMessage(false), output.TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            }
        }

        [Fact]
        public void DeletePrinterRemovesItAndItsOwnDriver()
        {
            Assert.Equal(0, Run(DELETE_PRINTER, "BeltaVan LX-200"));
            Assert.Equal("0", ResultFile()[0]);
            Assert.DoesNotContain("[BeltaVan LX-200]", Machine.State("printers"));
            // Driver sections are named name,version,environment. The trailing comma therefore
            // matches this driver only, not one whose name merely begins the same way.
            Assert.DoesNotContain("[BeltaVan LX-200,", Machine.State("drivers"));
        }

        [Fact]
        public void DeletePrinterDriverRemovesIt()
        {
            Assert.Equal(0, Run(DELETE_PDRIVER, "BeltaVan TP-58"));
            Assert.Equal("0", ResultFile()[0]);
            Assert.DoesNotContain("[BeltaVan TP-58,", Machine.State("drivers"));
        }

        [Fact]
        public void DeletePrinterDriverRemovesTheDriverOfThatNameOnly()
        {
            Machine.Reset();
            // A driver whose name holds the one asked for comes first.
            string drivers = Path.Combine(Machine.Root, "state", "drivers");
            File.WriteAllText(drivers, "[BeltaVan TP-58 Plus,3,Windows x64]\n" + File.ReadAllText(drivers));
            // Run is not used here because it would reset the machine and drop the prepended
            // section. The return of GestCommandLineParams is also left unchecked.
            CommandLineVars.Init();
            int exitcode = -1;
            ManageCommandLine.GestCommandLineParams(new[] { DELETE_PDRIVER, "BeltaVan TP-58" }, ref exitcode);

            Assert.Equal(0, exitcode);
            Assert.DoesNotContain("[BeltaVan TP-58,", Machine.State("drivers"));
            Assert.Contains("[BeltaVan TP-58 Plus,", Machine.State("drivers"));
        }

        [Fact]
        public void CleanSystemRemovesTheUnusedPrintProcessor()
        {
            Assert.Equal(0, Run(CLEANSYSTEM));
            Assert.Equal("0", ResultFile()[0]);
            Assert.DoesNotContain("[BeltaVanPrintLegacy]", Machine.State("printprocessors"));
            Assert.Contains("[BeltaVanPrint]", Machine.State("printprocessors"));
        }

        [Theory]
        [InlineData("2010723089")]
        [InlineData("2010723183")]
        [InlineData("2010723196")]
        public void OtherDriverSwitchesRunTheirUninstall(string otherDriverSwitch)
        {
            // Each switch runs with no name argument and must still end with code 0.
            Assert.Equal(0, Run(otherDriverSwitch));
            Assert.Equal("0", ResultFile()[0]);
        }

        [Theory]
        [InlineData(DELETE_PRINTER)]
        [InlineData(DELETE_PDRIVER)]
        public void MissingNameGivesCodeOne(string nameSwitch)
        {
            Assert.Equal(1, Run(nameSwitch));
            Assert.Equal("1", ResultFile()[0]);
        }

        [Fact]
        public void UnknownPrinterGivesCodeTwoAndRemovesNothing()
        {
            // The sample machine's printers file, read before the run, is what the scratch copy
            // must still equal afterwards.
            string printers = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("SAMPLE_MACHINE"), "state", "printers"));
            Assert.Equal(2, Run(DELETE_PRINTER, "No Such Printer"));
            Assert.Equal("2", ResultFile()[0]);
            Assert.Equal(printers, Machine.State("printers"));
        }

        [Fact]
        public void UnknownDriverGivesCodeThree()
        {
            Assert.Equal(3, Run(DELETE_PDRIVER, "No Such Driver"));
            Assert.Equal("3", ResultFile()[0]);
        }

        [Fact]
        public void OfSeveralOperationSwitchesTheLastCheckedRuns()
        {
            // Clean system is checked first, the printer driver switch last.
            Assert.Equal(0, Run(CLEANSYSTEM, DELETE_PDRIVER, "BeltaVan TP-58"));
            Assert.Equal(Jobs.Operations.UninstallPrinterDrivers, CommandLineVars.Operation);
            Assert.DoesNotContain("[BeltaVan TP-58,", Machine.State("drivers"));
            // The legacy processor is still there, so the clean-system operation did not run.
            Assert.Contains("[BeltaVanPrintLegacy]", Machine.State("printprocessors"));
        }

        [Fact]
        public void ForceEverythingChecksTheCleanupsThatAreOffByDefault()
        {
            // The facility tool cleanup is off by default; it removes this empty key of the user.
            string facilityKey = BaseTabControlColor.DecryptString(4, 2010723850, null);
            // Each pass starts from a fresh machine. Without FORCEEVERYTHING the key must survive,
            // and with it the key must be gone, so key == null equals force.
            foreach (bool force in new[] { false, true })
            {
                Machine.Reset();
                Registry.CurrentUser.CreateSubKey(facilityKey).Close();
                CommandLineVars.Init();
                int exitcode = -1;
                ManageCommandLine.GestCommandLineParams(force ? new[] { CLEANSYSTEM, FORCEEVERYTHING } : new[] { CLEANSYSTEM }, ref exitcode);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(facilityKey))
                    Assert.Equal(force, key == null);
            }
        }
    }
}
