using System;

namespace BeltaVan
{
    /// <summary>
    /// The command line's output: lines go to the console only when ShowToVideo is set.
    /// </summary>
    public static class CmdConsole
    {
        public static bool ShowToVideo { get; set; }

        /// <summary>
        /// bLog also writes the line to the log.
        /// </summary>
        public static void WriteToConsoleString(string strText, bool bLog)
        {
            if (bLog)
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, strText);
            if (ShowToVideo)
                Console.WriteLine(strText);
        }

        public static void WriteToConsoleStrings(string[] strTexts, bool bLog)
        {
            foreach (string strText in strTexts)
                WriteToConsoleString(strText, bLog);
        }

        /// <summary>
        /// Ends the output: what was written reaches the console before the program goes on.
        /// </summary>
        public static void EndConsole()
        {
            if (ShowToVideo)
                Console.Out.Flush();
        }
    }
}
