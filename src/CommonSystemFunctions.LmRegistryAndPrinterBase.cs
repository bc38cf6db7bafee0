using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;

using BeltaVan.Operations;

namespace BeltaVan
{
	/// <summary>
	/// Summary description for CommonSystemFunctions.
	/// </summary>
	partial class CommonSystemFunctions
	{
		/// <summary>
		/// Clean unused printer registry entries.
		/// </summary>
		/// <returns></returns>
		public bool CleanUnUsedLmRegistry()
		{
			// printers
			string[] sKeys;
			string sKey;
			int i = 0;

			PrinterInformations[] printers;
			List<string> printersList;

			// Only printers with IsLMDriver set go into the keep-list. Every section below deletes
			// any subkey whose name is neither in this list nor an installed printer's.
			// CleanUnUsedLmRegistry reads Length from this result, so EnumPrinter must return an
			// array, even an empty one.
			printers = EnumPrinter();
			printersList = new List<string>();

			for(int cpt = 0; cpt < printers.Length; ++cpt)
			{					
				if(printers[cpt].IsLMDriver)
				{
					printersList.Add(printers[cpt].PrinterName);
				}
			}

			// 1] Open the registry key which holds the names of printers installed
			sKeys = RegistryKeys.EnumSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Printers");
			// The subkey names are captured in sKeys before any deletion, so removing keys inside
			// the loop does not change what is being iterated.
			foreach (string knownKey in sKeys)
			{
				// 2] check the Known Sub key is there in the printers installed
				sKey = knownKey;

				int index = -1;
				// Array.IndexOf compares strings with ordinal, case-sensitive equality; a key that
				// differs from an installed printer name only in letter case is still kept, as
				// IsPrinterInstalled looks the printer up without regard to case.
				index = Array.IndexOf(printersList.ToArray(), sKey);

				if (index == -1 && !IsPrinterInstalled(sKey))
				{
					// 3] Remove the sub Key from the registry which was not found on the installed printers
					RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Printers", sKey);

					// 4] log a message that one sub key of [HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print\Printers] has been deleted
					LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\{1}", RegistryHive.LocalMachine, sKey));
				}
			}

			// 1] Open the registry key which is empty
			if (RegistryKeys.KeyExists(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Printers"))
			{
				// This re-enumerates after the deletions above. The parent key is removed only
				// when no subkeys and no values are left, so a printer still installed keeps its
				// parent. Passing null as the subkey name targets the parent itself. "{HOLE_KEY}"
				// stands in for a subkey name in the log line.
				if (RegistryKeys.EnumSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Printers").Length == 0 && RegistryKeys.EnumSubValues(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Printers").Length == 0)
				{
					//No keys, we can close
					RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Printers", null);
					// 4] log a message that [HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print\Printers] has been deleted
					LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\{1}", RegistryHive.LocalMachine, "{HOLE_KEY}"));
				}
			}

			// For all other Known Sub keys not found from the 'installedOn the registry
			// 1] Open the registry key which holds the names of printers installed
			sKeys = RegistryKeys.EnumSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider");

			// Every section reads Length directly, so EnumSubKeys has to return an empty array
			// rather than null when there is nothing to list.
			if (sKeys.Length > 0)
			{
				for (i = 0; i < sKeys.Length; i++)
				{
					sKey = sKeys[i];

					int index = -1;
					index = Array.IndexOf(printersList.ToArray(), sKey);

					if (index == -1 && !IsPrinterInstalled(sKey))
					{
						// 3] Remove the sub Key from the registry which was not found on the installed printers
						RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider", sKey);

						// 4] log a message that one sub key of [HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider] has been deleted
						LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\SYSTEM\\CurrentControlSet\\Control\\Print\\Providers\\Client Side Rendering Print Provider\\{1}", RegistryHive.LocalMachine, sKey));
					}
				}
			}

			// 1] Open the registry key which is empty
			if (RegistryKeys.KeyExists(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider"))
			{
				if (RegistryKeys.EnumSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider").Length == 0)
				{
					//No keys, we can close
					RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider", null);
					// 4] log a message that [HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print\Providers\Client Side Rendering Print Provider] has been deleted
					LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\SYSTEM\\CurrentControlSet\\Control\\Print\\Providers\\Client Side Rendering Print Provider\\{1}", RegistryHive.LocalMachine, "{HOLE_KEY}"));
				}
			}

			// 1] Open the registry key which holds the names of printers installed
			sKeys = RegistryKeys.EnumSubKeys(RegistryHive.CurrentUser, @"SYSTEM\CurrentControlSet\Control\Print\Printers");
			// This is the same prune-then-remove-if-empty pass, run against the current user's
			// hive instead of the local machine.
			if (sKeys.Length > 0)
			{
				for (i = 0; i < sKeys.Length; i++)
				{
					sKey = sKeys[i];

					int index = -1;
					index = Array.IndexOf(printersList.ToArray(), sKey);

					if (index == -1 && !IsPrinterInstalled(sKey))
					{
						// 3] Remove the sub Key from the registry which was not found on the installed printers
						RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.CurrentUser, @"SYSTEM\CurrentControlSet\Control\Print\Printers", sKey);

						// 4] log a message that one sub key of [HKEY_Current_User\SYSTEM\CurrentControlSet\Control\Print\Printers] has been deleted
						LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\{1}", RegistryHive.CurrentUser, sKey));
					}
				}
			}

			// 1] Open the registry key which is empty
			if (RegistryKeys.KeyExists(RegistryHive.CurrentUser, @"SYSTEM\CurrentControlSet\Control\Print\Printers"))
			{
				if (RegistryKeys.EnumSubKeys(RegistryHive.CurrentUser, @"SYSTEM\CurrentControlSet\Control\Print\Printers").Length == 0)
				{
					//No keys, we can close
					RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.CurrentUser, @"SYSTEM\CurrentControlSet\Control\Print\Printers", null);
					// 4] log a message that [HKEY_Current_User\SYSTEM\CurrentControlSet\Control\Print\Printers] has been deleted
					LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\{1}", RegistryHive.CurrentUser, "{HOLE_KEY}"));
				}
			}

			//DEVICES
			string[] users;
			// Each entry is a key name directly under HKEY_USERS and is used as the first segment
			// of the per-user Devices path.
			users = RegistryKeys.EnumUsersRegkeys();
			if (users.Length > 0)
			{
				foreach (string user in users)
				{
					// The user is logged before any of that user's keys are touched, so the log
					// shows which profile a following deletion belongs to.
					Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, String.Format(@"HKEY_USERS\...\Software\Microsoft\Windows NT\CurrentVersion\Devices[{0}]", user));

					// 1] Open the registry key which holds the names of printers installed
					sKeys = RegistryKeys.EnumSubKeys(RegistryHive.Users, user + @"\Software\Microsoft\Windows NT\CurrentVersion\Devices");
					// Subkey names under Devices are compared against the same keep-list of
					// printer names and installed printers as the machine-wide keys.
					if (sKeys.Length > 0)
					{
						for (i = 0; i < sKeys.Length; i++)
						{
							sKey = sKeys[i];

							int index = -1;
							index = Array.IndexOf(printersList.ToArray(), sKey);

							if (index == -1 && !IsPrinterInstalled(sKey))
							{
								// 3] Remove the sub Key from the registry which was not found on the installed printers
								RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.Users, user + @"\Software\Microsoft\Windows NT\CurrentVersion\Devices", sKey);

								// 4] log a message that one sub key of [HKEY_USERS\eg .DEFAULT[SID]\Software\Microsoft\Windows NT\CurrentVersion\Devices]] has been deleted
								LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\{1}\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Devices\\{2}", RegistryHive.Users, user, sKey));
							}
						}
					}

					// 1] Open the registry key which is empty
					if (RegistryKeys.KeyExists(RegistryHive.Users, user + @"\Software\Microsoft\Windows NT\CurrentVersion\Devices"))
					{
						// Unlike the other sections, this log line ends at Devices with no
						// "{HOLE_KEY}" suffix.
						// The printers of the user are values of Devices, so it is removed only when it
						// holds neither subkeys nor values.
						if (RegistryKeys.EnumSubKeys(RegistryHive.Users, user + @"\Software\Microsoft\Windows NT\CurrentVersion\Devices").Length == 0 && RegistryKeys.EnumSubValues(RegistryHive.Users, user + @"\Software\Microsoft\Windows NT\CurrentVersion\Devices").Length == 0)
						{
							//No keys, we can close
							RegistryKeys.DeleteKeyAndSubKeys(RegistryHive.Users, user + @"\Software\Microsoft\Windows NT\CurrentVersion\Devices", null);
							// 4] log a message that [HKEY_USERS\eg .DEFAULT[SID]\Software\Microsoft\Windows NT\CurrentVersion\Devices] has been deleted
							LogOperations.Write(string.Format("DELETED FROM REGISTRY : {0}\\{1}\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Devices", RegistryHive.Users, user));
						}
					}
				}
			}
			
			//END
			return true;
		}

		/// <summary>
		/// Get PNPUTIL.EXE path
		/// </summary>
		/// <returns>Path</returns>
		private string GetPnpUtilFolder()
		{
			string sPath = "";

			// Environment.SystemDirectory has no trailing backslash, so one is added. Every
			// non-null return ends in a backslash.
			sPath = Environment.SystemDirectory + @"\";

			if (File.Exists(Path.Combine(sPath, Consts.PNPUTIL)))
			{
				Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, string.Format("[PNPUTIL]\t{0}", sPath));

				return sPath;
			}

			// This fixed folder is the fallback when the system directory does not contain the
			// utility.
			sPath = @"C:\Windows\SYSTEM32\";

			if (File.Exists(Path.Combine(sPath, Consts.PNPUTIL)))
			{
				Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, string.Format("[PNPUTIL]\t{0}", sPath));

				return sPath;
			}

			//Try to call it and see.
			try
			{
				// The utility is launched by bare name to see if it can be started at all. If the
				// launch throws, null is returned. If it succeeds, the fixed folder is returned
				// even though the file check above found nothing there.
				GenericFunctions.CallShellExecute(Consts.PNPUTIL, null, false, false);
				sPath = @"C:\Windows\SYSTEM32\";
			}
			catch (Exception)
			{
				Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format("Unable to locate [PNPUTIL]"));

				return null;
			}

			return sPath;
		}

		/// <summary>
		/// DeletePrinter : Delete printer
		/// </summary>
		/// <param name="sPrinterName">Printer name</param>
		/// <returns>
		/// True or False
		/// </returns>
		public virtual bool DeletePrinter(string sPrinterName)
		{
			// The base returns false. Real behaviour comes only from an override.
			return false;
		}

		/// <summary>
		/// DeletePrinterDriver : Delete printer driver
		/// </summary>
		/// <param name="sDriverName">Driver name</param>
		/// <returns>
		/// True or False
		/// </returns>
		public virtual bool DeletePrinterDriver(string sDriverName)
		{
			return false;
		}

		/// <summary>
		/// EnumPrinter : Get printers information
		/// </summary>
		/// <returns>
		/// PrinterInformations[]
		/// </returns>
		public virtual PrinterInformations[] EnumPrinter()
		{
			// The base returns null, so any caller that reads the result needs an override that
			// returns an array.
			return null;
		}

		/// <summary>
		/// EnumPrinterForms : 
		/// </summary>
		/// <param name="strPrinterName">Printer name</param>
		/// <returns>
		/// Array
		/// </returns>
		public virtual string[] EnumPrinterForms(string strPrinterName)
		{
			return null;
		}

		/// <summary>
		/// EnumPrintersDrivers : Get printers drivers information
		/// </summary>
		/// <param name="bFilterUsed"></param>
		/// <returns>PrinterDriverInformations[]</returns>
		public virtual PrinterDriverInformations[] EnumPrintersDrivers(bool bFilterUsed)
		{
			return null;
		}

		/// <summary>
		/// GetHowMayPrinterWithThisDriver()
		/// </summary>
		/// <returns>
		/// Counter
		/// </returns>
		public virtual int GetHowMayPrinterWithThisDriver(string szDriverName)
		{
			// The base always reports zero printers for any driver name.
			return 0;
		}

		/// <summary>
		/// IsPrinterInstalled()
		/// </summary>
		/// <param name="szPrinterName"></param>
		/// <returns></returns>
		public virtual bool IsPrinterInstalled(string szPrinterName)
		{
			bool bRes = false;

			return bRes;
		}

		/// <summary>
		/// IsPrinterDriverLM()
		/// </summary>
		/// <param name="szDriverName"></param>
		/// <param name="szDriverDependentFiles"></param>
		/// <returns></returns>
		public virtual bool IsPrinterDriverLM(string szDriverName, string[] szDriverDependentFiles)
		{
			bool bRes = false;

			return bRes;
		}

		/// <summary>
		/// GetDriverDependentFiles()
		/// </summary>
		/// <returns></returns>
		public virtual string[] GetDriverDependentFiles(string szDriverName)
		{
			return null;
		}

		[DllImport("shlwapi.dll", CharSet=CharSet.Auto, ExactSpelling=false)]
		private extern static int StrCmpLogicalW(string s1, string s2);
	}
}
