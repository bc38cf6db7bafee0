/*
 * Inspects the Windows print setup through the registry and INF files: it checks that a driver's
 * INF and its installed registry entry name the expected manufacturer, reads a driver's hardware
 * ID tail and INF path, and lists print processors whose DLL is in a known set. The three
 * driver-lookup methods each build the same key under Consts.PRINTERDRIVERKEY, picking the x64 or
 * x86 environment from the OS bitness. DeleteUnusedCEPrintProcessor combines EnumPrintProcessors
 * with the printer list to remove processors no printer references.
 */
using System;
using System.IO;
using System.Collections.Generic;
using FileOperations = System.IO.File;
using Microsoft.Win32;
using BeltaVan.Operations;

namespace BeltaVan
{
    internal partial class CommonSystemFunctions
    {
        /// <summary>
        /// Checks if inf file contains company name and driver name
        /// </summary>
        /// <param name="szInfPath">Inf Path</param>
        /// <param name="strDriverName">Driver Name</param>
        /// <param name="strCompanyName">Company Name</param>
        /// <returns>If company name and driver name is correct returns true otherwise false</returns>
        public bool IsInfPrinterDriverNameCompanyCorrect(string szInfPath, string strDriverName, string strCompanyName)
        {
            string szCompanyNameSectionPrint;

            // The INF must load and pass every check below in order; any failed step returns false
            // at once.
            InfParser Inf = new InfParser();

            if (!Inf.LoadInf(szInfPath))
                return false;

            // The Manufacturer key is the company wrapped in percent signs, e.g. company "Acme"
            // looks up key "%Acme%" in the [Manufacturer] section.
            if (!Inf.KeyExists("Manufacturer", "%" + strCompanyName + "%"))
            {
                return false;
            }

            szCompanyNameSectionPrint = Inf.GetValue("Manufacturer", "%" + strCompanyName + "%");

            if (szCompanyNameSectionPrint == null)
                return false;

            // The match is case-insensitive and needs the driver name in double quotes, so driver
            // "Acme Laser" matches a value containing "acme laser" in quotes but not a bare acme
            // laser.
            if (!szCompanyNameSectionPrint.ToUpper().Contains("\"" + strDriverName.ToUpper() + "\""))
                return false;

            // After the manufacturer entry matches, the parser's KeyExistsContains must also
            // succeed for the driver name before the INF is accepted.
            if (!Inf.KeyExistsContains(strDriverName))
                return false;

            return true;
        }

        /// <summary>
        /// Checks if Printer Driver Name Companyt is correct
        /// </summary>
        /// <param name="szDriverName">Driver Name</param>
        /// <param name="strCompanyName">Company Name</param>
        /// <returns>If company name is correct return true otherwise false</returns>
        public bool IsPrinterDriverCompanyCorrect(string szDriverName, string strCompanyName)
        {
            string szDriverRegKey;
            string szManufacturer = null;

            szDriverRegKey = Consts.PRINTERDRIVERKEY + @"\Environments\";

            // Only the company is checked for null here; a null driver name just appends nothing
            // to the key path.
            if (strCompanyName == null)
                return false;

            if (OSManager.GetSystemVersion().Is64Bit)
                szDriverRegKey += @"Windows x64\Drivers\";
            else
                szDriverRegKey += @"Windows NT x86\Drivers\";

            szDriverRegKey += @"Version-3\" + szDriverName;

            try
            {
                // Registry.GetValue returns null when the key is missing; a non-string value makes
                // the cast throw, and that exception, like any other from the lookup, is swallowed
                // and leaves szManufacturer null.
                szManufacturer = (string)Registry.GetValue(szDriverRegKey, Consts.MANUFACTURERVALUENAME, null);
            }
            catch (Exception)
            { }

            if (szManufacturer == null)
                return false;

            // Values shorter than two characters are treated as absent.
            if (szManufacturer.Length < 2)
                return false;

            // Accepts any manufacturer that contains the company name as a case-insensitive
            // substring.
            if (szManufacturer.ToUpper().IndexOf(strCompanyName.ToUpper()) == -1)
                return false;

            return true;
        }

        /// <summary>
        /// Gets Driver Vid Pid
        /// </summary>
        /// <param name="szDriverName">Driver Name</param>
        /// <returns>Driver VID and PID</returns>
        public string GetDriverVidPid(string szDriverName)
        {
            string szDriverVidPidRegKey;
            string szDriverVidPidValue = null;
            string strVidPid = null;
            string[] szEnumeratedDriverRegkeyValuesArr = null;

            szDriverVidPidRegKey = Consts.PRINTERDRIVERKEY + @"\Environments\";

            if (szDriverName == null)
                return null;

            if (OSManager.GetSystemVersion().Is64Bit)
                szDriverVidPidRegKey += @"Windows x64\Drivers\";
            else
                szDriverVidPidRegKey += @"Windows NT x86\Drivers\";

            szDriverVidPidRegKey += @"Version-3\" + szDriverName;

            try
            {
                // Same lookup path as IsPrinterDriverCompanyCorrect; a hardware ID stored as
                // anything but a single string ends in the catch and yields null.
                szDriverVidPidValue = (string)Registry.GetValue(szDriverVidPidRegKey, Consts.HARDWAREIDVALUENAME, null);
            }
            catch (Exception)
            { }

            if (szDriverVidPidValue == null)
                return null;

            if (szDriverVidPidValue.Length < 2)
                return null;

            // The ID must split on backslashes into exactly two parts, and only the second is
            // returned: "ABC\DEF" gives "DEF", while "ABC\DEF\GHI" or a value with no backslash
            // gives null.
            szEnumeratedDriverRegkeyValuesArr = szDriverVidPidValue.Split(new char[] { '\\' });

            if (szEnumeratedDriverRegkeyValuesArr.Length != 2)
                return null;

            strVidPid = szEnumeratedDriverRegkeyValuesArr[1];

            return strVidPid;
        }

        /// <summary>
        /// Gets The Driver Inf Path
        /// </summary>
        /// <param name="szDriverName">Driver Name</param>
        /// <returns>Driver Inf Path</returns>
        public string GetDriverInfPath(string szDriverName)
        {
            string szDriverInfPathRegKey;
            string szDriverInfName = null;

            szDriverInfPathRegKey = Consts.PRINTERDRIVERKEY + @"\Environments\";

            if (szDriverName == null)
                return null;

            if (OSManager.GetSystemVersion().Is64Bit)
                szDriverInfPathRegKey += @"Windows x64\Drivers\";
            else
                szDriverInfPathRegKey += @"Windows NT x86\Drivers\";

            szDriverInfPathRegKey += @"Version-3\" + szDriverName;

            try
            {
                // Returns the stored INF value as read, with no file-existence check; null or
                // fewer than two characters give null.
                szDriverInfName = (string)Registry.GetValue(szDriverInfPathRegKey, Consts.INFPATHVALUENAME, null);
            }
            catch (Exception)
            { }

            if (szDriverInfName == null)
                return null;

            if (szDriverInfName.Length < 2)
                return null;

            return szDriverInfName;
        }

        /// <summary>
        /// Enums the printprocessors
        /// </summary>
        /// <returns>Enumerated print processors</returns>
        public PrintProcessorInformations[] EnumPrintProcessors()
        {
            string szPrintProcessorsKey;
            RegistryKey RegPrintProcessorKey;
            string[] szEnumeratedPrintProcessors;
            int iPrintProcessorCounter;
            string szCurrentPrintProcessor;
            bool bIsPrintProcessorCorrect;
            int iPrintProcessorFilesCounter;
            PrintProcessorInformations stPrintProcessorInformation;
            List<PrintProcessorInformations> lstPrintProcessors = new List<PrintProcessorInformations>();

            // The processor key is chosen by OS bitness, matching the environment choice used for
            // driver lookups.
            if (OSManager.GetSystemVersion().Is64Bit)
                szPrintProcessorsKey = Consts.WIN64PRINTPROCESSORKEY;
            else
                szPrintProcessorsKey = Consts.WIN32PRINTPROCESSORKEY;

            RegPrintProcessorKey = Registry.LocalMachine.OpenSubKey(szPrintProcessorsKey);
            // Subkey names are the processor names; the key is closed before the loop and each
            // child is reopened by full path.
            szEnumeratedPrintProcessors = RegPrintProcessorKey.GetSubKeyNames();

            RegPrintProcessorKey.Close();

            for (iPrintProcessorCounter = 0; iPrintProcessorCounter < szEnumeratedPrintProcessors.Length; iPrintProcessorCounter++)
            {
                RegPrintProcessorKey = Registry.LocalMachine.OpenSubKey(szPrintProcessorsKey + @"\" + szEnumeratedPrintProcessors[iPrintProcessorCounter]);

                // A missing driver-file value reads as empty and the processor is skipped.
                szCurrentPrintProcessor = (string)RegPrintProcessorKey.GetValue(Consts.PRINTPROCESSORDRIVERFILENAME, string.Empty);

                RegPrintProcessorKey.Close();

                if (szCurrentPrintProcessor.Length == 0)
                    continue;

                bIsPrintProcessorCorrect = false;

                // Keeps a processor only when its DLL name equals an entry of
                // Consts.PRINTPROCESSORSFILES ignoring case, so the result order follows the
                // registry subkey order.
                for (iPrintProcessorFilesCounter = 0; iPrintProcessorFilesCounter < Consts.PRINTPROCESSORSFILES.Length; iPrintProcessorFilesCounter++)
                {
                    if (Consts.PRINTPROCESSORSFILES[iPrintProcessorFilesCounter].ToUpper().CompareTo(szCurrentPrintProcessor.ToUpper()) == 0)
                    {
                        bIsPrintProcessorCorrect = true;

                        break;
                    }
                }

                if (bIsPrintProcessorCorrect)
                {
                    stPrintProcessorInformation = new PrintProcessorInformations();

                    stPrintProcessorInformation.PrintProcessorName = szEnumeratedPrintProcessors[iPrintProcessorCounter];
                    stPrintProcessorInformation.PrintProcessorDll = szCurrentPrintProcessor;

                    lstPrintProcessors.Add(stPrintProcessorInformation);
                }
            }

            return lstPrintProcessors.ToArray();
        }

        /// <summary>
        /// Deletes unused print processors
        /// </summary>
        /// <returns>If deleted or not exists return true otherwise false</returns>
        private bool DeleteUnusedCEPrintProcessor()
        {
            bool bPrintProcessorDeleted;
            // Only processors returned by EnumPrintProcessors are candidates, so processors with
            // other DLLs are never removed here.
            PrintProcessorInformations[] stInstalledPrintProcessors = EnumPrintProcessors();
            PrinterInformations[] stInstalledPrinters;
            int iPrintProcessorCounter;
            bool bIsPrintProcessorUsedByPrinter;
            int iInstalledPrinterCounter;

            // With no candidates it returns true without enumerating printers or restarting the
            // spooler.
            if (stInstalledPrintProcessors.Length == 0)
                return true;

            // The printer list is taken before the spooler restart and is used unchanged for every
            // comparison below.
            stInstalledPrinters = EnumPrinter();

            Multilang.ServiceManager.RestartService(Consts.SPOOLER_SERVICE, 2000);
            
            for (iPrintProcessorCounter = 0; iPrintProcessorCounter < stInstalledPrintProcessors.Length; iPrintProcessorCounter++)
            {
                bIsPrintProcessorUsedByPrinter = false;

                for (iInstalledPrinterCounter = 0; iInstalledPrinterCounter < stInstalledPrinters.Length; iInstalledPrinterCounter++)
                {
                    // A processor counts as used when any printer's PrintProcessor name equals it
                    // ignoring case.
                    if (stInstalledPrintProcessors[iPrintProcessorCounter].PrintProcessorName.ToUpper().CompareTo(stInstalledPrinters[iInstalledPrinterCounter].PrintProcessor.ToUpper()) == 0)
                    {
                        bIsPrintProcessorUsedByPrinter = true;

                        break;
                    }
                }

                if (bIsPrintProcessorUsedByPrinter == false)
                {
                    // Deletion passes both the processor name and its DLL recorded during
                    // enumeration.
                    bPrintProcessorDeleted = DeletePrintProcessor(
                        stInstalledPrintProcessors[iPrintProcessorCounter].PrintProcessorName,
                        stInstalledPrintProcessors[iPrintProcessorCounter].PrintProcessorDll);

                    // The first failed deletion stops the loop and returns false; processors
                    // already deleted earlier in the loop stay deleted.
                    if (bPrintProcessorDeleted == false)
                    {
                        LogOperations.Write("Unused Print Processors : " + stInstalledPrintProcessors[iPrintProcessorCounter].PrintProcessorName + " deleted.");

                        return false;
                    }
                }
            }

            // Reached when every unused candidate was deleted or every candidate is in use.
            return true;
        }
    }
}
