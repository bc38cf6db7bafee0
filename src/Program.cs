using System;
using System.Windows.Forms;

namespace BeltaVan
{
    static class Program
    {
        /// <summary>
        /// A help switch prints the help; an operation switch runs the operation and ends with its
        /// code (0 done, 1 name missing, 2 printer not found, 3 driver not found); otherwise the
        /// main window opens.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            int exitcode = 0;

            CommandLineVars.Init();
            SetLogPaths();

            try
            {
                if (ManageCommandLine.IsCmdLineOnlyParam(args))
                {
                    CmdConsole.ShowToVideo = true;
                    CmdConsole.WriteToConsoleStrings(ManageCommandLine.GetHelpMessage(ManageCommandLine.IsHelpParam(args, true)), false);
                    CmdConsole.EndConsole();
                    return 0;
                }

                if (ManageCommandLine.GestCommandLineParams(args, ref exitcode))
                    return exitcode;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
                return 0;
            }
            finally
            {
                Log.Close();
                LogOperations.Close();
            }
        }

        /// <summary>
        /// The log goes to Documents\Custom\DriverManager\Logs, beside the settings'
        /// SOFTWARE\Custom\DriverManager registry key.
        /// </summary>
        internal static void SetLogPaths()
        {
            Log.PATHCUSTOM = @"\Custom";
            Log.PATHAPP = @"\DriverManager";
            Log.PATHLOG = @"\Logs";
            Log.FILENAME = "BeltaVan.log";
            Log.FILENAME_LOB = "BeltaVan_lob.log";
        }
    }
}
