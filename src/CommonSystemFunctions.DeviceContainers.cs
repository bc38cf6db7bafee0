/*
 * Lists the device instances under each enumerator in Consts.ENUMDEVICES through SetupAPI and
 * keeps those that pass two tests. The first test is that the instance ID contains a known
 * signature or the device's registry SerialNumber equals a known manufacturer string. The second
 * is that its registry ContainerID matches one of the caller's IDs. Each match can optionally be
 * uninstalled and becomes a one-item record, and records with the same container ID are then
 * merged and their items sorted. A WaitingWindow, when given, shows a progress bar during
 * enumeration and returns to circle mode afterwards.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BeltaVan.Multilang;

namespace BeltaVan
{
    partial class CommonSystemFunctions
    {
        /// <summary>
        /// Use your own, independent WaitingWindow or pass it as parameter with the right DIALOG if you are tasking a while
        /// </summary>
        public Operations.DeviceContainersInformations[] EnumDevicesFromContainerID(string[] strContainerIDArray, Windows.WaitingWindow ww = null, bool bDeleteItems = false)
        {
            // These enumerator names drive both the outer loop and the range of the progress bar.
            string[] strEnumDevicesArray = Consts.ENUMDEVICES;
            List<Operations.DeviceContainersInformations> listDeviceContainersInformations = new List<Operations.DeviceContainersInformations>();
            // An empty request returns null, whereas a search that matches nothing returns an
            // empty array, so callers must handle both.
            if(strContainerIDArray.Length == 0)
            {
                return null;
            }

            for(int i = 0; i < strContainerIDArray.Length; i++)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "strContainerIDArray[i] = " + strContainerIDArray[i]);
            }

            if(ww != null) // Preparing the progress bar if it exists
            {
                ww.ProgressMode = Windows.WaitingWindow.GMODE.PROGRESSBAR;
                // The range equals the enumerator count, and SetValueProgressBar gets the index
                // before each enumerator is processed, so the bar reaches Length - 1 at most.
                ww.InitProgressBar(strEnumDevicesArray.Length);
            }

            // Iterates in each device enumerator
            for(int iEnumDevice = 0; iEnumDevice < strEnumDevicesArray.Length; iEnumDevice++)
            {
                if(ww != null) // Updating the progress bar
                {
                    ww.SetValueProgressBar(iEnumDevice);
                }
                // http://msdn.microsoft.com/en-us/library/windows/hardware/ff551015(v=vs.85).aspx
                IntPtr hDevInfo = IntPtr.Zero;
                // The enumerator string is copied to unmanaged memory for the native call and
                // released in the finally block of the same iteration.
                IntPtr pEnumerator = Marshal.StringToHGlobalAuto(strEnumDevicesArray[iEnumDevice]);
                try
                {
                    // With no class GUID and DIGCF_ALLCLASSES, the set is limited only by the
                    // enumerator, so devices of every setup class under it are returned.
                    hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, pEnumerator, IntPtr.Zero, Win32.DIGCF_ALLCLASSES); // Retrieve the list of device(s)
                    Win32.SP_DEVINFO_DATA devInfoData = new Win32.SP_DEVINFO_DATA(); // Represents the SP_DEVINFO_DATA structure element of a device information set.
                    // SetupAPI requires cbSize to hold the structure size before
                    // SetupDiEnumDeviceInfo fills it; otherwise the call fails.
                    devInfoData.cbSize = (uint)Marshal.SizeOf(devInfoData);
                    // The loop ends when SetupDiEnumDeviceInfo returns false, which happens once i
                    // passes the last member index or on any failure.
                    for(int i = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, (uint)i, ref devInfoData); i++) // Prepare to retrieve the informations for each device
                    {
                        int iSizeDeviceProperty = 0;

                        // Get the device instance ID through a prefilled buffer
                        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff551963%28v=vs.85%29.aspx
                        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff549520%28v=vs.85%29.aspx
                        string strDeviceProperty = new string('0', 259);
                        IntPtr pDeviceProperty = Marshal.StringToHGlobalAuto(strDeviceProperty);
                        if(!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref devInfoData, pDeviceProperty, strDeviceProperty.Length, ref iSizeDeviceProperty))
                        {
                            // The buffer is freed on both the failure path and the success path
                            // below.
                            Marshal.FreeHGlobal(pDeviceProperty);
                            continue;
                        }
                        // Reading the buffer back stops at the first null character that the API
                        // wrote after the ID.
                        strDeviceProperty = Marshal.PtrToStringAuto(pDeviceProperty);
                        Marshal.FreeHGlobal(pDeviceProperty);
                        if(string.IsNullOrEmpty(strDeviceProperty))
                        {
                            continue;
                        }

                        // The registry SerialNumber test below runs only when no signature matched
                        // the instance ID.
                        bool bSerialNumberVerified = false;
                        // Check if the device instance ID holds a known signature
                        for(int iCHECK = 0; iCHECK < Consts.ENUMCESIGNS.Length; iCHECK++)
                        {
                            // Only the signature is upper-cased before the substring search, so
                            // the match depends on the letter case of the instance ID as returned.
                            if(strDeviceProperty.IndexOf(Consts.ENUMCESIGNS[iCHECK].ToUpper()) != -1)
                            {
                                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "The signature : " + Consts.ENUMCESIGNS[iCHECK] + " is found in " + strDeviceProperty);
                                bSerialNumberVerified = true;
                                break;
                            }
                        }

                        if(!bSerialNumberVerified)
                        {
                            // Compare the registry value of the device with the known manufacturers
                            string strPropertyValue = null;
                            try
                            {
                                // A missing key or value yields null, and ToUpper on null throws
                                // into the empty catch, leaving strPropertyValue null, so the
                                // device then fails this test; a non-string value fails the cast
                                // the same way.
                                strPropertyValue = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Enum\\" + strDeviceProperty, "SerialNumber", null);
                                strPropertyValue = strPropertyValue.ToUpper();
                            }
                            catch(Exception) { }

                            if(!string.IsNullOrEmpty(strPropertyValue))
                            {
                                for(int iCCSN = 0; iCCSN < Consts.ENUMCEMFG.Length; iCCSN++)
                                {
                                    // This is a whole-string equality test on upper-cased values,
                                    // not a substring search as in the signature check.
                                    if(strPropertyValue.CompareTo(Consts.ENUMCEMFG[iCCSN].ToUpper()) != 0) { continue; }

                                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Verified : " + Consts.ENUMCEMFG[iCCSN] + " is the MFG (serial Number) of " + strDeviceProperty + " = " + strPropertyValue);
                                    bSerialNumberVerified = true;
                                    break;
                                }
                            }
                        }
                        if(!bSerialNumberVerified)
                        {
                            continue;
                        }

                        // Find the container of the device
                        string strDeviceContainerId = "";
                        try
                        {
                            // A missing ContainerID or a failed read leaves the value null or
                            // empty, and the device is skipped.
                            strDeviceContainerId = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Enum\\" + strDeviceProperty, "ContainerID", null);
                        }
                        catch(Exception) { }
                        if(string.IsNullOrEmpty(strDeviceContainerId))
                        {
                            continue;
                        }

                        bool bContainerIdFound = false;
                        string strContainerId = "";
                        // strContainerId keeps the caller's spelling of the matched ID, which is
                        // what the record stores, while the comparison itself ignores case.
                        for(int iChainIDCheck = 0; iChainIDCheck < strContainerIDArray.Length; iChainIDCheck++)
                        {
                            strContainerId = strContainerIDArray[iChainIDCheck];
                            if(strDeviceContainerId.ToUpper().CompareTo(strContainerId.ToUpper()) != 0) { continue; }
                            bContainerIdFound = true;
                            break;
                        }
                        if(!bContainerIdFound)
                        {
                            continue;
                        }

                        // Get the seized values and record it
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Device Instance ID : " + strDeviceProperty);
                        if(bDeleteItems)
                        {
                            // The device is uninstalled while the set is still being enumerated.
                            // Its group below records it whether or not the uninstall succeeds.
                            bool bResult = Win32.DiUninstallDevice(IntPtr.Zero, hDevInfo, ref devInfoData, 0, IntPtr.Zero);
                            // The error code is read right after the uninstall call so that no
                            // later call can overwrite it before it is logged.
                            long lResult = Marshal.GetLastWin32Error();
                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "DiUninstallDevice : " + strDeviceProperty + ", result = " + bResult + ", Win32Error = " + lResult);
                            if(bResult)
                            {
                                LogOperations.Write("The device " + strDeviceProperty + " has been uninstalled");
                            }
                            else
                            {
                                LogOperations.Write("The device " + strDeviceProperty + " could not be uninstalled");
                            }
                        }
                        // Each matching device gets its own record holding a single item, and
                        // records are merged by container ID after enumeration.
                        Operations.DeviceContainersInformations deviceContainersInformations = new Operations.DeviceContainersInformations();
                        deviceContainersInformations.ContainerID = strContainerId;
                        deviceContainersInformations.Items = new string[] { strDeviceProperty };
                        listDeviceContainersInformations.Add(deviceContainersInformations);
                    }
                }
                catch(Exception exps)
                {
                    throw exps;
                }
                finally
                {
                    // Deletes all allocated resources of the device information set
                    // https://msdn.microsoft.com/fr-fr/library/windows/hardware/ff551069(v=vs.85).aspx
                    Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
                    // The finally block runs for every enumerator, even when an exception
                    // propagates, so each device information set and enumerator buffer is
                    // released.
                    Marshal.FreeHGlobal(pEnumerator);
                }
            }

            if(ww != null) // Preparing the progress bar if it exists
            {
                // Circle mode is restored once enumeration is over; the merging below has no
                // progress reporting.
                ww.ProgressMode = Windows.WaitingWindow.GMODE.CIRCLE;
            }

            // Zero or one record needs no merging or sorting, since a single record holds only one
            // item.
            if (listDeviceContainersInformations.Count <= 1)
            {
                return listDeviceContainersInformations.ToArray();
            }

            // Now, concolidation should be done
            List<Operations.DeviceContainersInformations> listDeviceContainersInformationsConsolidate = new List<Operations.DeviceContainersInformations>();
            // Each pass removes the first record and absorbs every later record with the same ID,
            // ignoring case. For example, records A1, B, a2 become group A {A1, a2} and then group
            // B, so groups keep the order in which their IDs first appeared.
            while(listDeviceContainersInformations.Count > 0)
            {
                // Get the next
                Operations.DeviceContainersInformations deviceContainersInformationsFirst = listDeviceContainersInformations[0];
                listDeviceContainersInformations.RemoveAt(0);
                for(int iList = 0; iList < listDeviceContainersInformations.Count; iList++)
                {
                    Operations.DeviceContainersInformations deviceContainersInformations = listDeviceContainersInformations[iList];
                    if(deviceContainersInformations.ContainerID.ToUpper().CompareTo(deviceContainersInformationsFirst.ContainerID.ToUpper()) == 0)
                    {
                        // The merged record's items are appended to the first record through
                        // AddItems, and that record becomes the group.
                        deviceContainersInformationsFirst.AddItems(deviceContainersInformations.Items);
                        listDeviceContainersInformations.RemoveAt(iList);
                        // Stepping the index back after RemoveAt makes the element that shifted
                        // into this slot get checked instead of skipped.
                        iList--;
                    }
                }

                // Save the right Container
                listDeviceContainersInformationsConsolidate.Add(deviceContainersInformationsFirst);
            }

            // Order it
            List<string> list;
            // Within each group the instance IDs are sorted with string.CompareTo, which is
            // culture-sensitive, and the sorted array replaces Items.
            for(int iList = 0; iList < listDeviceContainersInformationsConsolidate.Count; iList++)
            {
                Operations.DeviceContainersInformations deviceContainersInformations = listDeviceContainersInformationsConsolidate[iList];
                list = new List<string>();
                list.AddRange(deviceContainersInformations.Items);
                list.Sort(delegate (string range1, string range2)
                {
                    return range1.CompareTo(range2);
                });
                deviceContainersInformations.Items = list.ToArray();
            }
            // The result holds one record per distinct container ID that was found, which may be
            // fewer than the IDs requested.
            return listDeviceContainersInformationsConsolidate.ToArray();
        }
    }
}
