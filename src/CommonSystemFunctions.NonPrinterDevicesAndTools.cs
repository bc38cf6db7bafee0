/*
 * Enumerates devices through SetupAPI, clears temporary folders, and runs and checks an uninstall
 * command found in the registry. EnumUSBDevicesNotPrinter walks a SetupDi device list, filters
 * each instance id, and returns de-duplicated registry values read for the devices that pass.
 * IsPossibleDeleteFacilityTool decides from EnumPrintersDrivers and two current-user keys whether
 * removal is allowed, and DeleteFacilityTool runs the uninstaller and waits for it.
 * DevicesUsingService reads a count and then that many indexed values from one registry key. The
 * methods share no fields; they read only the Consts tables and the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using BeltaVan.Multilang;
using BeltaVan.OperationForms;
using BeltaVan.Operations;
using Microsoft.Win32;

namespace BeltaVan
{
    internal partial class CommonSystemFunctions
    {
        /// <summary>
        /// Returns one registry value per device that passes the filters, with duplicates removed.
        /// When bFilter is true, a device is kept only if its raw instance id contains an
        /// upper-cased entry of Consts.ENUMCESIGNS.
        /// </summary>
        public string[] EnumUSBDevicesNotPrinter(bool bFilter)
        {
            string enumerator = BaseMenuStrip.DecryptString(1852472246, 6, typeof(UCOperationClean.f), null);
            string strExcluded = BaseTabControlColor.DecryptString(3, 2010724139, null);
            string strRequired = BaseTabControlColor.DecryptString(8, 2010724315, null);
            List<string> list = new List<string>();
            IntPtr hDevInfo = IntPtr.Zero;
            // This unmanaged copy of the enumerator string must stay allocated while the device
            // list is built, so it is freed only in the finally block.
            IntPtr enumeratorPtr = Marshal.StringToHGlobalAuto(enumerator);
            try
            {
                // With DIGCF_ALLCLASSES and an enumerator string, the list covers devices of every
                // setup class under that enumerator. The handle is destroyed in finally, even when
                // an exception leaves the loop.
                hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, enumeratorPtr, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);
                Win32.SP_DEVINFO_DATA devinfoData = new Win32.SP_DEVINFO_DATA();
                // SetupDiEnumDeviceInfo needs cbSize set to the struct size. The loop ends at the
                // first index for which that call returns false.
                devinfoData.cbSize = (uint)Marshal.SizeOf(devinfoData);
                for (uint index = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, index, ref devinfoData); index++)
                {
                    int requiredSize = 0;
                    // The 259 zeros only size the unmanaged buffer, and their Length is passed as
                    // the buffer size in characters.
                    string strInstanceId = new string('0', 259);
                    IntPtr bufferPtr = Marshal.StringToHGlobalAuto(strInstanceId);
                    if (!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref devinfoData, bufferPtr, strInstanceId.Length, ref requiredSize))
                    {
                        // The buffer is freed on both the failure and the success path, so no
                        // iteration leaks its allocation.
                        Marshal.FreeHGlobal(bufferPtr);
                        continue;
                    }
                    strInstanceId = Marshal.PtrToStringAuto(bufferPtr);
                    Marshal.FreeHGlobal(bufferPtr);
                    if (string.IsNullOrEmpty(strInstanceId))
                    {
                        continue;
                    }
                    if (bFilter)
                    {
                        bool flag = false;
                        for (int iSign = 0; iSign < Consts.ENUMCESIGNS.Length; iSign++)
                        {
                            // Only the sign is upper-cased, not the instance id. For example, the
                            // sign "abc" matches an id containing "ABC" but not one containing
                            // "abc".
                            if (strInstanceId.IndexOf(Consts.ENUMCESIGNS[iSign].ToUpper()) != -1)
                            {
                                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Concat(BaseComboBoxColumns.DecryptString(8L, 993478414, 5), Consts.ENUMCESIGNS[iSign], BaseMenuStrip.DecryptString(8, null, 5, 244860597), strInstanceId));
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            continue;
                        }
                    }
                    // The upper-cased copy is used only for the required and excluded tests. The
                    // original casing is still what is logged and appended to the registry path.
                    string deviceId = strInstanceId.ToUpper();
                    // A null strRequired or strExcluded turns off that test. strRequired must match
                    // (a -1 result skips the device), while a match on strExcluded skips it.
                    if ((strRequired != null) && (deviceId.IndexOf(strRequired.ToUpper()) == -1))
                    {
                        continue;
                    }
                    if ((strExcluded != null) && (deviceId.IndexOf(strExcluded) != -1))
                    {
                        continue;
                    }
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, BaseMenuStrip.DecryptString(1852472159, 0, typeof(AboutBox), null) + strInstanceId);
                    string strContainerID = null;
                    try
                    {
                        // A failed lookup leaves strContainerID null, and that null is still added
                        // to the list.
                        strContainerID = (string)Registry.GetValue(BaseComboBox.DecryptString(null, 1, 1796419610) + strInstanceId, BaseComboBoxColumns.DecryptString(9L, 993478426, 3), null);
                    }
                    catch (Exception)
                    {
                    }
                    list.Add(strContainerID);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
                Marshal.FreeHGlobal(enumeratorPtr);
            }
            // The HashSet collapses repeated values, including repeated nulls. For example, [A,
            // null, A, null] gives two entries, in no guaranteed order.
            return new HashSet<string>(list.ToArray()).ToArray<string>();
        }
        /// <summary>
        /// Clears every folder in Consts.TMPDRVFOLDERS that exists. A failure on one folder is
        /// written to both logs and the loop moves on. The method returns true in every case.
        /// </summary>
        public bool DeleteTMPFolders()
        {
            for (int i = 0; i < Consts.TMPDRVFOLDERS.Length; i++)
            {
                string str = Consts.TMPDRVFOLDERS[i];
                if (Directory.Exists(str))
                {
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, BaseComboBox.DecryptString(null, 5, 1796419977) + str);
                    try
                    {
                        GenericFunctions.ClearFolder(str);
                        LogOperations.Write(BaseMenuStrip.DecryptString(2, null, 1, 244860646) + str + BaseTabControlColor.DecryptString(8, 2010723731, null));
                    }
                    catch (Exception)
                    {
                        LogOperations.Write(BaseTabControlColor.DecryptString(4, 2010723884, null) + str + BaseTabControlColor.DecryptString(1, 2010723738, null));
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, BaseMenuStrip.DecryptString(2, null, 2, 244859160) + str);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns false only when at least one driver has IsLMDriver set and neither current-user
        /// key exists. For example, with three drivers, one of them LM, and both keys absent, the
        /// result is false.
        /// </summary>
        public bool IsPossibleDeleteFacilityTool()
        {
            PrinterDriverInformations[] printerDriversInformations = EnumPrintersDrivers(false);
            if (printerDriversInformations == null || printerDriversInformations.Length == 0)
            {
                return true;
            }
            int num = 0;
            for (int index = 0; index < printerDriversInformations.Length; index++)
            {
                if (printerDriversInformations[index].IsLMDriver)
                {
                    num++;
                }
            }
            if (num == 0)
            {
                return true;
            }
            if (RegistryKeys.KeyExists(RegistryHive.CurrentUser, BaseComboBoxColumns.DecryptString(11L, 993478626, 6)))
            {
                return true;
            }
            return RegistryKeys.KeyExists(RegistryHive.CurrentUser, BaseTabControlColor.DecryptString(5, 2010723851, null));
        }
        /// <summary>
        /// Runs the uninstall command for whichever of two LocalMachine keys exists, then deletes
        /// two key paths through DeleteKeysForAllUsers. Returns false, skipping that deletion, if
        /// the key is still present after the uninstaller exits.
        /// </summary>
        public bool DeleteFacilityTool()
        {
            string uninstallString = BaseMenuStrip.DecryptString(7, null, 13, 244860337);
            string str = BaseMenuStrip.DecryptString(1852472127, 0, typeof(Win32.PRINTER_INFO_2), null);
            if (!RegistryKeys.KeyExists(RegistryHive.LocalMachine, str))
            {
                // The second key path is tried only when the first is absent.
                str = BaseMenuStrip.DecryptString(2, null, 13, 244859191);
            }
            if (RegistryKeys.KeyExists(RegistryHive.LocalMachine, str))
            {
                string keyName = BaseComboBoxColumns.DecryptString(12L, 993478606, 4) + str;
                try
                {
                    // The value read here is discarded.
                    Registry.GetValue(keyName, BaseMenuStrip.DecryptString(6, null, 9, 244859284), null);
                }
                catch (Exception)
                {
                }
                try
                {
                    // An exception keeps the default string set at the start. A missing value
                    // returns null, and the cast stores that null.
                    uninstallString = (string)Registry.GetValue(keyName, BaseComboBox.DecryptString(null, 0, 1796419985), null);
                }
                catch (Exception)
                {
                }
                string fileName = BaseMenuStrip.DecryptString(2, null, 10, 244860340);
                string str2 = BaseMenuStrip.DecryptString(2, null, 9, 244860340);
                // The command line is split into an executable and its arguments, which are
                // written back into fileName and str2.
                GenericFunctions.SplitCommandArguments(uninstallString, ref fileName, ref str2);
                string processName = Path.GetFileNameWithoutExtension(fileName);
                GenericFunctions.CallShellExecute(fileName, str2, false, false);
                DateTime mark = DateTime.Now;
                // Polls every 300 ms with no time limit, and ends only when ProcessIsRunning
                // returns false for the executable's name without its extension.
                while (GenericFunctions.ProcessIsRunning(processName))
                {
                    if (DateTime.Now.Subtract(mark).TotalMilliseconds > 1000.0)
                    {
                        mark = DateTime.Now;
                    }
                    Thread.Sleep(300);
                }
                // A key that outlives the uninstaller means the uninstall did not complete, so the
                // method returns before the per-user cleanup.
                if (RegistryKeys.KeyExists(RegistryHive.LocalMachine, str))
                {
                    LogOperations.Write(BaseComboBox.DecryptString(null, 1, 1796420002));
                    return false;
                }
                LogOperations.Write(BaseMenuStrip.DecryptString(2, null, 4, 244859270));
            }
            // This is reached after a successful uninstall, or directly when neither key exists.
            RegistryKeys.DeleteKeysForAllUsers(BaseComboBoxColumns.DecryptString(1L, 993478630, 2));
            RegistryKeys.DeleteKeysForAllUsers(BaseTabControlColor.DecryptString(4, 2010723850, null));
            return true;
        }
        /// <summary>
        /// Returns the indexed values stored under the registry key built for strServiceName. The
        /// result is empty when the count value is missing, unreadable or zero.
        /// </summary>
        public string[] DevicesUsingService(string strServiceName)
        {
            List<string> list = new List<string>();
            int num = 0;
            // The service name is passed both to DecryptString and as the format argument.
            string keyName = string.Format(BaseTabControlColor.DecryptString(4, 2010723950, strServiceName), strServiceName);
            try
            {
                // A missing value yields null, and unboxing null to int throws. The catch then
                // leaves num at 0.
                num = (int)Registry.GetValue(keyName, BaseComboBoxColumns.DecryptString(2L, 993478582, 2), null);
            }
            catch (Exception)
            {
            }
            if (num == 0)
            {
                return list.ToArray();
            }
            // Indexes run from 0 to num - 1; for example, a count of 2 reads the entries built
            // from 0 and 1. A read that throws is skipped, while a missing entry comes back as
            // null and is added as null.
            for (int num2 = 0; num2 < num; num2++)
            {
                try
                {
                    string str2 = string.Format(BaseMenuStrip.DecryptString(1852471974, 6, typeof(BaseTextBox), null), num2);
                    string str = (string)Registry.GetValue(keyName, str2, null);
                    list.Add(str);
                }
                catch (Exception)
                {
                }
            }
            return list.ToArray();
        }
    }
}
