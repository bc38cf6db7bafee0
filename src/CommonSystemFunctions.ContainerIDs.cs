/*
 * Collects device container IDs from SetupAPI device enumeration and the registry, and filters
 * candidate IDs against ones already in use. EnumDevicesContainerIDs walks each enumerator in
 * Consts.ENUMDEVICES and keeps devices whose instance ID contains a sign from Consts.ENUMCESIGNS
 * or whose registry manufacturer matches Consts.ENUMCEMFG. For each kept device it reads one
 * registry value and returns the distinct values. GetContainerID maps a single device instance ID
 * to such a value, and the two RemoveUsed methods strip the IDs of installed printers, of
 * non-printer USB devices, and of Consts.CONTAINERSIDTOIGNORE from a candidate list.
 */
namespace BeltaVan {
    using Microsoft.Win32;
    using System;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Linq;
    using BeltaVan.Operations;
    using BeltaVan.Windows;

    internal partial class CommonSystemFunctions
    {
        /// <summary>
        /// Lists the subkeys of a decrypted HKLM path and keeps those whose upper-cased name
        /// contains a decrypted marker string.
        /// </summary>
        public string[] EnumUSBRegistryDevices(ref string strManRegPath)
        {
            List<string> list = new List<string>();
            string[] strArray = RegistryKeys.EnumSubKeys(RegistryHive.LocalMachine, BeltaVan.Multilang.BaseTabControlColor.DecryptString(2, 2010724244, null));
            for (int num = 0; num < strArray.Length; num++)
            {
                if (strArray[num].ToUpper().IndexOf(BeltaVan.Multilang.BaseComboBoxColumns.DecryptString(2L, 993478437, 1)) != -1)
                {
                    list.Add(strArray[num]);
                }
            }
            // The ref argument is overwritten with the searched path only when the caller passes a
            // non-null string, so passing null opts out.
            if (strManRegPath != null)
            {
                strManRegPath = BeltaVan.Multilang.BaseTabControlColor.DecryptString(2, 2010724244, null);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Scans every device of one decrypted enumerator and reads a registry value for each. The
        /// first device whose value appears, case-insensitively, as a substring of
        /// strDeviceInstanceId wins, and a second value under that device's key is returned.
        /// Returns null for null or empty input or when no device matches.
        /// </summary>
        public string GetContainerID(string strDeviceInstanceId)
        {
            IntPtr hDevInfo = IntPtr.Zero;
            string str = null;
            string enumerator = BeltaVan.Multilang.BaseMenuStrip.DecryptString(1852472248, 8, typeof(Win32.SP_DEVICE_INTERFACE_DATA), null);
            // The enumerator string is allocated before the empty-input check, which is outside
            // the try, so that early return has to free it itself.
            IntPtr enumeratorPtr = Marshal.StringToHGlobalAuto(enumerator);
            if (string.IsNullOrEmpty(strDeviceInstanceId))
            {
                Marshal.FreeHGlobal(enumeratorPtr);
                return null;
            }
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Concat(BeltaVan.Multilang.BaseComboBox.DecryptString(null, 1, 1796419836), strDeviceInstanceId));
            try
            {
                // DIGCF_ALLCLASSES leaves out a class GUID filter, so devices of every setup class
                // under the enumerator are listed.
                hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, enumeratorPtr, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);
                Win32.SP_DEVINFO_DATA sp_data = new Win32.SP_DEVINFO_DATA();
                // cbSize must equal the marshalled struct size before the struct is passed to
                // SetupDiEnumDeviceInfo.
                sp_data.cbSize = (uint) Marshal.SizeOf(sp_data);
                // Enumeration ends when SetupDiEnumDeviceInfo returns false, which happens once
                // the index passes the last device in the set.
                for (int index = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, (uint) index, ref sp_data); index++)
                {
                    int requiredSize = 0;
                    // The buffer holds 259 characters, and that count is passed as its size. A
                    // device whose instance ID does not fit makes the call fail, and that device
                    // is skipped.
                    string buffer = new string('0', 259);
                    IntPtr bufferPtr = Marshal.StringToHGlobalAuto(buffer);
                    if (!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref sp_data, bufferPtr, buffer.Length, ref requiredSize))
                    {
                        Marshal.FreeHGlobal(bufferPtr);
                        continue;
                    }
                    // The NUL-terminated ID is copied back into managed memory before the
                    // unmanaged buffer is freed.
                    buffer = Marshal.PtrToStringAuto(bufferPtr);
                    Marshal.FreeHGlobal(bufferPtr);

                    string item = null;
                    // A missing key, a missing value or a non-string value (InvalidCastException)
                    // all leave item null, and that device is skipped.
                    try
                    {
                        item = (string) Registry.GetValue(string.Concat(BeltaVan.Multilang.BaseComboBox.DecryptString(null, 2, 1796419609), buffer), BeltaVan.Multilang.BaseMenuStrip.DecryptString(0, null, 10, 244860571), null);
                    }
                    catch (Exception)
                    {
                    }
                    if (item == null)
                    {
                        continue;
                    }
                    // Both sides are upper-cased, so a stored value "abc12" matches an input ID
                    // containing "ABC12".
                    if (strDeviceInstanceId.ToUpper().IndexOf(item.ToUpper()) == -1)
                    {
                        continue;
                    }

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Concat(BeltaVan.Multilang.BaseMenuStrip.DecryptString(3, null, 5, 244860498), buffer));
                    try
                    {
                        str = (string) Registry.GetValue(BeltaVan.Multilang.BaseComboBox.DecryptString(null, 2, 1796419609) + buffer, BeltaVan.Multilang.BaseComboBoxColumns.DecryptString(9L, 993478417, 8), null);
                    }
                    catch (Exception)
                    {
                    }
                    // The scan stops at the first match even if the second read failed, in which
                    // case null is returned.
                    break;
                }
            }
            finally
            {
                // Releases the device list and the enumerator string on every exit from the try
                // block, including exceptions.
                Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
                Marshal.FreeHGlobal(enumeratorPtr);
            }
            return str;
        }

        /// <summary>
        /// Resolves each installed printer to a container ID and adds the ignore list. It then
        /// removes those IDs from a copy of the candidates and returns what is left.
        /// </summary>
        public string[] RemoveUsedContainerIDsByPrinters(string[] strContainerIDs)
        {
            List<string> usedIDs = new List<string>();
            List<string> containerIDs = new List<string>();
            containerIDs.AddRange(strContainerIDs);
            PrinterInformations[] printers = this.EnumPrinter();
            for (int num = 0; num < printers.Length; num++)
            {
                // Each printer triggers a full device enumeration inside GetContainerID, so the
                // cost grows with printers times devices.
                string strInstanceId = this.GetDeviceInstanceId(printers[num].PrinterName);
                string strContainerID = this.GetContainerID(strInstanceId);
                if (!string.IsNullOrEmpty(strContainerID))
                {
                    usedIDs.Add(strContainerID);
                }
            }
            if (Consts.CONTAINERSIDTOIGNORE != null)
            {
                usedIDs.AddRange(Consts.CONTAINERSIDTOIGNORE);
            }
            if (usedIDs.Count > 0)
            {
                for (int num2 = 0; num2 < usedIDs.Count; num2++)
                {
                    // Array.IndexOf compares strings with exact, case-sensitive equality and finds
                    // only the first occurrence. Each used ID therefore removes one copy:
                    // candidates {A, A, B} with used {A} give {A, B}.
                    int index = Array.IndexOf<string>(containerIDs.ToArray(), usedIDs[num2]);
                    if (index >= 0)
                    {
                        containerIDs.RemoveAt(index);
                    }
                }
            }
            return containerIDs.ToArray();
        }

        /// <summary>
        /// Works like RemoveUsedContainerIDsByPrinters, but the IDs to remove come from
        /// EnumUSBDevicesNotPrinter(true) plus the ignore list.
        /// </summary>
        public string[] RemoveUsedContainerIDsNotPrinters(string[] strContainerIDs)
        {
            List<string> usedIDs = new List<string>();
            List<string> containerIDs = new List<string>();
            containerIDs.AddRange(strContainerIDs);
            usedIDs.AddRange(this.EnumUSBDevicesNotPrinter(true));
            if (Consts.CONTAINERSIDTOIGNORE != null)
            {
                usedIDs.AddRange(Consts.CONTAINERSIDTOIGNORE);
            }
            if (usedIDs.Count > 0)
            {
                for (int num = 0; num < usedIDs.Count; num++)
                {
                    int index = Array.IndexOf<string>(containerIDs.ToArray(), usedIDs[num]);
                    if (index >= 0)
                    {
                        containerIDs.RemoveAt(index);
                    }
                }
            }
            return containerIDs.ToArray();
        }

        /// <summary>
        /// Builds a distinct list of registry values, one per qualifying device, across all
        /// enumerators in Consts.ENUMDEVICES.
        /// </summary>
        public string[] EnumDevicesContainerIDs()
        {
            string[] strArray = Consts.ENUMDEVICES;
            List<string> list = new List<string>();
            for (int index = 0; index < strArray.Length; index++)
            {
                IntPtr hDevInfo = IntPtr.Zero;
                // Each enumerator gets its own unmanaged string and device list, and both are
                // freed in this iteration's finally before the next enumerator starts.
                IntPtr enumeratorPtr = Marshal.StringToHGlobalAuto(strArray[index]);
                try
                {
                    hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, enumeratorPtr, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);
                    Win32.SP_DEVINFO_DATA sp_data = new Win32.SP_DEVINFO_DATA();
                    sp_data.cbSize = (uint) Marshal.SizeOf(sp_data);
                    for (int num4 = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, (uint) num4, ref sp_data); num4++)
                    {
                        int requiredSize = 0;
                        string item = new string('0', 259);
                        IntPtr bufferPtr = Marshal.StringToHGlobalAuto(item);
                        if (!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref sp_data, bufferPtr, item.Length, ref requiredSize))
                        {
                            Marshal.FreeHGlobal(bufferPtr);
                            continue;
                        }
                        item = Marshal.PtrToStringAuto(bufferPtr);
                        Marshal.FreeHGlobal(bufferPtr);

                        bool flag = false;
                        for (int num5 = 0; num5 < Consts.ENUMCESIGNS.Length; num5++)
                        {
                            // Only the sign is upper-cased, while the instance ID is compared as
                            // returned. A match sets flag and skips the manufacturer check.
                            if (item.IndexOf(Consts.ENUMCESIGNS[num5].ToUpper()) != -1)
                            {
                                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Concat(BeltaVan.Multilang.BaseComboBoxColumns.DecryptString(0L, 993478409, 2), Consts.ENUMCESIGNS[num5], BeltaVan.Multilang.BaseMenuStrip.DecryptString(2, null, 15, 244860607), item));
                                flag = true;
                                break;
                            }
                        }

                        // The manufacturer test runs only for devices that matched no sign.
                        if (!flag)
                        {
                            string manufacturer = null;
                            try
                            {
                                manufacturer = (string) Registry.GetValue(string.Concat(BeltaVan.Multilang.BaseComboBox.DecryptString(null, 7, 1796419612), item), BeltaVan.Multilang.BaseMenuStrip.DecryptString(1852472132, 5, typeof(BeltaVan.Multilang.BaseButton), null), null);
                                // If the value is missing, manufacturer is null and ToUpper
                                // throws. That exception is swallowed, leaving manufacturer null
                                // so the device fails this test.
                                manufacturer = manufacturer.ToUpper();
                            }
                            catch (Exception)
                            {
                            }
                            if (!string.IsNullOrEmpty(manufacturer))
                            {
                                for (int num6 = 0; num6 < Consts.ENUMCEMFG.Length; num6++)
                                {
                                    // Both sides are upper-cased, so this is a case-insensitive
                                    // equality test. The first matching manufacturer sets flag and
                                    // stops the loop.
                                    if (string.Compare(manufacturer, Consts.ENUMCEMFG[num6].ToUpper()) == 0)
                                    {
                                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Concat(new string[] { BeltaVan.Multilang.BaseComboBoxColumns.DecryptString(13L, 993478411, 0), Consts.ENUMCEMFG[num6], BeltaVan.Multilang.BaseTabControlColor.DecryptString(5, 2010724303, null), item, BeltaVan.Multilang.BaseTabControlColor.DecryptString(5, 2010724318, null), manufacturer }));
                                        flag = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!flag)
                        {
                            continue;
                        }

                        // tempstr starts with a decrypted default that is kept only if the
                        // registry read below throws. A missing value makes GetValue return null,
                        // and the device then contributes nothing.
                        string tempstr = BeltaVan.Multilang.BaseMenuStrip.DecryptString(5, null, 14, 244860339);
                        try
                        {
                            tempstr = (string) Registry.GetValue(string.Concat(BeltaVan.Multilang.BaseComboBox.DecryptString(null, 5, 1796419614), item), BeltaVan.Multilang.BaseComboBoxColumns.DecryptString(2L, 993478424, 1), null);
                        }
                        catch (Exception)
                        {
                        }
                        if (!string.IsNullOrEmpty(tempstr))
                        {
                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, BeltaVan.Multilang.BaseMenuStrip.DecryptString(5, null, 3, 244860630) + tempstr);
                            list.Add(tempstr);
                        }
                    }
                }
                finally
                {
                    Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
                    Marshal.FreeHGlobal(enumeratorPtr);
                }
            }
            // The HashSet drops duplicate IDs found through several devices or enumerators, using
            // case-sensitive comparison. The order of the returned array is not tied to
            // enumeration order.
            HashSet<string> distinct = new HashSet<string>(list.ToArray());
            return distinct.ToArray<string>();
        }

        /// <summary>
        /// Wraps a single ID in a one-element array and passes it to the array overload with the
        /// same window and delete flag. It returns the first element, or null for null or empty
        /// input or a null result.
        /// </summary>
        public DeviceContainersInformations EnumDevicesFromContainerID(string strContainerID, WaitingWindow ww = null, bool bDeleteItems = false)
        {
            if (string.IsNullOrEmpty(strContainerID))
            {
                return null;
            }
            DeviceContainersInformations[] result = this.EnumDevicesFromContainerID(new string[] { strContainerID }, ww, bDeleteItems);
            if (result == null)
            {
                return null;
            }
            return result[0];
        }
    }
}
