/*
 * Runs one unattended printer-maintenance operation chosen by command-line switches, reporting on
 * the console and in a two-line result file. GetHeader and GetHelpMessage build the banner and
 * help text, and IsCmdLineOnlyParam and IsHelpParam spot the help switches. GestCommandLineParams
 * first records option switches in CommandLineVars and CmdConsole, then settles on one operation.
 * It checks the named printer or driver against those on the system, runs the work through
 * UCOperationDeleteDevice or UCOperationClean with a ConsoleWaitingWindow, and closes the console.
 * Every path that sets exitcode also writes the result file through File_CreateOutputFile, which
 * thisLock serialises.
 */
using BeltaVan.Multilang;
using BeltaVan.OperationForms;
using BeltaVan.Operations;
using BeltaVan.Windows;
using static BeltaVan.OSManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using static BeltaVan.Win32;

namespace BeltaVan
{
    /// <summary>
    /// Holds no instance state: everything lives in static fields or in the shared CommandLineVars
    /// and CmdConsole, so every caller sees and changes the same settings.
    /// </summary>
    public static class ManageCommandLine
    {
        /// <summary>
        /// Switch texts that GenericFunctions.FindString looks for anywhere in the argument array.
        /// The two help switches are tested by IsCmdLineOnlyParam and IsHelpParam, and the rest by
        /// GestCommandLineParams.
        /// </summary>
        private static readonly string CMDLINE_HELPCOMPLETE = BaseTabControlColor.DecryptString(1, 2010722502, null);

        private static readonly string CMDLINE_HELP = BaseTabControlColor.DecryptString(5, 2010722520, null);

        /// <summary>
        /// SHOWLOGMENU, ADVANCEDMODE, SHOWVIDEOLOG and FORCEEVERYTHING only set flags. The switches
        /// from CLEANSYSTEM onward each select the operation to run.
        /// </summary>
        private static readonly string CMDLINE_SHOWLOGMENU = BaseTabControlColor.DecryptString(4, 2010722516, null);

        private static readonly string CMDLINE_ADVANCEDMODE = BaseTabControlColor.DecryptString(8, 2010723111, null);

        private static readonly string CMDLINE_SHOWVIDEOLOG = BaseTabControlColor.DecryptString(0, 2010723108, null);

        private static readonly string CMDLINE_FORCEEVERYTHING = BaseTabControlColor.DecryptString(7, 2010723131, null);

        private static readonly string CMDLINE_CLEANSYSTEM = BaseTabControlColor.DecryptString(1, 2010723122, null);

        /// <summary>
        /// The two switches that need a value: the argument right after each one is taken as the
        /// printer or driver name.
        /// </summary>
        private static readonly string CMDLINE_DELETE_PRINTER = BaseTabControlColor.DecryptString(5, 2010723087, null);

        private static readonly string CMDLINE_DELETE_PDRIVER = BaseTabControlColor.DecryptString(6, 2010723074, null);

        /// <summary>
        /// These three switches lead to the same branch, which passes the chosen operation as the
        /// second element of the Uninstall arguments.
        /// </summary>
        private static readonly string CMDLINE_DELETE_CECDCVUC = BaseTabControlColor.DecryptString(7, 2010723094, null);

        private static readonly string CMDLINE_DELETE_CESCANIO = BaseTabControlColor.DecryptString(0, 2010723183, null);

        private static readonly string CMDLINE_DELETE_CESIUSB = BaseTabControlColor.DecryptString(8, 2010723188, null);

        /// <summary>
        /// Localised texts written as the second line of the result file. As static initialisers
        /// they are looked up once, when the class is first used, not on each report.
        /// </summary>
        private static string CMDLINERET_OK_STR = Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(5, 2010723151, null));

        private static string CMDLINERET_PARAMNOTOK_STR = Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(3, 2010723153, null));

        private static string CMDLINERET_PRNNOTFOUND_STR = Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(7, 2010723253, null));

        private static string CMDLINERET_DRVNOTFOUND_STR = Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(1, 2010723220, null));

        /// <summary>
        /// Exit codes handed back through exitcode and written as the first line of the result
        /// file. Each one pairs with the _STR text of the same name.
        /// </summary>
        private const int CMDLINERET_OK = 0;

        private const int CMDLINERET_PARAMNOTOK = 1;

        private const int CMDLINERET_PRNNOTFOUND = 2;

        private const int CMDLINERET_DRVNOTFOUND = 3;

        private const string FILENAME_CMDOUTPUT = "output.txt";

        /// <summary>
        /// Serialises File_CreateOutputFile so two writers cannot interleave their lines in the
        /// same result file.
        /// </summary>
        private static object thisLock = new object();

        public static string[] GetHeader()
        {
            List<string> list = new List<string>();
            list.Add(BaseMenuStrip.DecryptString(3, null, 7, 244860341));
            // Concatenating the Version object calls its ToString, which gives the dotted
            // major.minor.build.revision form after the prefix.
            string version = string.Concat(new object[]
            {
                BaseTabControlColor.DecryptString(2, 2010722367, null),
                Assembly.GetExecutingAssembly().GetName().Version
            });
            AssemblyCopyrightAttribute copyrightAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false).Cast<AssemblyCopyrightAttribute>().FirstOrDefault();
            string copyright = copyrightAttribute.Copyright.Replace(BaseMenuStrip.DecryptString(4, null, 10, 244859525), BaseMenuStrip.DecryptString(8, null, 2, 244859533));
            list.Add(copyright);
            list.Add(version);
            list.Add(BaseMenuStrip.DecryptString(6, null, 6, 244859533));
            return list.ToArray();
        }

        /// <summary>
        /// Help version always starts with the header. completehelp swaps only the three lines in the
        /// middle.
        /// </summary>
        public static string[] GetHelpMessage(bool completehelp)
        {
            // Four header lines, ten fixed lines, three chosen lines and five closing lines, so
            // the result always has 22 entries whichever value completehelp has.
            List<string> list = new List<string>();
            list.AddRange(ManageCommandLine.GetHeader());
            list.Add(BaseMenuStrip.DecryptString(8, null, 14, 244860350));
            list.Add(BaseComboBox.DecryptString(null, 0, 1796421471));
            list.Add(BaseMenuStrip.DecryptString(8, null, 0, 244860350));
            list.Add(BaseMenuStrip.DecryptString(1, null, 0, 244859608));
            list.Add(BaseMenuStrip.DecryptString(1852472477, 0, typeof(BaseCheckBox), null));
            list.Add(BaseComboBoxColumns.DecryptString(9L, 993478102, 7));
            list.Add(BaseComboBox.DecryptString(null, 8, 1796420845));
            list.Add(BaseTabControlColor.DecryptString(3, 2010722409, null));
            list.Add(BaseMenuStrip.DecryptString(8, null, 0, 244859620));
            list.Add(BaseMenuStrip.DecryptString(1852472399, 8, typeof(BaseComboBox), null));
            // The two variants fill the same zero-based positions 14 to 16; everything before and
            // after is identical.
            if (completehelp)
            {
                list.Add(BaseMenuStrip.DecryptString(7, null, 1, 244862245));
                list.Add(BaseMenuStrip.DecryptString(1852472375, 6, typeof(UCOperationDeleteDevice.k), null));
                list.Add(BaseComboBoxColumns.DecryptString(0L, 993478040, 3));
            }
            else
            {
                list.Add(BaseMenuStrip.DecryptString(6, null, 3, 244862244));
                list.Add(BaseMenuStrip.DecryptString(1852472377, 8, typeof(OS), null));
                list.Add(BaseComboBoxColumns.DecryptString(5L, 993477755, 2));
            }
            list.Add(BaseMenuStrip.DecryptString(7, null, 9, 244860337));
            list.Add(BaseTabControlColor.DecryptString(2, 2010722389, null));
            list.Add(BaseMenuStrip.DecryptString(7, null, 13, 244862332));
            list.Add(BaseMenuStrip.DecryptString(1852473293, 8, typeof(SPDRP), null));
            list.Add(BaseMenuStrip.DecryptString(1, null, 4, 244860343));
            return list.ToArray();
        }

        /// <summary>
        /// True when either help switch appears anywhere in the arguments; null or an empty array
        /// gives false. The complete-help switch is tested first, but a match on either one returns
        /// the same value.
        /// </summary>
        public static bool IsCmdLineOnlyParam(string[] cmdLineArgs)
        {
            if (cmdLineArgs != null
                && cmdLineArgs.Length != 0
                && GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_HELPCOMPLETE, false) != -1)
            {
                return true;
            }
            return cmdLineArgs != null
                && cmdLineArgs.Length != 0
                && GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_HELP, false) != -1;
        }

        /// <summary>
        /// Looks for just one help switch, chosen by checkcompletehelp, so a caller can tell which
        /// help text to build. Unlike IsCmdLineOnlyParam, it does no null or empty check before
        /// FindString.
        /// </summary>
        public static bool IsHelpParam(string[] cmdLineArgs, bool checkcompletehelp)
        {
            int num;

            if (checkcompletehelp)
            {
                num = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_HELPCOMPLETE, false);
            }
            else
            {
                num = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_HELP, false);
            }
            return num != -1;
        }

        /// <summary>
        /// Reads every switch in one pass, then runs at most one operation. Returns true when an
        /// operation switch matched, or when a missing name or an unknown printer or driver ended
        /// the run early. exitcode is left untouched when no handled operation is reached.
        /// </summary>
        public static bool GestCommandLineParams(string[] cmdLineArgs, ref int exitcode)
        {
            string strDriverName = null;
            string strPrinterName = null;
            bool result = false;
            // Always true here, so every reporting path below writes the result file.
            bool CreateOutputFile = true;
            // The file name passed to each File_CreateOutputFile call. It is used as given, so a
            // relative name resolves against the process's current directory.
            string strOutputFileName = BaseComboBoxColumns.DecryptString(4L, 993477716, 3);
            // Returns before any bDriverFound is touched, so an empty command line leaves ShowToVideo and
            // the other switches at their current values.
            if (cmdLineArgs == null || cmdLineArgs.Count<string>() == 0)
            {
                return result;
            }
            // Reset for every non-empty command line, so console echo is on only when SHOWVIDEOLOG
            // is among the arguments.
            CmdConsole.ShowToVideo = false;
            // The bDriverFound switches below only set options. They never select an operation, so result
            // stays false for them.
            int iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_SHOWLOGMENU, false);
            if (iSwitch != -1)
            {
                CommandLineVars.ShowLogMenu = true;
                result = false;
            }
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_ADVANCEDMODE, false);
            if (iSwitch != -1)
            {
                CommandLineVars.AdvancedMode = true;
                result = false;
            }
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_SHOWVIDEOLOG, false);
            if (iSwitch != -1)
            {
                CmdConsole.ShowToVideo = true;
                result = false;
            }
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_FORCEEVERYTHING, false);
            if (iSwitch != -1)
            {
                CommandLineVars.ForceEverything = true;
                result = false;
            }
            // Operation switches are tested in a fixed order and each match overwrites
            // CommandLineVars.Operation, so the last match wins. With both CLEANSYSTEM and
            // DELETE_PRINTER plus a name, UninstallPrinter is run.
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_CLEANSYSTEM, false);
            if (iSwitch != -1)
            {
                CommandLineVars.Operation = Jobs.Operations.CleanSystem;
                result = true;
            }
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_DELETE_CECDCVUC, false);
            if (iSwitch != -1)
            {
                CommandLineVars.Operation = Jobs.Operations.UninstallVirtualSerialUSB;
                result = true;
            }
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_DELETE_CESCANIO, false);
            if (iSwitch != -1)
            {
                CommandLineVars.Operation = Jobs.Operations.UninstallCeScanIO;
                result = true;
            }
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_DELETE_CESIUSB, false);
            if (iSwitch != -1)
            {
                CommandLineVars.Operation = Jobs.Operations.UninstallCesiUsb;
                result = true;
            }
            // The printer name is the next argument: for {switch, "Office"} the switch is at index
            // 0, so index 1 is read. The bounds test leaves the name null when the switch is the
            // last argument.
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_DELETE_PRINTER, false);
            if (iSwitch != -1)
            {
                if (iSwitch + 1 < cmdLineArgs.Count<string>())
                {
                    try
                    {
                        strPrinterName = cmdLineArgs[iSwitch + 1];
                    }
                    catch (Exception)
                    {
                    }
                }
                // A missing name ends the run at once with code 1 and closes the console, before
                // the driver switch or any system query is looked at.
                if (strPrinterName == null)
                {
                    if (CreateOutputFile)
                    {
                        ManageCommandLine.File_CreateOutputFile(ManageCommandLine.CMDLINERET_PARAMNOTOK, ManageCommandLine.CMDLINERET_PARAMNOTOK_STR, strOutputFileName);
                    }
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBox.DecryptString(null, 5, 1796420651)) + BaseTabControlColor.DecryptString(2, 2010723737, null) + ManageCommandLine.CMDLINERET_PARAMNOTOK_STR, false);
                    CmdConsole.EndConsole();
                    // Code 1 goes back through the ref parameter, and the method returns true just
                    // like the paths that ran an operation.
                    exitcode = ManageCommandLine.CMDLINERET_PARAMNOTOK;
                    return true;
                }
                CommandLineVars.Operation = Jobs.Operations.UninstallPrinter;
                result = true;
            }
            // Same value rule as the printer switch. When both switches carry names, this one is
            // checked later, so UninstallPrinterDrivers overwrites the printer operation.
            iSwitch = GenericFunctions.FindString(cmdLineArgs, ManageCommandLine.CMDLINE_DELETE_PDRIVER, false);
            if (iSwitch != -1)
            {
                if (iSwitch + 1 < cmdLineArgs.Count<string>())
                {
                    try
                    {
                        strDriverName = cmdLineArgs[iSwitch + 1];
                    }
                    catch (Exception)
                    {
                    }
                }
                if (strDriverName == null)
                {
                    if (CreateOutputFile)
                    {
                        ManageCommandLine.File_CreateOutputFile(ManageCommandLine.CMDLINERET_PARAMNOTOK, ManageCommandLine.CMDLINERET_PARAMNOTOK_STR, strOutputFileName);
                    }
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBox.DecryptString(null, 3, 1796420653)) + BaseTabControlColor.DecryptString(1, 2010723738, null) + ManageCommandLine.CMDLINERET_PARAMNOTOK_STR, false);
                    CmdConsole.EndConsole();
                    exitcode = ManageCommandLine.CMDLINERET_PARAMNOTOK;
                    return true;
                }
                CommandLineVars.Operation = Jobs.Operations.UninstallPrinterDrivers;
                result = true;
            }
            // The branch is chosen from the shared CommandLineVars.Operation field, not from
            // result, so it reflects whatever that field holds at this point.
            if (CommandLineVars.Operation == Jobs.Operations.UninstallPrinter)
            {
                // With the log-menu switch, logging is raised to maximum verbosity for the rest of
                // the run.
                if (CommandLineVars.ShowLogMenu)
                {
                    Log.BLogVerbosity = Log.VERBOSITY_MAX;
                }
                PrinterInformations printerInformations = null;
                CommonSystemFunctions commonSystemFunctions = CommonSystemFunctions.GetClass();
                // Each operation branch prints the same header as the help text, then a framed
                // line naming what is being removed or cleaned.
                CmdConsole.WriteToConsoleStrings(ManageCommandLine.GetHeader(), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(8, null, 4, 244860350), false);
                CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852473224, 8, typeof(UsbDeviceToRemove), null)) + BaseMenuStrip.DecryptString(1852473244, 3, typeof(PrintProcessorInformations), null) + strPrinterName + BaseComboBoxColumns.DecryptString(4L, 993477708, 6), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(1, null, 0, 244860343), false);
                // Names are compared after ToUpper, so the match ignores letter case; the first
                // matching printer is the one used.
                PrinterInformations[] printers = commonSystemFunctions.EnumPrinter();
                for (int i = 0; i < printers.Length; i++)
                {
                    if (string.Compare(printers[i].PrinterName.ToUpper(), strPrinterName.ToUpper()) == 0)
                    {
                        printerInformations = printers[i];
                        break;
                    }
                }
                // An unknown printer ends with code 2 in both the result file and exitcode, after
                // the name is logged as an error.
                if (printerInformations == null)
                {
                    if (CreateOutputFile)
                    {
                        ManageCommandLine.File_CreateOutputFile(ManageCommandLine.CMDLINERET_PRNNOTFOUND, ManageCommandLine.CMDLINERET_PRNNOTFOUND_STR, strOutputFileName);
                    }
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format(BaseTabControlColor.DecryptString(5, 2010722474, null), strPrinterName));
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBox.DecryptString(null, 4, 1796420650)) + BaseTabControlColor.DecryptString(7, 2010723740, null) + ManageCommandLine.CMDLINERET_PRNNOTFOUND_STR, false);
                    CmdConsole.EndConsole();
                    exitcode = ManageCommandLine.CMDLINERET_PRNNOTFOUND;
                    return true;
                }
                ConsoleWaitingWindow consoleWaitingWindow = new ConsoleWaitingWindow();
                UCOperationDeleteDevice ucoperationDeleteDevice = new UCOperationDeleteDevice();
                // Uninstall takes an untyped argument array whose layout depends on the operation.
                // Here it holds the operation, the printer record, the constant true and whether
                // this printer is the only one using its driver.
                List<object> list = new List<object>();
                list.Add(CommandLineVars.Operation);
                list.Add(printerInformations);
                list.Add(true);
                // Both branches add the same value as IsTheOnlyPrinterWithThisDriver.Value.
                // Reading Value needs the nullable flag to be set, since Nullable.Value throws
                // when it is empty.
                if (printerInformations.IsTheOnlyPrinterWithThisDriver.Value)
                {
                    list.Add(true);
                }
                else
                {
                    list.Add(false);
                }
                // The outcome comes back as a ReturnFunc: Return tells success, and on failure
                // Object carries the error examined below.
                ReturnFunc returnFunc = ucoperationDeleteDevice.Uninstall(list.ToArray(), consoleWaitingWindow);
                if (returnFunc.Return)
                {
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(2, 2010722485, null)), false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(6, null, 1, 244860336), false);
                }
                else
                {
                    string strError = Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852473188, 0, typeof(UCOperationDeleteDevice), null)) + BaseTabControlColor.DecryptString(6, 2010723617, null);
                    // GetType equality matches OperationException itself only. A subclass, or any
                    // other object, gets the fixed localised suffix in the else branch.
                    if (returnFunc.Object.GetType() == typeof(OperationException))
                    {
                        // A generic error description already carries the full strDriverName and replaces
                        // the prefix. Every other error code is turned into its description and
                        // appended to the prefix.
                        if (((OperationException)returnFunc.Object).OErrorCode == OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION)
                        {
                            strError = ((OperationException)returnFunc.Object).errorDescription;
                        }
                        else
                        {
                            strError += GenericFunctions.ToDescription(((OperationException)returnFunc.Object).OErrorCode);
                        }
                    }
                    else
                    {
                        strError += Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(2L, 993477699, 1));
                    }
                    // The failure text goes to the console only; execution then falls through to
                    // the common ending below.
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(1L, 993477581, 2)) + BaseTabControlColor.DecryptString(4, 2010723743, null) + strError, false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(8, null, 8, 244860350), false);
                }
            }
            else if (CommandLineVars.Operation == Jobs.Operations.UninstallPrinterDrivers)
            {
                if (CommandLineVars.ShowLogMenu)
                {
                    Log.BLogVerbosity = Log.VERBOSITY_MAX;
                }
                CommonSystemFunctions commonSystemFunctions = CommonSystemFunctions.GetClass();
                CmdConsole.WriteToConsoleStrings(ManageCommandLine.GetHeader(), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(7, null, 14, 244860337), false);
                CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(4, null, 12, 244862395)) + BaseMenuStrip.DecryptString(1852473246, 1, typeof(DM), null) + strDriverName + BaseComboBoxColumns.DecryptString(14L, 993477706, 0), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(7, null, 14, 244860337), false);
                // Drivers are matched by name ignoring case, like printers. Only whether a match
                // exists matters, because Uninstall later gets the name exactly as typed, not the
                // driver record.
                PrinterDriverInformations[] drivers = commonSystemFunctions.EnumPrintersDrivers(true);
                bool bDriverFound = false;
                for (int i = 0; i < drivers.Length; i++)
                {
                    if (string.Compare(drivers[i].DriverName.ToUpper(), strDriverName.ToUpper()) == 0)
                    {
                        bDriverFound = true;
                        break;
                    }
                }
                // An unknown driver ends with code 3 in both the result file and exitcode, after
                // the name is logged as an error.
                if (!bDriverFound)
                {
                    if (CreateOutputFile)
                    {
                        ManageCommandLine.File_CreateOutputFile(ManageCommandLine.CMDLINERET_DRVNOTFOUND, ManageCommandLine.CMDLINERET_DRVNOTFOUND_STR, strOutputFileName);
                    }
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format(BaseTabControlColor.DecryptString(8, 2010722449, null), strDriverName));
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBox.DecryptString(null, 5, 1796420651)) + BaseTabControlColor.DecryptString(7, 2010723740, null) + ManageCommandLine.CMDLINERET_DRVNOTFOUND_STR, false);
                    CmdConsole.EndConsole();
                    exitcode = ManageCommandLine.CMDLINERET_DRVNOTFOUND;
                    return true;
                }
                ConsoleWaitingWindow consoleWaitingWindow = new ConsoleWaitingWindow();
                UCOperationDeleteDevice ucoperationDeleteDevice = new UCOperationDeleteDevice();
                // For drivers the argument array holds just the operation and the name taken from
                // the command line.
                List<object> list = new List<object>();
                list.Add(CommandLineVars.Operation);
                list.Add(strDriverName);
                ReturnFunc returnFunc = ucoperationDeleteDevice.Uninstall(list.ToArray(), consoleWaitingWindow);
                if (returnFunc.Return)
                {
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(5, 2010722482, null)), false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(0, null, 5, 244860342), false);
                }
                else
                {
                    string strError = Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852473188, 0, typeof(UCOperationDeleteDevice.j), null)) + BaseTabControlColor.DecryptString(2, 2010723621, null);
                    if (returnFunc.Object.GetType() == typeof(OperationException))
                    {
                        if (((OperationException)returnFunc.Object).OErrorCode == OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION)
                        {
                            strError = ((OperationException)returnFunc.Object).errorDescription;
                        }
                        else
                        {
                            strError += GenericFunctions.ToDescription(((OperationException)returnFunc.Object).OErrorCode);
                        }
                    }
                    else
                    {
                        strError += Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(9L, 993477697, 3));
                    }
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(9L, 993477576, 7)) + BaseTabControlColor.DecryptString(2, 2010723737, null) + strError, false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(2, null, 13, 244860340), false);
                }
            }
            else if (CommandLineVars.Operation == Jobs.Operations.UninstallVirtualSerialUSB
                || CommandLineVars.Operation == Jobs.Operations.UninstallCeScanIO
                || CommandLineVars.Operation == Jobs.Operations.UninstallCesiUsb)
            {
                if (CommandLineVars.ShowLogMenu)
                {
                    Log.BLogVerbosity = Log.VERBOSITY_MAX;
                }
                CommonSystemFunctions.GetClass();
                CmdConsole.WriteToConsoleStrings(ManageCommandLine.GetHeader(), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(5, null, 3, 244860339), false);
                CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBox.DecryptString(null, 8, 1796420660)) + BaseComboBox.DecryptString(null, 6, 1796420678), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(2, null, 7, 244860340), false);
                ConsoleWaitingWindow consoleWaitingWindow = new ConsoleWaitingWindow();
                UCOperationDeleteDevice ucoperationDeleteDevice = new UCOperationDeleteDevice();
                List<object> list = new List<object>();
                // The first element is the UninstallOtherDrivers operation, and the second tells
                // which of the three components the switch selected.
                list.Add(Jobs.Operations.UninstallOtherDrivers);
                list.Add(CommandLineVars.Operation);
                ReturnFunc returnFunc = ucoperationDeleteDevice.Uninstall(list.ToArray(), consoleWaitingWindow);
                if (returnFunc.Return)
                {
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(5, 2010722482, null)), false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(7, null, 13, 244860337), false);
                }
                else
                {
                    string strError = Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852473187, 7, typeof(BufferedTreeView), null)) + BaseTabControlColor.DecryptString(3, 2010723620, null);
                    if (returnFunc.Object.GetType() == typeof(OperationException))
                    {
                        if (((OperationException)returnFunc.Object).OErrorCode == OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION)
                        {
                            strError = ((OperationException)returnFunc.Object).errorDescription;
                        }
                        else
                        {
                            strError += GenericFunctions.ToDescription(((OperationException)returnFunc.Object).OErrorCode);
                        }
                    }
                    else
                    {
                        strError += Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(2L, 993477706, 8));
                    }
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(15L, 993477579, 4)) + BaseTabControlColor.DecryptString(3, 2010723736, null) + strError, false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(7, null, 1, 244860337), false);
                }
            }
            else if (CommandLineVars.Operation == Jobs.Operations.CleanSystem)
            {
                if (CommandLineVars.ShowLogMenu)
                {
                    Log.BLogVerbosity = Log.VERBOSITY_MAX;
                }
                CmdConsole.WriteToConsoleStrings(ManageCommandLine.GetHeader(), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(4, null, 13, 244860338), false);
                CmdConsole.WriteToConsoleString(BaseComboBox.DecryptString(null, 0, 1796420693), false);
                CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(1, null, 12, 244860343), false);
                ConsoleWaitingWindow consoleWaitingWindow = new ConsoleWaitingWindow();
                UCOperationClean ucoperationClean = new UCOperationClean();
                BaseCheckBox cbUSBPlugLinks = new BaseCheckBox();
                BaseCheckBox cbPrintProcessors = new BaseCheckBox();
                BaseCheckBox cbTmpFolders = new BaseCheckBox();
                BaseCheckBox cbLmRegistry = new BaseCheckBox();
                BaseCheckBox cbFacilityTool = new BaseCheckBox();
                BaseCheckBox cbNotUsedPackages = new BaseCheckBox();
                BaseCheckBox cbForms = new BaseCheckBox();
                // The seven boxes go by ref to PopolateCheckboxes before use. Without
                // FORCEEVERYTHING, whatever Checked values they hold afterwards decide what is
                // cleaned.
                ucoperationClean.PopolateCheckboxes(ref cbUSBPlugLinks, ref cbPrintProcessors, ref cbTmpFolders, ref cbLmRegistry, ref cbFacilityTool, ref cbNotUsedPackages, ref cbForms);
                // FORCEEVERYTHING ticks all seven boxes, so the status read below reports each one
                // as checked.
                if (CommandLineVars.ForceEverything)
                {
                    cbUSBPlugLinks.Checked = true;
                    cbPrintProcessors.Checked = true;
                    cbTmpFolders.Checked = true;
                    cbLmRegistry.Checked = true;
                    cbFacilityTool.Checked = true;
                    cbNotUsedPackages.Checked = true;
                    cbForms.Checked = true;
                }
                List<object> list = new List<object>();
                list.Add(CommandLineVars.Operation);
                // The operation comes first, followed by whatever GetCheckboxesStatus returns for
                // the seven boxes.
                list.AddRange(ucoperationClean.GetCheckboxesStatus(ref cbUSBPlugLinks, ref cbPrintProcessors, ref cbTmpFolders, ref cbLmRegistry, ref cbFacilityTool, ref cbNotUsedPackages, ref cbForms));
                // CleanSystem uses the same argument-array and ReturnFunc convention as Uninstall.
                ReturnFunc returnFunc = ucoperationClean.CleanSystem(list.ToArray(), consoleWaitingWindow);
                if (returnFunc.Return)
                {
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseTabControlColor.DecryptString(1, 2010722486, null)), false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(2, null, 4, 244860340), false);
                }
                else
                {
                    string strError = Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852473185, 5, typeof(BaseCheckBox), null)) + BaseTabControlColor.DecryptString(8, 2010723631, null);
                    if (returnFunc.Object.GetType() == typeof(OperationException))
                    {
                        // A failure to delete these files, like the generic-description code,
                        // replaces the whole message with the exception's own strDriverName. Any other code
                        // is appended to the standard prefix.
                        if (((OperationException)returnFunc.Object).OErrorCode == OperationException.OError.ERR_DELETE_LM_FILES)
                        {
                            strError = ((OperationException)returnFunc.Object).errorDescription;
                        }
                        else if (((OperationException)returnFunc.Object).OErrorCode == OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION)
                        {
                            strError = ((OperationException)returnFunc.Object).errorDescription;
                        }
                        else
                        {
                            strError += GenericFunctions.ToDescription(((OperationException)returnFunc.Object).OErrorCode);
                        }
                    }
                    else
                    {
                        strError += Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(3L, 993477696, 2));
                    }
                    CmdConsole.WriteToConsoleString(Re6Cache.Current.GetTextElement(BaseComboBoxColumns.DecryptString(3L, 993477579, 4)) + BaseTabControlColor.DecryptString(7, 2010723740, null) + strError, false);
                    CmdConsole.WriteToConsoleString(BaseMenuStrip.DecryptString(7, null, 14, 244860337), false);
                }
            }
            else
            {
                // CommandLineVars.Operation holds none of the four handled operations, so nothing
                // runs, no file is written and exitcode keeps its incoming value.
                return result;
            }
            // Reached by all four operation branches after either their success or their failure
            // message. Non-zero codes come only from the early returns above, so here the console
            // is closed and code 0 is reported.
            CmdConsole.EndConsole();
            if (CreateOutputFile)
            {
                ManageCommandLine.File_CreateOutputFile(ManageCommandLine.CMDLINERET_OK, ManageCommandLine.CMDLINERET_OK_STR, strOutputFileName);
            }
            exitcode = ManageCommandLine.CMDLINERET_OK;
            return result;
        }

        /// <summary>
        /// Writes the result file as two lines, the numeric code then its text, for example "2"
        /// followed by the printer-not-found text. This is the expanded form of a C# lock: flag
        /// records whether Monitor.Enter took the lock, so finally releases it only in that case.
        /// </summary>
        private static void File_CreateOutputFile(int iErrorCode, string strErrorDescription, string strOutputFileName)
        {
            object lockObject = ManageCommandLine.thisLock;
            bool flag = false;
            try
            {
                Monitor.Enter(lockObject, ref flag);
                try
                {
                    // new StreamWriter(path) replaces any existing file, so only the latest
                    // outcome remains. Any write error is swallowed, leaving exitcode as the only
                    // report.
                    using (StreamWriter streamWriter = new StreamWriter(strOutputFileName))
                    {
                        streamWriter.WriteLine(iErrorCode.ToString());
                        streamWriter.WriteLine(strErrorDescription);
                    }
                }
                catch (Exception) { }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
    }
}
