/*
 * Lists Windows device instance IDs through SetupAPI and can uninstall some of them.
 * EnumUSBDevices walks each enumerator in Consts.ENUMDEVICES, can keep only IDs that contain a
 * Consts.ENUMCESIGNS signature or whose registry manufacturer is in Consts.ENUMCEMFG, and
 * uninstalls requested IDs in delete mode. DeleteUSBDevicesUnknow walks the Consts.DRIVERUNKNOW
 * enumerator and uninstalls every ID that contains a marker. Both copy the enumerator to unmanaged
 * memory, open a device info set, read each ID into a freed temporary buffer, and release the set
 * and string in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using BeltaVan.Operations;
using BeltaVan.Windows;

namespace BeltaVan {
	internal partial class CommonSystemFunctions {
		/// <summary>
		/// Énumère les périphériques de chaque énumérateur déclaré dans Consts.ENUMDEVICES.
		/// En mode suppression, désinstalle les périphériques listés dans enumDevicesToDeleteArray.
		/// </summary>
		public EnumDevicesInformations[] EnumUSBDevices(EnumDevicesInformations[] enumDevicesToDeleteArray, bool bFilter, WaitingWindow ww = null, bool bDeleteItems = false) {
			string[] ENUMDEVICES = Consts.ENUMDEVICES;

			List<EnumDevicesInformations> enumDevicesList = new List<EnumDevicesInformations>();
			// Points at the enumDevicesToDeleteArray entry whose EnumType matches the current
			// enumerator. It is only assigned on a match, so otherwise it keeps its earlier value.
			int nIndexToDelete = 0;

			if(ww != null) {
				ww.ProgressMode = WaitingWindow.GMODE.PROGRESSBAR;
				// The bar spans one step per enumerator, and step i is set as each enumerator
				// starts.
				ww.InitProgressBar(ENUMDEVICES.Length);
			}

			for(int i = 0; i < ENUMDEVICES.Length; i++) {
				if(ww != null) ww.SetValueProgressBar(i);

				if(bDeleteItems && enumDevicesToDeleteArray != null) {
					bool bSkip = false;
					string EnumTypeEncode = ENUMDEVICES[i];
					for(int ii = 0; ii < enumDevicesToDeleteArray.Length; ii++) {
						if(EnumTypeEncode != enumDevicesToDeleteArray[ii].EnumType) continue;
						nIndexToDelete = ii;
						// A matching entry with no items skips the whole enumerator, so that
						// enumerator is absent from the returned array.
						if(enumDevicesToDeleteArray[ii].Items.Length == 0) bSkip = true;
						break;
					}

					if(bSkip) continue;
				}

				IntPtr hDevInfo = IntPtr.Zero;
				// SetupDiGetClassDevs takes the enumerator as a pointer; the finally block frees
				// this copy.
				IntPtr ptrEnumerator = Marshal.StringToHGlobalAuto(ENUMDEVICES[i]);

				EnumDevicesInformations enumDevices = new EnumDevicesInformations();
				enumDevices.EnumType = ENUMDEVICES[i];

				Win32.SP_DEVINFO_DATA sdiDevinfoData = new Win32.SP_DEVINFO_DATA();

				try {
					hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, ptrEnumerator, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);
					// cbSize must hold the structure size before SetupDiEnumDeviceInfo is called.
					sdiDevinfoData.cbSize = (uint)Marshal.SizeOf(sdiDevinfoData);

					// Indexes 0, 1, 2… are tried until SetupDiEnumDeviceInfo returns false, which
					// ends the device list.
					for(int j = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, (uint)j, ref sdiDevinfoData); j++) {
						int nRequiredSize = 0;
						// The 259 placeholder characters only size the unmanaged buffer, and that
						// length is passed as its capacity. A failed ID read frees the buffer and
						// skips the device.
						string sData = new string('0', 259);
						IntPtr ptrStr = Marshal.StringToHGlobalAuto(sData);

						if(!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref sdiDevinfoData, ptrStr, sData.Length, ref nRequiredSize)) { Marshal.FreeHGlobal(ptrStr); continue; }
						sData = Marshal.PtrToStringAuto(ptrStr);
						Marshal.FreeHGlobal(ptrStr);

						if(String.IsNullOrEmpty(sData)) continue;

						if(bFilter) {
							bool bMatch = false;
							for(int ii = 0; ii < Consts.ENUMCESIGNS.Length; ii++) {
								// Each signature is upper-cased before the substring search, and
								// the first hit accepts the device.
								if(sData.IndexOf(Consts.ENUMCESIGNS[ii].ToUpper()) == -1) continue;
								Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Signature " + Consts.ENUMCESIGNS[ii] + " found in " + sData);
								bMatch = true;
								break;
							}

							if(!bMatch) {
								string manufacturer = null;
								try {
									// Read failures are ignored, leaving manufacturer null so the
									// device simply does not match.
									manufacturer = (string)Registry.GetValue("DEVICE_ENUM_REGISTRY_KEY\\" + sData, "DEVICE_MANUFACTURER_VALUE", null);
								} catch(Exception) {
								}

								// A device is accepted here only if its manufacturer string
								// exactly equals one of the Consts.ENUMCEMFG entries.
								if(!String.IsNullOrEmpty(manufacturer)) {
									for(int n = 0; n < Consts.ENUMCEMFG.Length; n++) {
										if(manufacturer != Consts.ENUMCEMFG[n]) continue;
										Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Format("{0} -> {1}, returned: {2}", Consts.ENUMCEMFG[n], sData, manufacturer));
										bMatch = true;
										break;
									}
								}
							}

							if(!bMatch) continue;
						}

						Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Enumerating " + sData);
						// The ID is recorded before any uninstall, so the result lists devices as
						// found, including removed ones.
						enumDevices.AddItem(sData);

						if(bDeleteItems == false) continue;

						bool bFindItems = false;
						for(int v = 0; v < enumDevicesToDeleteArray[nIndexToDelete].Items.Length; v++) {
							// An ID must be an exact string match of an item in the selected
							// delete entry before it is uninstalled.
							if(sData != enumDevicesToDeleteArray[nIndexToDelete].Items[v]) continue;
							bFindItems = true;
							break;
						}

						if(bFindItems == false) continue;

						bool bResult = Win32.DiUninstallDevice(IntPtr.Zero, hDevInfo, ref sdiDevinfoData, 0, IntPtr.Zero);
						// The error code is read right after the uninstall call, before later
						// calls can replace it.
						long nResult = Marshal.GetLastWin32Error();
						Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstalling " + sData + ", returned: " + bResult + ", code " + nResult);

						if(bResult) {
							LogOperations.Write("Device " + sData + " removed.");
						} else {
							LogOperations.Write("Device " + sData + " could not be removed.");
						}
					}
				} catch(Exception exp) {
					throw exp;
				} finally {
					Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
					Marshal.FreeHGlobal(ptrEnumerator);
				}

				// The enumerator is added even when it yielded no items.
				enumDevicesList.Add(enumDevices);
			}

			// Switches the window back from the progress bar once every enumerator is done.
			if(ww != null) ww.ProgressMode = WaitingWindow.GMODE.CIRCLE;

			return enumDevicesList.ToArray();
		}

		/// <summary>
		/// Supprime tous les périphériques qui n'ont pas de driver attaché.
		/// </summary>
		/// <returns>True en cas de succès, sinon False en cas d'echec.</returns>
		public bool DeleteUSBDevicesUnknow() {
			IntPtr hDevInfo = IntPtr.Zero;
			IntPtr ptrEnumerator = Marshal.StringToHGlobalAuto(Consts.DRIVERUNKNOW); // Not use ENUMDEVICES
			Win32.SP_DEVINFO_DATA sdiDevinfoData = new Win32.SP_DEVINFO_DATA();

			try {
				hDevInfo = Win32.SetupDiGetClassDevs(IntPtr.Zero, ptrEnumerator, IntPtr.Zero, Win32.DIGCF_ALLCLASSES);
				sdiDevinfoData.cbSize = (uint)Marshal.SizeOf(sdiDevinfoData);

				for(int j = 0; Win32.SetupDiEnumDeviceInfo(hDevInfo, (uint)j, ref sdiDevinfoData); j++) {
					int nRequiredSize = 0;
					string sData = new string('0', 259);
					IntPtr ptrStr = Marshal.StringToHGlobalAuto(sData);

					if(!Win32.SetupDiGetDeviceInstanceId(hDevInfo, ref sdiDevinfoData, ptrStr, sData.Length, ref nRequiredSize)) { Marshal.FreeHGlobal(ptrStr); continue; }

					sData = Marshal.PtrToStringAuto(ptrStr);
					Marshal.FreeHGlobal(ptrStr);

					if(String.IsNullOrEmpty(sData)) continue;
					// A device is removed only if the marker is found after the first character; a
					// match at index 0 or no match skips it.
					if(sData.IndexOf("UNKNOWN_DEVICE_MARKER") <= 0) continue;
					Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Suppression du périphérique " + sData);

					bool bResult = Win32.DiUninstallDevice(IntPtr.Zero, hDevInfo, ref sdiDevinfoData, 0, IntPtr.Zero);
					long nResult = Marshal.GetLastWin32Error(); // Permet d'afficher le code d'erreur concernant l'unistall de la device
					Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstalling " + sData + ", returned: " + bResult + ", code " + nResult);

					if(bResult) {
						LogOperations.Write("Device " + sData + " removed.");
					} else {
						LogOperations.Write("Device " + sData + " could not be removed.");
					}
				}
			} catch(Exception exp) {
				throw exp;
			} finally {
				Win32.SetupDiDestroyDeviceInfoList(hDevInfo);
				Marshal.FreeHGlobal(ptrEnumerator);
			}

			// Returns true whenever no exception occurs; individual uninstall failures are only
			// logged.
			return true;
		}
	}
}
