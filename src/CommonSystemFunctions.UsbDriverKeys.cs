/*
 * Removes printer-related software and USB device registrations from Windows and reads a printer's
 * device instance ID through WMI. DeletePrintProcessor unregisters a print processor with the
 * spooler and deletes its DLL from the spooler's print processor directory. CleanEnumUsbDriverKeys
 * takes the VID/PID of a named driver, matches it against USB enum registry key names and passes
 * the matches to DeleteAllDeviceWithVidPidList. That method walks every device through SetupAPI
 * and uninstalls each USB device whose instance ID contains a matching key. Progress and outcomes
 * are written to Log and LogOperations.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using BeltaVan.Operations;
using BeltaVan.Windows;
using Microsoft.Win32;

namespace BeltaVan
{
    partial class CommonSystemFunctions
    {
        /// <summary>
        /// Returns true when the spooler unregistration and the DLL deletion both succeed, or when
        /// the processor counts as not installed (error 1798 or DLL absent). Returns false for an
        /// empty name, an empty directory, a path outside prtprocs, or any other failure.
        /// </summary>
        public bool DeletePrintProcessor(String strPrintProcessorName, String strPrintProcessorDll)
        {
            bool bFileDeleted = false, bNotInstalled = false;
            String strTemp;
            int intResult, intLastError, intBufferSize;

            if (String.IsNullOrEmpty(strPrintProcessorName))
            {
                return false;
            }

            // ########## Remove Print Processor ##########
            intResult = Win32.DeletePrintProcessor(null, null, strPrintProcessorName);
            // A zero result means the spooler call failed. Only error 1798 is treated as harmless
            // here.
            if (intResult == 0)
            {
                intLastError = Marshal.GetLastWin32Error();
                if (intLastError == 1798)
                {
                    // ERROR_UNKNOWN_PRINTPROCESSOR : print processor is not registered
                    bNotInstalled = true;
                }
            }

            StringBuilder szOutputText = new StringBuilder();
            // The capacity matches the 1024 passed to GetPrintProcessorDirectory below. Its return
            // value is ignored, so an empty string is the only failure signal checked.
            szOutputText.EnsureCapacity(1024);

            intBufferSize = 0;

            Win32.GetPrintProcessorDirectory(null, null, 1, szOutputText, 1024, ref intBufferSize);

            strTemp = szOutputText.ToString();

            // The path is built before the emptiness check, but it is never used when that check
            // returns.
            String strPrintProcessorFullPath = strTemp + '\\' + strPrintProcessorDll;

            if (strTemp.Length <= 0)
            {
                return false;
            }

            // Deletion is limited to the spooler's processor folder. For example, a directory
            // ending in \spool\prtprocs\x64 gives ...\prtprocs\x64\name.dll, which passes.
            if (strPrintProcessorFullPath.IndexOf("\\prtprocs\\") == -1)
            {
                return false;
            }

            if (File.Exists(strPrintProcessorFullPath))
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "File.Delete(" + strPrintProcessorFullPath + ")");
                try
                {
                    File.Delete(strPrintProcessorFullPath);
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, strPrintProcessorFullPath + " deleted");
                    bFileDeleted = true;
                }
                catch (System.Exception)
                {
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, "Unable to delete " + strPrintProcessorFullPath + " : exception");
                    bFileDeleted = false;
                }
            }
            else
            {
                // A missing DLL is treated the same as an unregistered processor, so the method
                // still reports success.
                bNotInstalled = true;
            }

            // Success here needs both steps. If the file was deleted but the spooler call failed,
            // the result falls through to the not-installed check or to false.
            if (bFileDeleted == true && intResult != 0)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Remove printer processor OK");
                LogOperations.Write("Process " + strPrintProcessorFullPath + " removed");
                return true;
            }

            if (bNotInstalled == true)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Printer processor not installed");
                return true;
            }

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, "Unable to remove printer processor " + strPrintProcessorName);
            return false;
        }

        /// <summary>
        /// Always returns true. Failures inside the second enumeration pass are caught and
        /// discarded.
        /// </summary>
        public bool CleanUsbDeviceInstalledNotUsed(WaitingWindow ww)
        {
            string[] arrayContainerId = EnumDevicesContainerIDs();
            // The filtering order narrows the list: first all container IDs, then those used by
            // printers are dropped, then those used by other devices.
            arrayContainerId = RemoveUsedContainerIDsByPrinters(arrayContainerId);
            arrayContainerId = RemoveUsedContainerIDsNotPrinters(arrayContainerId);

            // The first call, with no window and false, is used only as a non-null check. The
            // second call, with the waiting window and true, runs only when the first call
            // returned a list, and its result is discarded.
            DeviceContainersInformations[] arrayDCI = EnumDevicesFromContainerID(arrayContainerId, null, false);

            if (arrayDCI != null)
            {
                try
                {
                    EnumDevicesFromContainerID(arrayContainerId, ww, true);
                }
                catch (OperationException)
                {

                }
                catch (Exception)
                {

                }
            }

            return true;
        }

        /// <summary>
        /// Always returns true, including when no driver matches or no USB enum keys exist. A null
        /// pdi or strDriverName throws.
        /// </summary>
        public bool CleanEnumUsbDriverKeys(PrinterDriverInformations[] pdi, String strDriverName)
        {
            int i;
            List<String> listOfEnumKeysUsed, listOfEnumKeysToRemove;
            String szVidPid, enumKey;

            szVidPid = null;
            String path = @"SYSTEM\CurrentControlSet\Enum\USB";
            // The path is passed by reference, but it is not read again after this call.
            String[] arrayEnumKeys = EnumUSBRegistryDevices(ref path);
            // Names are trimmed and compared with a culture-sensitive CompareTo. If several
            // records match, the last one's VID/PID is used.
            for (i = 0; i < pdi.Length; i++)
            {
                if (pdi[i].DriverName.Trim().CompareTo(strDriverName.Trim()) == 0)
                {
                    szVidPid = pdi[i].DriverVidPid.Trim();
                }
            }

            if (szVidPid == null)
            {
                return true;
            }

            if (arrayEnumKeys.Length == 0)
            {
                return true;
            }

            // Build list of enum keys used by the driver
            listOfEnumKeysUsed = new List<String>();
            // For a VID/PID of VID_1234&PID_5678, the candidates are that key,
            // VID_1234&PID_5678&Col01, VID_1234&PID_5678\0000 and VID_1234&PID_5678\0000&Col01.
            listOfEnumKeysUsed.Add(szVidPid);
            listOfEnumKeysUsed.Add(szVidPid + "&Col01");
            listOfEnumKeysUsed.Add(szVidPid + @"\0000");
            listOfEnumKeysUsed.Add(szVidPid + @"\0000" + "&Col01");

            // Build list of existing enum keys matching the driver
            listOfEnumKeysToRemove = new List<String>();
            for (i = 0; i < arrayEnumKeys.Length; i++)
            {
                enumKey = arrayEnumKeys[i].Trim();
                // Matching is an exact, case-sensitive comparison of the trimmed key against the
                // four candidates.
                if (Array.IndexOf(listOfEnumKeysUsed.ToArray(), enumKey) != -1)
                {
                    listOfEnumKeysToRemove.Add(enumKey);
                }
            }

            // An empty list is allowed, because the callee returns at once.
            DeleteAllDeviceWithVidPidList(listOfEnumKeysToRemove.ToArray());

            return true;

        }

        /// <summary>
        /// - Use a list of search pattern to match matching PnP device id
        /// - Remove device
        /// </summary>
        public void DeleteAllDeviceWithVidPidList(String[] arrayDeviceToRemove)
        {
            // Each pass builds a fresh device list across all classes and enumerates devices by
            // index until SetupDiEnumDeviceInfo fails. Every USB\ instance ID is tested against
            // the removal keys.
            IntPtr hDevInfo;
            IntPtr pDriverID;
            IntPtr pPnPDeviceID;
            Guid classGuid;
            List<string> listOfSerials;
            bool bTryAgain;
            bool bFoundDeleted;
            char[] szSplitArray = new char[1];
            szSplitArray[0] = '\\';

            // StringToHGlobalAuto(null) yields IntPtr.Zero, so no enumerator filter is applied.
            pDriverID = Marshal.StringToHGlobalAuto(null);
            classGuid = Guid.Empty;

            hDevInfo = IntPtr.Zero;

            bTryAgain = false;
            bFoundDeleted = false;
            listOfSerials = new List<string>();

            if (arrayDeviceToRemove.Length == 0)
            {
                return;
            }

            for (int iToRemove = 0; iToRemove < arrayDeviceToRemove.Length; iToRemove++)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Delete with USBProdStr = " + arrayDeviceToRemove[iToRemove].Trim());
            }

            // After any successful uninstall the pass stops and a new device list is fetched.
            // Passes repeat until one finishes without removing anything. A device whose uninstall
            // fails does not cause another pass.
            do
            {
                try
                {
                    hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, pDriverID, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);

                    Win32.SP_DEVINFO_DATA data = new Win32.SP_DEVINFO_DATA();
                    data.cbSize = (uint)Marshal.SizeOf(data);

                    /* ENUM devices */
                    for (int iOnEnum = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, (uint)iOnEnum, ref data); iOnEnum++)
                    {
                        bFoundDeleted = false;
                        bTryAgain = false;

                        int intArraySizes = 0;
                        // The 259-character string sets both the native buffer size and the length
                        // passed to SetupDiGetDeviceInstanceId.
                        String szPnPDeviceID = new String('0', 259);

                        pPnPDeviceID = Marshal.StringToHGlobalAuto(szPnPDeviceID);
                        if (!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref data, pPnPDeviceID, szPnPDeviceID.Length, ref intArraySizes))
                        {
                            Marshal.FreeHGlobal(pPnPDeviceID);
                            continue;
                        }

                        szPnPDeviceID = Marshal.PtrToStringAuto(pPnPDeviceID);
                        Marshal.FreeHGlobal(pPnPDeviceID);
                        // Only devices enumerated under the USB bus are considered.
                        if (!szPnPDeviceID.StartsWith(@"USB\"))
                        {
                            continue;
                        }

                        /* Search in deletable list */
                        for (int iToRemove = 0; iToRemove < arrayDeviceToRemove.Length; iToRemove++)
                        {
                            // Wrapping the key in backslashes makes it match a whole middle
                            // segment. For example, USB\VID_053D&PID_1017\E00000000100 contains
                            // \VID_053D&PID_1017\, but not a partial key such as \VID_053D\.
                            String szPattern = "\\" + arrayDeviceToRemove[iToRemove].Trim() + "\\";

                            if (szPnPDeviceID.IndexOf(szPattern) == -1)
                            {
                                continue;
                            }

                            /*  subKeys[0]  =   USB
                             *  subKeys[1]  =   VID_053D&PID_1017
                             *  subKeys[2]  =   E00000000100
                             */
                            try
                            {
                                // An ID with fewer than three segments makes the index throw. The
                                // exception is ignored, so removal still goes ahead.
                                listOfSerials.Add(szPnPDeviceID.Split(szSplitArray)[2]);
                            }
                            catch (System.Exception)
                            {
                            }

                            int intPos;
                            String szVid, szPid;
                            // For VID_053D&PID_1017 this gives VID 053D and PID 1017. These values
                            // are used only in the log line.
                            intPos = szPnPDeviceID.IndexOf("VID_");
                            szVid = szPnPDeviceID.Substring(intPos + "VID_".Length, 4).Trim();
                            intPos = szPnPDeviceID.IndexOf("PID_");
                            szPid = szPnPDeviceID.Substring(intPos + "PID_".Length, 4).Trim();

                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Remove PnPDeviceID = " + szPnPDeviceID + " VID = " + szVid + " PID = " + szPid);
                            bool bStatus;
                            int iErr;
                            bStatus = Win32.DiUninstallDevice(IntPtr.Zero, hDevInfo, ref data, 0, IntPtr.Zero);

                            // The error code is read right after the uninstall call, before the
                            // logging calls that follow.
                            iErr = Marshal.GetLastWin32Error();
                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Remove PnPDeviceID = " + szPnPDeviceID + " with status = " + bStatus);

                            if (bStatus)
                            {
                                LogOperations.Write("Removed : " + szPnPDeviceID + "");
                            }
                            else
                            {
                                LogOperations.Write("Unable to remove : " + szPnPDeviceID + "");
                            }

                            // The first successful uninstall ends the pattern loop and, through
                            // bFoundDeleted, the current enumeration pass.
                            if (bStatus)
                            {
                                bFoundDeleted = true;
                                break;
                            }

                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, "Error = " + iErr);
                        }

                        if (bFoundDeleted)
                        {
                            bTryAgain = true;
                            break;
                        }
                    }
                }
                finally
                {
                    // The list is released in finally, so it is freed when a pass ends normally,
                    // restarts, or throws.
                    Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
                }
            } while (bTryAgain);
        }

        /**
        Escape a value to be used inside a quoted WQL string
        */
        protected static string EscapeWqlString( string szValue )
        {
            // Null is returned unchanged.
            if( szValue == null )
                return ( szValue );

            // Backslashes are doubled before quotes are escaped, so the backslash added before
            // each quote is not doubled again. For example, a'b\c becomes a\'b\\c.
            return ( szValue.Replace( "\\", "\\\\" ).Replace( "'", "\\'" ) );
        }

        public string GetDeviceInstanceId(string szPrinterName)
        {
            String szDeviceInstanceId = null;

            if (szPrinterName == null)
            {
                return null;
            }

            // The name is matched exactly inside a quoted WQL literal. If several printers are
            // returned, the last PNPDeviceID read wins.
            String szQuery = String.Format("select * from Win32_Printer where Name='{0}'", EscapeWqlString(szPrinterName));
            try
            {
                // A missing printer, a missing value or a failed query all end as null.
                foreach (ManagementObject mo in new ManagementObjectSearcher(new ManagementScope(Consts.WMI_ROOT_CIMV2, new ConnectionOptions()), new SelectQuery(szQuery)).Get())
                    szDeviceInstanceId = (string)mo["PNPDeviceID"];
            }
            catch (System.Exception)
            {
            }

            if (szDeviceInstanceId == null)
            {
                return null;
            }

            // Values shorter than two characters, such as an empty string, are treated as absent.
            if (szDeviceInstanceId.Length < 2)
            {
                return null;
            }

            return szDeviceInstanceId;
        }

    }
}
