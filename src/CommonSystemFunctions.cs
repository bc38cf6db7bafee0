/*
 * Printer and driver cleanup operations, each exposed as an OP_ method that calls a helper
 * returning bool and turns a false result into an OperationException carrying an error code, so
 * callers handle failures by catching rather than by testing results. GetClass picks, at run time,
 * the subclass whose OsSupported list holds the running operating system, and the OP_ methods are
 * then called on that instance. Printer removal checks the printer's state first, deletes its
 * forms while the printer still exists, reads its device and container IDs by printer name, and
 * only then deletes the printer, its user settings and the container's devices.
 */
using System;
using System.Reflection;
using BeltaVan.Operations;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ServiceProcess;
using BeltaVan.Windows;

namespace BeltaVan
{
    /*
     * Class for shared functions
     */ 
   
    partial class CommonSystemFunctions
    {
        /// <summary>
        /// OS values a subclass declares it handles. GetClass reads them right after calling the
        /// parameterless constructor, so they must be set by then; a null array would throw at the
        /// Length check in GetClass.
        /// </summary>
        OSManager.OS[] osSupported; 
        

        public void OP_UninstallOtherDriverVirtualUSBCom()
        {
            bool   bRes;
            string sErr = null;
           

            // CleanServiceDriver signals failure by returning false and may fill sErr; its
            // specific text is preferred, and the generic ERR_DELETE_DRIVER is used only when sErr
            // is still null.
            bRes = CleanServiceDriver(Consts.DRVTYPE_CECDCVUC, ref sErr);
            if (!bRes)
            {
                if (sErr != null) throw new OperationException(OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION, sErr);
                throw new OperationException(OperationException.OError.ERR_DELETE_DRIVER);
            }
        }
              
        public void OP_UninstallOtherDriverCeScanIO()
        {
            bool   bRes;
            string sErr = null;
                       
            // Same failure handling as the other driver types: a detailed message if one came
            // back, otherwise the generic code.
            bRes = CleanServiceDriver(Consts.DRVTYPE_CESCANIO, ref sErr);
            if (!bRes)
            {
                if (sErr != null) throw new OperationException(OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION, sErr);
                throw new OperationException(OperationException.OError.ERR_DELETE_DRIVER);
            }
        }
        

        public void OP_UninstallOtherDriverCesiUsb()
        {
            string sErr = null;
            bool   bRes;
                       
            // Same pattern for a third driver type.
            bRes = CleanServiceDriver(Consts.DRVTYPE_CESIUSB, ref sErr);
            if (!bRes)
            {
                if (sErr != null) throw new OperationException(OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION, sErr);
                throw new OperationException(OperationException.OError.ERR_DELETE_DRIVER);
            }
           
        }

        public void OP_CleanNotUsedPackages()
        {
            bool bRes;

            bRes = CleanUnUsedPackages();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_PACKAGES);
        }

        public void OP_CleanNotUsedForms()
        {
            bool bRes;           

            bRes = CleanUnUsedForms();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_FORMS);
            
        }
        
        
        /*
         * Clean all the device installed not used by any device
       */ 
        public void OP_CleanUSBPlugLinks(WaitingWindow ww) 
        {
            bool bRes;
            // Devices installed but not used are removed first, with progress shown in ww, then
            // unknown USB devices; a failure in the first step throws before the second runs.
            bRes = CleanUsbDeviceInstalledNotUsed(ww);
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_USB_DEVICE_NOT_INSTALLED);

            bRes = DeleteUSBDevicesUnknow();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_USB_DEVICE_UNKNOW);
        }

        public void OP_CleanPrintProcessors()
        {
            bool bRes;

            bRes = DeleteUnusedCEPrintProcessor();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_UNUSED_PP);
        }
                

        public void OP_CleanTmpFolders()
        {
            bool bRes;

            bRes = DeleteTMPFolders();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_TMP_FOLDERS);
        }

        public void OP_CleanFacilityTool()
        {
            bool bRes;

            bRes = DeleteFacilityTool();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_FACILITY_TOOLS);
        }

        public void OP_CleanLmRegistry()
        {
            bool bRes;
            string[] lmFileList;
			/* Clean unused CN files */
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "Clean unused LM CN files.");
            // Registry entries are cleaned before the files; if this fails, nothing is attempted
            // on the files.
            bRes = CleanUnUsedLmRegistry();
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_LM_REGISTRY);

            /* Clean unused LM Files */ 
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "Clean unused LM Files.");
            // A non-null result is treated as the list of files that could not be deleted, and
            // null as full success. An empty but non-null array still throws, with only the header
            // and end texts.
            lmFileList = CleanUnUsedLmFiles();
            if (lmFileList != null)
            {
                String sErrorMessage;

                sErrorMessage = Multilang.Res.GetTextElement(Model.CNFILE_ERROR_UNDELETED);

                foreach (String sFileName in lmFileList)
                {
                    // For files "a" and "b", the message is the header, a newline, "a", a newline,
                    // "b", a newline, then the end text.
                    sErrorMessage = sErrorMessage + Environment.NewLine + sFileName;
                }

                sErrorMessage = sErrorMessage + Environment.NewLine + Multilang.Res.GetTextElement(Model.CNFILE_ERROR_UNDELETED_END);

                throw new OperationException(OperationException.OError.ERR_DELETE_LM_FILES, sErrorMessage);
            }
        }


        public void OP_UninstallPrinter(WaitingWindow ww, PrinterInformations printerInfo, bool bUninstallDriver)
        {
            bool bRes;
            string Id;
            string strContainerID;
            DeviceContainersInformations devInfoDCI;

            /* check if the printer exists */
            bRes = false;
            // Preconditions are checked in order, each with its own error: the printer is
            // installed, and its queue is empty. The online check applies only to USB ports and
            // only while ApplicationSwitch.CHECK_PRINTER_USB_ONLINE is on.
            if(!IsPrinterInstalled(printerInfo.PrinterName))
                throw new OperationException(OperationException.OError.ERR_PRINTER_NOT_AVAILABLE);

            /* check if no docs are pending in the queue */
            if(GetNumberOfDocInQueue(printerInfo.PrinterName)>0)
                throw new OperationException(OperationException.OError.ERR_PRINTER_DOCS_QUEUE);

            /* check if the printer is online */
            if(printerInfo.PortType == PrinterInformations.PTYPE.USB)
                if(ApplicationSwitch.CHECK_PRINTER_USB_ONLINE)
                    if(IsPrinterOnLine(printerInfo.PrinterName)) throw new OperationException(OperationException.OError.ERR_PRINTER_IN_USE);

            // Forms are removed only when the driver goes too, and before the printer, because
            // DeleteForms opens the printer by name and could no longer do so once it is deleted.
            if (bUninstallDriver)
            {
                /* Delete Form Before Printer */
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Multilang.Res.GetTextElement(Model.DATA_DELETE_FORMS));
                bRes = DeleteForms(printerInfo);
                if (!bRes)
                    throw new OperationException(OperationException.OError.ERR_DELETE_FORMS);
            }

            // Both IDs are looked up from the printer name, so they are read while the printer
            // still exists and are used after it is deleted.
            Id                = GetDeviceInstanceId(printerInfo.PrinterName);            
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, String.Format(Multilang.Res.GetTextElement(Model.PRINTER_DEVICE_INSTANCE_ID), printerInfo.PrinterName, Id));
            
            strContainerID    = GetContainerID(Id);
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, String.Format(Multilang.Res.GetTextElement(Model.PRINTER_CONTAINER_ID), printerInfo.PrinterName, strContainerID));            

            /* Delete printer */
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Multilang.Res.GetTextElement(Model.DATA_DELETE_PRINTER));
            bRes = DeletePrinter(printerInfo.PrinterName);
            if (!bRes)
                throw new OperationException(OperationException.OError.ERR_DELETE_PRINTER);
                
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Multilang.Res.GetTextElement(Model.DATA_DELETE_PRINTER_SETTINGS));
            /* Delete Windows User Preference Settings  */
            bRes = DeletePrinterUserSettings(printerInfo.PrinterName);
            if (!bRes)
                throw new OperationException(OperationException.OError.ERR_DELETE_PRINTER_SETTINGS);

            /* device INF and device container related deletion */
            if(strContainerID!=null)
            {
               
                // This stage runs only when a container ID was found. A null result from
                // EnumDevicesFromContainerID is reported as ERR_DELETE_USBPRINT.
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Multilang.Res.GetTextElement(Model.DATA_DELETE_USBPRINT));
                
                /* get the device ids associated to the container of the deleting printer */
                devInfoDCI = EnumDevicesFromContainerID(strContainerID, null, true);
                if(devInfoDCI==null)
                    throw new OperationException(OperationException.OError.ERR_DELETE_USBPRINT);
                
            }
        }

        /// <summary>
        /// Removes a printer driver that no printer uses any more: the driver, the USB Enum keys of
        /// its VID/PID, and its packages in the driver store.
        /// </summary>
        public void OP_UninstallPrinterDriver(string strDriverName)
        {
            bool bRes;

            // The driver is refused while any installed printer still uses it.
            if (GetHowMayPrinterWithThisDriver(strDriverName) > 0)
                throw new OperationException(OperationException.OError.ERR_PRINTER_DRIVER_IN_USE);

            // What identifies the driver is read before the driver and its registry key are gone.
            PrinterDriverInformations[] driversArray = EnumPrintersDrivers(false);
            string strInfPath = GetDriverInfPath(strDriverName);

            bRes = DeletePrinterDriver(strDriverName);
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_PRINTER_DRIVER);

            // It receives the driver list captured before the driver was deleted, so the deleted
            // driver can still be matched in it.
            bRes = CleanEnumUsbDriverKeys(driversArray, strDriverName);
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_ENUMUSB_KEYS);

            // With && short-circuiting, DeleteAllPrinterDriverPackages runs only if
            // DeletePrinterDriverPackage succeeded.
            bRes = DeletePrinterDriverPackage(strDriverName, strInfPath) && DeleteAllPrinterDriverPackages(strDriverName);
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_PACKAGES);
        }

        /// <summary>
        /// The .inf files of a repository package: strPackagePath is the package folder or a file
        /// in it; bRecursive also searches its subfolders.
        /// </summary>
        public string[] EnumPackageDrivers(string strPackagePath, bool bRecursive)
        {
            // A path that is not an existing folder is taken as a file, and its parent folder is
            // searched. For a root path GetDirectoryName gives null, which makes GetFiles throw
            // and lands in the catch.
            string folder = System.IO.Directory.Exists(strPackagePath) ? strPackagePath : System.IO.Path.GetDirectoryName(strPackagePath);
            try
            {
                return System.IO.Directory.GetFiles(folder, "*.inf", bRecursive ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly);
            }
            catch (Exception)
            {
                // Any failure, such as a missing folder or denied access, yields an empty array,
                // so callers cannot tell an error apart from a package with no .inf files.
                return new string[0];
            }
        }

        public void OP_DeleteListEnumUSBDevices(EnumDevicesInformations[] enumDevicesArray, WaitingWindow ww)
        {
            EnumUSBDevices(enumDevicesArray, false, ww, true);
        }

        public void OP_DeleteListPackages(String[] infPathsArray, WaitingWindow ww)
        {
            bool bRes;

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "DeleteListPackages.");
            
            /* Delete INFs */
            bRes = DeleteListPackages(infPathsArray);
            // A false result from deleting the listed packages is reported with the same code as
            // driver package removal.
            if (!bRes) throw new OperationException(OperationException.OError.ERR_DELETE_PACKAGES);
        }

        public OSManager.OS[] OsSupported
        {
            get
            {
                return osSupported;
            }

            set
            {
                osSupported = value;
            }
        }

        /// <summary>
        /// Scans every type in the executing assembly and, for each subclass of
        /// CommonSystemFunctions, builds an instance through its parameterless constructor. A
        /// subclass without one makes the Invoke call fail. It returns the first instance whose
        /// OsSupported contains the running OS, or null if none does. GetTypes has no guaranteed
        /// order, so if two subclasses list the same OS, which one wins is not defined.
        /// </summary>
        public static CommonSystemFunctions GetClass()
        {
            CommonSystemFunctions retVal;
            CommonSystemFunctions classInstance;            
            Type[]        typeArray;
            OSManager.OSType systemVersion;
            OSManager.OS[] osSupported;
            Type          classType;
            int           typeIndex;
            int           versionIndex;

            retVal = null;

            /* Get operating system version */
            systemVersion = OSManager.GetSystemVersion();

            /* Load assembly */
            typeArray = Assembly.GetExecutingAssembly().GetTypes();

            /* Check the class where the specified OS is supported */
            typeIndex = 0;
            // The outer loop ends as soon as retVal is set; the inner break only leaves the
            // version loop.
            while ((typeIndex < typeArray.Length) && (retVal == null))
            {
                /* Get class type */
                classType                 = typeArray[typeIndex];

                /* Check if class  is a function class */
                if (classType.IsSubclassOf(typeof(CommonSystemFunctions)))
                {
                    /* Get instance */
                    classInstance = (CommonSystemFunctions)classType.GetConstructor(Type.EmptyTypes).Invoke(null);

                    /* Get OSs supported */
                    osSupported   = classInstance.OsSupported;

                    /* Check if operating system is supported */
                    versionIndex      = 0;
                    while (versionIndex < osSupported.Length)
                    {
                        // For example, with OsSupported {X, Y} and the running OS equal to Y, the
                        // match is found at versionIndex 1 and that instance is returned.
                        if (systemVersion.OperatingSystem == osSupported[versionIndex])
                        {
                            retVal = classInstance;
                            break;
                        }

                        versionIndex++;
                    }                    
                }

                typeIndex++;
            }


            return (retVal);
        }


        /*
         * Delete Form Before Printer
         */
        public bool DeleteForms(PrinterInformations printerInfo)
        {

            // Returns true without opening the printer when there are no forms. It returns false
            // only if the printer cannot be opened. Failures on single forms are logged, and true
            // is still returned.
            IntPtr hPrinter;
            int i;
            string strFormName;
            Win32.PRINTER_DEFAULTS prndef;

            prndef = new Win32.PRINTER_DEFAULTS();
            // Full access is requested so that the handle can be used to delete forms.
            prndef.DesiredAccess = Win32.PRINTER_ALL_ACCESS;
            
            /* aucun form a supprimer */
            if (printerInfo.Forms == null)
                return true;

            // A return of 0 from OpenPrinter is failure; in that case no handle was obtained, so
            // nothing has to be closed.
            if (Win32.OpenPrinter (printerInfo.PrinterName, out hPrinter, ref prndef) == 0)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, Multilang.Res.GetTextElement(Model.ERROR_DELETE_FORM));
                return false;
            }

            for (i = 0; i < printerInfo.Forms.Length; i++) {
                strFormName = printerInfo.Forms[i];

                // Forms that fail the IsFormCompanyCorrect check against Consts.COMPANY_FORMS are
                // skipped and only logged.
                if (!this.IsFormCompanyCorrect(strFormName, Consts.COMPANY_FORMS))
                {
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,String.Format( Multilang.Res.GetTextElement(Model.DATA_DELETE_FORM), strFormName));
                    continue;
                }

                if (Win32.DeleteForm (hPrinter, strFormName)) {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, String.Format(Multilang.Res.GetTextElement( Model.DATA_OK_DELETE_FORM) ,strFormName));
                    LogOperations.Write (String.Format(Multilang.Res.GetTextElement( Model.DATA_OK_DELETE_FORM), strFormName));
                }
                else {
                    LogOperations.Write (String.Format(Multilang.Res.GetTextElement( Model.ERROR_DELETE_FORM), strFormName));
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, String.Format(Multilang.Res.GetTextElement( Model.LOG_DATA_DELETE_FORM_ERROR), strFormName));
                }
            }
            // The handle is closed once, after the loop, whether or not each form was deleted.
            Win32.ClosePrinter (hPrinter) ;
            return true;
        }

        /* get the Microsoft form list */
        public string[] GetCompleteFormList()
        {
            // Returns the subkey names under Consts.CONTROL_PRINT_FORMS in HKEY_LOCAL_MACHINE.
            return RegistryKeys.EnumSubKeys(RegistryHive.LocalMachine, Consts.CONTROL_PRINT_FORMS);
        }

    }
}
