/*
 * Enumerates and removes device instances and driver packages that belong to a named Windows
 * service. EnumUSBDevicesByService walks the SetupAPI device list and keeps instances whose
 * registry service value matches the requested name. It can also uninstall each match as it goes.
 * CleanServiceDriver stops early while DevicesUsingService still reports users; otherwise it
 * uninstalls matching devices and deletes their packages through DeleteDriverPackageFromInf. It
 * then scans the file repository for INF files that pass IsInfKernelDriverCompanyFileCorrect and
 * hands them to DeleteListPackages. Package operations run pnputil from the folder returned by
 * GetPnpUtilFolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Security;
using BeltaVan.Windows;
using System.Security.Permissions;
using System.Security.AccessControl;
using BeltaVan.OperationForms;
using System.Threading;
using BeltaVan.Operations;
using BeltaVan.Multilang;


namespace BeltaVan
{
    partial class CommonSystemFunctions
    {
       
       
        /// <summary>
        /// Returns one entry per matching device instance, with duplicates removed. With
        /// bDeleteItems each match is also uninstalled before the next one is read, so the result
        /// lists every targeted device whether or not its uninstall succeeded.
        /// </summary>
        public USBRegDevicesInformations[] EnumUSBDevicesByService(string strServiceName, bool bFilter, bool bDeleteItems)
        {
            List<USBRegDevicesInformations> lstUSBRegInformations = null;
            Win32.SP_DEVINFO_DATA deviceInfoData;

            int i;



            // Two filters come from the service name: the first is passed to SetupDiGetClassDevs
            // as the enumerator, and the second, when not null, must appear in the upper-cased
            // instance ID.
            String strDeviceTreeDesktopFilter = BaseMenuStrip.DecryptString(1852472245, 5, typeof(BeltaVan.Operations.PrintProcessorInformations), strServiceName);
            String strDeviceIdFilter = BaseTabControlColor.DecryptString(6, 2010724309, strServiceName);

            lstUSBRegInformations = new List<USBRegDevicesInformations>();

            // This unmanaged copy must stay allocated while the device list handle is in use, and
            // it is freed in the finally block.
            IntPtr filterChars = Marshal.StringToHGlobalAuto(strDeviceTreeDesktopFilter);
            // DIGCF_ALLCLASSES gathers devices of every setup class, so class does not narrow the
            // set; service matching happens later through the registry.
            IntPtr devHandle = Win32.SetupDiGetClassDevs(IntPtr.Zero, filterChars, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);



            try
            {
                deviceInfoData = new Win32.SP_DEVINFO_DATA();
                // SetupAPI rejects the structure unless cbSize holds its own size, and the same
                // structure is reused for every index.
                deviceInfoData.cbSize = (uint)Marshal.SizeOf(deviceInfoData);

                // Enumeration stops at the first index where SetupDiEnumDeviceInfo returns false,
                // whether the list has ended or the call failed.
                for (i = 0; Win32.SetupDiEnumDeviceInfo(devHandle, (uint)i, ref deviceInfoData) == true; i++)
                {

                    int deviceInstanceIdSize = 0;
                    // A 0x103-character (259) placeholder becomes an unmanaged buffer of that many
                    // characters, and str.Length tells the API how large it is.
                    string str = new string('0', 0x103);
                    IntPtr chars = Marshal.StringToHGlobalAuto(str);

                    // On failure the buffer is freed before skipping, so each iteration releases
                    // its own allocation.
                    if (Win32.SetupDiGetDeviceInstanceId(devHandle, ref deviceInfoData, chars, str.Length, ref deviceInstanceIdSize) == false)
                    {
                        Marshal.FreeHGlobal(chars);
                        continue;
                    }

                    str = Marshal.PtrToStringAuto(chars);
                    Marshal.FreeHGlobal(chars);

                    if (string.IsNullOrEmpty(str))
                        continue;

                    bool bFilterFound = false;

                    if (bFilter == true)
                    {
                        

                        // With bFilter, an instance is kept only if its ID contains one of the
                        // ENUMCESIGNS entries in upper case. The first hit is logged and ends the
                        // search.
                        for (int indexCess = 0; indexCess < Consts.ENUMCESIGNS.Length; indexCess++)
                        {
                            if (str.IndexOf(Consts.ENUMCESIGNS[indexCess].ToUpper()) == -1)
                                continue;

                            Log.Write(Log.MFNAMECLASS(),
                              Log.VERBOSITY_INFO,
                string.Concat(BaseComboBoxColumns.DecryptString(0L, 993478415, 4), Consts.ENUMCESIGNS[indexCess], BaseMenuStrip.DecryptString(2, null, 6, 244860607), str));
                            bFilterFound = true;
                            break;
                        }

                        if (bFilterFound == false)
                            continue;
                    }

                    string strInstanceId = str.ToUpper();

                    // The ID filter is upper-cased to match strInstanceId, so this test ignores
                    // case.
                    if (strDeviceIdFilter != null)
                    {
                        if (strInstanceId.IndexOf(strDeviceIdFilter.ToUpper()) == -1)
                            continue;
                    }

                    string strDeviceService = null;
                    // Registry reads swallow exceptions, so a missing key or value leaves null.
                    try
                    {

                        strDeviceService = (string)Microsoft.Win32.Registry.GetValue(string.Concat(BaseComboBox.DecryptString(null, 3, 1796419608), str), BaseTabControlColor.DecryptString(6, 2010724012, strServiceName), null);
                    }
                    catch (Exception)
                    {
                    }

                    // Instances with no readable service value cannot be matched and are skipped.
                    if (strDeviceService == null)
                        continue;


                    // Upper-casing both sides makes the comparison case-insensitive; for example,
                    // "usbprint" and "UsbPrint" match.
                    if (string.Compare(strServiceName.ToUpper(), strDeviceService.ToUpper()) != 0)
                        continue;


                    // Class and description are optional, and null values are still stored in the
                    // result.
                    string strDeviceClass = null;
                    try
                    {
                        strDeviceClass = (string)Microsoft.Win32.Registry.GetValue(string.Concat(BaseComboBox.DecryptString(null, 4, 1796419615), str), BaseComboBoxColumns.DecryptString(7L, 993478572, 0), null);
                    }
                    catch (Exception)
                    { 
                    }
                   
                    string strDeviceDesc = null;
                    try
                    {
                        strDeviceDesc = (string)Microsoft.Win32.Registry.GetValue(string.Concat(BaseComboBox.DecryptString(null, 6, 1796419613), str), BaseMenuStrip.DecryptString(8, null, 15, 244859304), null);
                    }
                    catch (Exception)
                    {
                    }
                 
                   Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Concat(BaseComboBox.DecryptString(null, 8, 1796420063), str));

                    USBRegDevicesInformations devicesInf = new USBRegDevicesInformations(strInstanceId, strDeviceDesc, strDeviceClass, strServiceName);
                    lstUSBRegInformations.Add(devicesInf);
                    if (bDeleteItems == true)
                    {
                        // DiUninstallDevice acts on the current deviceInfoData. GetLastWin32Error
                        // is read immediately afterwards so the logged code belongs to this call.
                        bool bRes = Win32.DiUninstallDevice(IntPtr.Zero,devHandle, ref deviceInfoData,0, IntPtr.Zero);
                        long nLastError = Marshal.GetLastWin32Error();

                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, BaseComboBox.DecryptString(null, 7, 1796419769) + str +
                            BaseComboBox.DecryptString(null, 4, 1796419788) + bRes + BaseComboBox.DecryptString(null, 5, 1796419711) + nLastError);
                        if (bRes)
                        {
                            LogOperations.Write(BaseMenuStrip.DecryptString(1852472255, 1, typeof(ReturnFunc), strServiceName) + str + BaseTabControlColor.DecryptString(7, 2010723740, strServiceName));
                        }
                        else
                        {
                            LogOperations.Write(BaseMenuStrip.DecryptString(1, null, 14, 244860494) + str + BaseTabControlColor.DecryptString(7, 2010723740, null));
                        }
                    }
                }
            }
            catch (Exception ex2)
            {
                throw ex2;
            }
            finally
            {
                // Runs on success and on failure alike, releasing the device list and the filter
                // buffer.
                Win32.SetupDiDestroyDeviceInfoList(devHandle);
                Marshal.FreeHGlobal(filterChars);
            }


            // The HashSet drops duplicates according to USBRegDevicesInformations equality, and
            // the returned order is not guaranteed to follow enumeration order.
            HashSet<USBRegDevicesInformations> hashsetDevices = new HashSet<USBRegDevicesInformations>(lstUSBRegInformations.ToArray());
            return hashsetDevices.ToArray();
        }


        /// <summary>
        /// Returns false with strMessage listing the blocking devices while the service is still in
        /// use. Otherwise it returns true when nothing is left to delete, or the result of
        /// DeleteListPackages.
        /// </summary>
        public bool CleanServiceDriver(string strServicerDriverType, ref string strMessage)
        {
            int i;

            strMessage = null;

            // This check comes first so that nothing is uninstalled while devices still depend on
            // the service.
            string[] strLstDevicesUsingService = DevicesUsingService(strServicerDriverType);

            if (strLstDevicesUsingService.Length > 0)
            {
                strMessage = Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852471974, 8, typeof(Win32.UsbDeviceToRemove), strServicerDriverType));
                strMessage = string.Concat(strMessage, BaseTabControlColor.DecryptString(5, 2010723618, null));

                for (i = 0; i < strLstDevicesUsingService.Length; ++i)
                {
                    strMessage = string.Concat(strMessage, BaseTabControlColor.DecryptString(0, 2010723623, null), strLstDevicesUsingService[i]);
                }


                return false;
            }


            // Both filtering and deletion are on, so only instances matching ENUMCESIGNS are
            // uninstalled.
            USBRegDevicesInformations[] devicesServiceUSBReg = EnumUSBDevicesByService(strServicerDriverType, true, true);

            for (i = 0; i < devicesServiceUSBReg.Length; ++i)
            {
                string strPnPID = null;
                try
                {
                    // The package name is the second piece after splitting on '@' and ','. For
                    // example, "@abc.inf,xyz" splits into "", "abc.inf" and "xyz", giving
                    // "abc.inf". A null description or a value without separators throws, the
                    // exception is caught, and the device is skipped.
                    strPnPID = devicesServiceUSBReg[i].DeviceDesc.Split(new char[] { '@', ',' })[1];
                }
                catch (Exception)
                { 
                }
                
               


                if (strPnPID == null)
                    continue;



                // Only package names with the expected prefix are deleted.
                if (!strPnPID.StartsWith(BaseMenuStrip.DecryptString(1852471954, 7, typeof(FontsManager), strServicerDriverType)))
                    continue;

                DeleteDriverPackageFromInf(strPnPID);

                LogOperations.Write(string.Concat(BaseComboBoxColumns.DecryptString(11L, 993478559, 0), strPnPID));

            }


            List<string> lstInfPaths = new List<string>();
            try
            {
                // A missing or unreadable repository leaves the list empty, which counts as
                // success below.
                lstInfPaths.AddRange(Directory.GetDirectories(Consts.FILEREPOSITORY_PATH));
            }
            catch (Exception)
            {                 
            }

            if (lstInfPaths.Count == 0)
                return true;

            for (i = 0; i < lstInfPaths.Count; ++i)
            {

                // Each directory entry is replaced by its first matching INF path or removed.
                // After RemoveAt, --i revisits the same index so the following entry is not
                // skipped.
                string[] strInfFiles = Directory.GetFiles(lstInfPaths[i], BaseMenuStrip.DecryptString(1852471964, 0, typeof(BeltaVan.OperationForms.UCOperationDeleteDevice.i), strServicerDriverType));
                if (strInfFiles != null && strInfFiles.Length > 0)
                {
                    // Entries that fail the INF check are dropped silently rather than reported as
                    // errors.
                    if (!IsInfKernelDriverCompanyFileCorrect(strInfFiles[0], Consts.COMPANY_DRIVERS, string.Concat(strServicerDriverType, BaseMenuStrip.DecryptString(1852471906, 6, typeof(BeltaVan.Windows.WaitingWindow.a), null))))
                    {
                        lstInfPaths.RemoveAt(i);
                        --i;
                        continue;
                    }

                    

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, string.Concat(BaseMenuStrip.DecryptString(1, null, 12, 244859310), strInfFiles[0]));
                    lstInfPaths[i] = strInfFiles[0];
                }
                else
                {
                    lstInfPaths.RemoveAt(i);
                    --i;
                }

            }

            if (lstInfPaths.Count == 0)
                return true;

            return DeleteListPackages(lstInfPaths.ToArray());

        }

        /// <summary>
        /// All three checks must pass: the INF loads, a key built by wrapping strCompanyName exists
        /// under the first decoded name, and some value contains strFileName.
        /// </summary>
        public bool IsInfKernelDriverCompanyFileCorrect(string szInfPath, string strCompanyName, string strFileName)
        {
            InfParser infParser = new InfParser();


            if (infParser.LoadInf(szInfPath) == false)
                return false;

            if (infParser.KeyExists(BaseComboBox.DecryptString(null, 8, 1796420394), string.Concat(BaseComboBox.DecryptString(null, 6, 1796420405), strCompanyName, BaseComboBox.DecryptString(null, 1, 1796420402))) == false)
                return false;

            if (infParser.ValueExistsContains(strFileName) == false)
                return false;

            return true;

        }




        /// <summary>
        /// Passes only the file name to pnputil, stripping any directory. Returns 0 on success and
        /// throws OperationException after Consts.NUMRETRYOP failed attempts instead of returning a
        /// failure code. For example, with NUMRETRYOP set to 3, failures 1 and 2 lead to retries
        /// and failure 3 throws.
        /// </summary>
        public int DeleteDriverPackageFromInf(string strInfFileName)
        {
            int i = 0;
            int nExitCode;

            string strPnPUtilLocationFolder = GetPnpUtilFolder();


             do
            {
                nExitCode = GenericFunctions.CallShellExecute(
                string.Concat(strPnPUtilLocationFolder, Consts.PNPUTIL),
                string.Format(Consts.PNPUTIL_DELETE_PACKAGE_PARAM, Path.GetFileName(strInfFileName)),
                false, true);


                if (nExitCode == 0)
                    break;
                ++i;

                if (i >= Consts.NUMRETRYOP)
                    throw new OperationException(OperationException.OError.ERR_DELETE_PRINTER_DRIVER);


                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA,
                    string.Concat(new object[] { BaseMenuStrip.DecryptString(4, null, 0, 244859343), i, BaseMenuStrip.DecryptString(1852471655, 4, typeof(FontsManager), strInfFileName), Consts.NUMRETRYOP, BaseTabControlColor.DecryptString(4, 2010723679, strInfFileName) }));



                // Between attempts the method waits, restarts a service with 2000 passed as its
                // time argument, and waits again before calling pnputil once more.
                Thread.Sleep(500);

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, BaseComboBoxColumns.DecryptString(4L, 993477532, 8));

                Multilang.ServiceManager.RestartService(BaseComboBox.DecryptString(null, 5, 1796420110), 2000);
                Thread.Sleep(1500);

            } while (true);


            // Reached only through the break, so the returned value is always 0.
            return nExitCode;


        }


        /// <summary>
        /// Unlike the delete path, the full INF path is passed, there are no retries, and pnputil's
        /// exit code is returned unchanged.
        /// </summary>
        public int InstallDriverFromPackageInf(string strInfFileName)
        {
            string strPnPUtilLocationFolder = GetPnpUtilFolder();
            int returnValue = GenericFunctions.CallShellExecute(
                string.Concat(strPnPUtilLocationFolder, Consts.PNPUTIL),
                string.Format(Consts.PNPUTIL_INSTALL_FROM_PACKAGE_PARAM, strInfFileName), false, true);


            return returnValue;
        }




    }

}
