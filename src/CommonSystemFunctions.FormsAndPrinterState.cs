/*
 * Manages form entries kept under the application's folder in HKEY_LOCAL_MACHINE\SOFTWARE and
 * reads printer state through Win32 spooler and window calls. CleanUnUsedForms drives the main
 * path: it takes the complete form list, drops every form that an enumerated printer references,
 * keeps only forms whose registry entry holds product data (IsFormCompanyCorrect), deletes the
 * rest with DeleteFormFromRegistry and then restarts the spooler service. IsPrinterOnLine and
 * GetNumberOfDocInQueue share one sequence: open the printer, ask GetPrinter for the level 2
 * buffer size, allocate it, read PRINTER_INFO_2, then free the buffer and close the handle. The
 * remaining methods search visible window titles, clear per-user printer values and inspect INF
 * driver files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ServiceProcess;

using BeltaVan.OperationForms;
using BeltaVan.Operations;
using System.Data;


namespace BeltaVan
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.ServiceProcess;
    
    using BeltaVan.OperationForms;
    using BeltaVan.Operations;
    using System.Data;
    
    internal partial class CommonSystemFunctions
    {
        /// <summary>
        /// Delete form in Registry
        /// HKEY_LOCAL_MACHINE\SOFTWARE\BeltaVan
        /// </summary>
        /// <param name="strFormName"></param>
        /// <returns></returns>
        public bool DeleteFormFromRegistry(string strFormName)
        {
            // Opened writable because both deletions below modify it; a form may be stored as a
            // subkey or as a value of the same name, so each is tried on its own.
            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + RegistryKeys.FOLDER_PROJECT_NAME, true);

            try
            {
                // DeleteSubKey throws when the subkey is missing or still has child subkeys; both
                // cases land in the catch and are logged as "not found".
                key.DeleteSubKey(strFormName);
                LogOperations.Write("CommonSystemFunctions::DeleteFormFromRegistry: '" + strFormName + "' ,found and deleted.");
            }
            catch (Exception ex)
            {
                LogOperations.Write("CommonSystemFunctions::DeleteFormFromRegistry: '" + strFormName + "' ,not found, cannot delete.");
            }

            // A separate try block, so a missing subkey does not stop the value deletion from
            // being attempted.
            try
            {
                // DeleteValue throws ArgumentException when no value of that name exists, which is
                // logged the same way.
                key.DeleteValue(strFormName);
                LogOperations.Write("CommonSystemFunctions::DeleteFormFromRegistry: '" + strFormName + "' ,found and deleted.");
            }
            catch (Exception ex)
            {
                LogOperations.Write("CommonSystemFunctions::DeleteFormFromRegistry: '" + strFormName + "' ,not found, cannot delete.");
            }

            key.Close();
            // The result is always true; whether anything was removed is recorded only in the log.
            return true;
        }

        /// <summary>
        /// Check that the form has product data in Registry
        /// HKEY_LOCAL_MACHINE\SOFTWARE\BeltaVan
        /// </summary>
        /// <param name="szFormName"></param>
        /// <param name="strCompanyName"></param>
        /// <returns></returns>
        public bool IsFormCompanyCorrect(string szFormName, string strCompanyName)
        {
            // A null company name or an empty form name returns false before the registry is read.
            if (strCompanyName == null)
                return false;

            if (string.IsNullOrEmpty(szFormName))
                return false;

            // Get path of Form
            string szFormToCheck = "HKEY_LOCAL_MACHINE\\SOFTWARE\\" + RegistryKeys.FOLDER_PROJECT_NAME + "\\" + szFormName;

            byte[] data = null;

            // GetValue returns null when the key is absent, and the byte[] cast throws if the
            // value is not binary; that exception is swallowed, so both cases leave data null.
            try
            {
                // Get value in registry
                data = (byte[])Registry.GetValue(szFormToCheck, RegistryKeys.FOLDER_PRODUCT_NAME, null);
            }
            catch (Exception ex)
            {
            }

            // If data can't be read, abort
            if (data == null)
            {
                return false;
            }

            // If data length is < 2, abort
            if (data.Length < 2)
            {
                // A value shorter than two bytes counts as no product data, e.g. a one-byte value
                // returns false.
                return false;
            }

            // Any binary value of two or more bytes passes; strCompanyName takes part only in the
            // null check above.
            return true;
        }



        /// <summary>
        /// Delete forms in Registry that no printer uses
        /// HKEY_LOCAL_MACHINE\SOFTWARE\BeltaVan
        /// </summary>
        /// <returns></returns>
        public bool CleanUnUsedForms()
        {
            // Copied into a List so entries can be removed while the two filters below run.
            List<string> szFormFiles = new List<string>();
            szFormFiles.AddRange(GetCompleteFormList());

            // Get forms referenced by printers
            List<string> szReferencedForms = new List<string>();
            PrinterInformations[] printerinfo = EnumPrinter();

            // Get Local printers to be processed one by one
            for (int i = 0; i < printerinfo.Length; i++)
            {
                // Printers that report no forms add nothing to the referenced list.
                if (printerinfo[i].Forms != null)
                {
                    szReferencedForms.AddRange(printerinfo[i].Forms);
                }
            }

            // For each form
            for (int i = 0; i < szFormFiles.Count; i++)
            {
                string szTemp = szFormFiles[i];

                for (int j = 0; j < szReferencedForms.Count; j++)
                {
                    string szTemp1 = szReferencedForms[j];

                    // Names are compared case-insensitively; on a match the form is removed and i
                    // is stepped back so the element shifted into slot i is not skipped, e.g.
                    // forms [A,B,C] with reference "b" removes B at i=1, i becomes 0 and the loop
                    // resumes at C. One match is enough, hence the break.
                    if (szTemp.ToLowerInvariant().CompareTo(szTemp1.ToLowerInvariant()) == 0)
                    {
                        szFormFiles.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }

            // Second filter: forms without product data in the registry are kept out of the delete
            // list, using the same step-back on removal.
            for (int i = 0; i < szFormFiles.Count; i++)
            {
                string szTemp = szFormFiles[i];
                if (IsFormCompanyCorrect(szTemp, Consts.COMPANY_FORMS) == false)
                {
                    szFormFiles.RemoveAt(i);
                    i--;
                }
            }

            // Now manage all Forms to delete
            foreach (string szForm in szFormFiles)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "Process Form to be deleted: '" + szForm + "'");
                // The return value is not checked; failures show only in the log.
                DeleteFormFromRegistry(szForm);
            }

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "Restart Spooler to clean driver cache");
            // Runs once after the loop, even when no form was deleted.
            Multilang.ServiceManager.RestartService(Consts.SPOOLER_SERVICE, 2000);

            return true;
        }


        /// <summary>
        /// Find if a visible window showing the printer is opened
        /// </summary>
        /// <param name="strPrinterName"></param>
        /// <returns></returns>
        public bool IsWindowPrinterOpened(string strPrinterName)
        {
            int c = 0;
            StringBuilder sb = null;
            // Starts a walk over top-level windows that continues through GW_HWNDNEXT until a null
            // handle.
            IntPtr hWnd = Win32.FindWindow(null, null);

            do
            {
                // The length excludes the terminating null, so one is added to size the buffer; c
                // > 1 therefore means the title has at least one character.
                c = Win32.GetWindowTextLength(hWnd);
                c++;
                if (c > 1)
                {
                    if (Win32.IsWindowVisible(hWnd))
                    {
                        sb = new StringBuilder(c);
                        Win32.GetWindowText(hWnd, sb, c);
                        if (string.IsNullOrEmpty(sb.ToString()) == false)
                        {
                            // Case-insensitive substring match, e.g. a visible title "Printer
                            // Queue - Office Laser" matches "office laser"; an empty printer name
                            // matches the first visible window that has a title.
                            if (sb.ToString().ToLowerInvariant().Contains(strPrinterName.ToLowerInvariant()))
                            {
                                return true;
                            }
                        }
                    }
                }
                hWnd = Win32.GetWindow(hWnd, Win32.GW_HWNDNEXT);
            }
            while (hWnd != IntPtr.Zero);
            hWnd = IntPtr.Zero;
            return false;
        }


        /// <summary>
        /// Reports a printer as online unless its PRINTER_INFO_2 attributes carry the work-offline
        /// flag; a printer that cannot be opened, a null allocation or any exception gives false,
        /// and the status field is only logged.
        /// </summary>
        public bool IsPrinterOnLine(String szPrinterName)
        {
            Win32.PRINTER_DEFAULTS printerDefaults = new Win32.PRINTER_DEFAULTS();
            IntPtr hPrinter = new IntPtr();
            IntPtr pAllInfo = new IntPtr();
            Win32.PRINTER_INFO_2 info;
            int cbNeeded = 0;
            bool bOnline = false;

            try
            {
                // Use access is enough to read level 2 information.
                printerDefaults.DesiredAccess = Win32.PRINTER_ACCESS_USE;

                if (Win32.OpenPrinter(szPrinterName, out hPrinter, ref printerDefaults) != 0)
                {
                    // The first call passes no buffer and only fills cbNeeded with the size level
                    // 2 requires; the second call below fills the allocated buffer.
                    Win32.GetPrinter(hPrinter, 2, IntPtr.Zero, 0, out cbNeeded);
                    pAllInfo = Marshal.AllocHGlobal(cbNeeded);

                    if (pAllInfo == IntPtr.Zero)
                    {
                        Win32.ClosePrinter(hPrinter);
                        return false;
                    }

                    Win32.GetPrinter(hPrinter, 2, pAllInfo, cbNeeded, out cbNeeded);
                    // The structure is copied out of the unmanaged buffer here, before the buffer
                    // is freed further down.
                    info = (Win32.PRINTER_INFO_2)Marshal.PtrToStructure(pAllInfo, typeof(Win32.PRINTER_INFO_2));

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, " Printer Attrib: " + info.Attributes);
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, " Printer status: " + info.Status);

                    // Only the offline attribute bit decides the result; a printer with that bit
                    // set reports false whatever its status value is.
                    if ((info.Attributes & Win32.PRINTER_ATTRIBUTE_WORK_OFFLINE) != 0)
                    {
                        bOnline = false;
                    }
                    else
                    {
                        bOnline = true;
                    }

                    // The buffer is freed and the handle closed only after a successful read.
                    Marshal.FreeHGlobal(pAllInfo);
                    Win32.ClosePrinter(hPrinter);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ee)
            {
                // Any exception is logged with the printer name and treated as offline.
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, "CommonSystemFunctions::IsPrinterOnLine: Cannot open '" + szPrinterName + "'");
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, ee);
                return false;
            }

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Printer Online: '" + szPrinterName + "', is: " + bOnline);

            return bOnline;
        }

        /// <summary>
        /// Get number of waiting docs
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <returns></returns>
        public int GetNumberOfDocInQueue(string szPrinterName)
        {
            Win32.PRINTER_DEFAULTS printerDefaults = new Win32.PRINTER_DEFAULTS();
            IntPtr hPrinter = new IntPtr();
            IntPtr pAllInfo = new IntPtr();
            Win32.PRINTER_INFO_2 info;
            int cbNeeded = 0;

            int nNumbers = 0;

            try
            {
                printerDefaults.DesiredAccess = Win32.PRINTER_ACCESS_USE;

                // Same open, size, allocate and read sequence as IsPrinterOnLine.
                if (Win32.OpenPrinter(szPrinterName, out hPrinter, ref printerDefaults) != 0)
                {
                    Win32.GetPrinter(hPrinter, 2, IntPtr.Zero, 0, out cbNeeded);
                    pAllInfo = Marshal.AllocHGlobal(cbNeeded);

                    if (pAllInfo == IntPtr.Zero)
                    {
                        Win32.ClosePrinter(hPrinter);
                        // Returns 0 here and on every failure path, so an empty queue and an
                        // unreadable printer look the same to callers.
                        return 0;
                    }

                    Win32.GetPrinter(hPrinter, 2, pAllInfo, cbNeeded, out cbNeeded);
                    info = (Win32.PRINTER_INFO_2)Marshal.PtrToStructure(pAllInfo, typeof(Win32.PRINTER_INFO_2));
                    // cJobs is the count of jobs queued on the printer, cast to int.
                    nNumbers = (int)info.cJobs;

                    Marshal.FreeHGlobal(pAllInfo);
                    Win32.ClosePrinter(hPrinter);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ee)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, "UCOperationClean::GetNumberOfDocInQueue: Cannot open '" + szPrinterName + "'");
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, ee);
                return 0;
            }

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "ApplicationSwitch::GetNumberOfDocInQueue: '" + szPrinterName + "', " + nNumbers);

            return nNumbers;
        }


        /// <summary>
        /// Delete legacy user settings
        /// f.e. users who set a different language/keyboard for PC and print driver
        /// </summary>
        /// <param name="sPrinterName"></param>
        /// <returns></returns>
        public bool DeletePrinterUserSettings(string sPrinterName)
        {
            // Removes the three named values for the printer from every user's settings through
            // RegistryKeys; the result is always true.
            RegistryKeys.DeleteValueForAllUsers("DevMode", sPrinterName);
            RegistryKeys.DeleteValueForAllUsers("PrinterSettings", sPrinterName);
            RegistryKeys.DeleteValueForAllUsers("UNKNOWN_PRINTER_VALUE", sPrinterName);
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Deleted for printer: " + sPrinterName);
            return true;
        }


        /// <summary>
        /// checks if the INF driver relates to the company's printers
        /// </summary>
        /// <param name="szInfPath"></param>
        /// <param name="strCompanyName"></param>
        /// <returns></returns>
        public bool IsInfDriverCompanyCorrect(string szInfPath, string strCompanyName)
        {
            // Load Inf
            InfParser myINF = new InfParser();
            // An INF that cannot be loaded counts as not matching.
            if (myINF.LoadInf(szInfPath) == false)
            {
                return false;
            }

            // does the driver relate to an OUR printer
            if (myINF.KeyExists("Manufacturer", "%" + strCompanyName + "%"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// checks if driver is verified by our verified label
        /// </summary>
        /// <param name="szInfPath"></param>
        /// <param name="strCompanyName"></param>
        /// <returns></returns>
        public bool IsInfPrinterDriverCompanyCorrect(string szInfPath, string strCompanyName)
        {
            string strTemp;

            // Load Inf
            InfParser myINF = new InfParser();
            // The three checks below run in order, and the first that fails returns false.
            if (myINF.LoadInf(szInfPath) == false)
            {
                return false;
            }

            // does the driver relate to an OUR printer
            if (myINF.KeyExists("CopyFilesVerified", "%" + strCompanyName + "%") == false)
            {
                return false;
            }

            // does the driver has a catalog file
            strTemp = myINF.GetValue("Version", "CatalogFile");
            // A driver without a CatalogFile entry in the Version section is rejected.
            if (strTemp == null)
            {
                return false;
            }

            // if yes, is this catalog file refer or not to package_yyyymmdd.cat
            if (strTemp.ToLowerInvariant().Contains(RegistryKeys.PACKAGE_UDPATE_) == false)
            {
                return false;
            }
            return true;
        }
    }
}
