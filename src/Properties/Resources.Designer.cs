namespace BeltaVan.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BeltaVan.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CompanyForms {
            get {
                return ResourceManager.GetString("CompanyForms", resourceCulture);
            }
        }
        
        internal static string FileRepositoryFolder {
            get {
                return ResourceManager.GetString("FileRepositoryFolder", resourceCulture);
            }
        }
        
        internal static string CompanyDrivers {
            get {
                return ResourceManager.GetString("CompanyDrivers", resourceCulture);
            }
        }
        
        internal static string OemInfFolder {
            get {
                return ResourceManager.GetString("OemInfFolder", resourceCulture);
            }
        }
        
        internal static string OemInfSubFolder {
            get {
                return ResourceManager.GetString("OemInfSubFolder", resourceCulture);
            }
        }
        
        internal static string DrvTypeCecdcvuc {
            get {
                return ResourceManager.GetString("DrvTypeCecdcvuc", resourceCulture);
            }
        }
        
        internal static string DrvTypeCesiusb {
            get {
                return ResourceManager.GetString("DrvTypeCesiusb", resourceCulture);
            }
        }
        
        internal static string DrvTypeCescanio {
            get {
                return ResourceManager.GetString("DrvTypeCescanio", resourceCulture);
            }
        }
        
        internal static string PnpUtilFolder {
            get {
                return ResourceManager.GetString("PnpUtilFolder", resourceCulture);
            }
        }
        
        internal static string PnpUtilExe {
            get {
                return ResourceManager.GetString("PnpUtilExe", resourceCulture);
            }
        }
        
        internal static string PnpUtilDeleteParam {
            get {
                return ResourceManager.GetString("PnpUtilDeleteParam", resourceCulture);
            }
        }
        
        internal static string PnpUtilInstallParam {
            get {
                return ResourceManager.GetString("PnpUtilInstallParam", resourceCulture);
            }
        }
        
        internal static string tFileDeleted {
            get {
                return ResourceManager.GetString("tFileDeleted", resourceCulture);
            }
        }
        
        internal static string tErrorDeleteFile {
            get {
                return ResourceManager.GetString("tErrorDeleteFile", resourceCulture);
            }
        }
        
        internal static string CNFILE_ERROR_UNDELETED {
            get {
                return ResourceManager.GetString("CNFILE_ERROR_UNDELETED", resourceCulture);
            }
        }
        
        internal static string CNFILE_ERROR_UNDELETED_END {
            get {
                return ResourceManager.GetString("CNFILE_ERROR_UNDELETED_END", resourceCulture);
            }
        }
        
        internal static string DATA_DELETE_FORMS {
            get {
                return ResourceManager.GetString("DATA_DELETE_FORMS", resourceCulture);
            }
        }
        
        internal static string PRINTER_DEVICE_INSTANCE_ID {
            get {
                return ResourceManager.GetString("PRINTER_DEVICE_INSTANCE_ID", resourceCulture);
            }
        }
        
        internal static string PRINTER_CONTAINER_ID {
            get {
                return ResourceManager.GetString("PRINTER_CONTAINER_ID", resourceCulture);
            }
        }
        
        internal static string DATA_DELETE_PRINTER {
            get {
                return ResourceManager.GetString("DATA_DELETE_PRINTER", resourceCulture);
            }
        }
        
        internal static string DATA_DELETE_PRINTER_SETTINGS {
            get {
                return ResourceManager.GetString("DATA_DELETE_PRINTER_SETTINGS", resourceCulture);
            }
        }
        
        internal static string DATA_DELETE_USBPRINT {
            get {
                return ResourceManager.GetString("DATA_DELETE_USBPRINT", resourceCulture);
            }
        }
        
        internal static string ERROR_DELETE_FORM {
            get {
                return ResourceManager.GetString("ERROR_DELETE_FORM", resourceCulture);
            }
        }
        
        internal static string DATA_DELETE_FORM {
            get {
                return ResourceManager.GetString("DATA_DELETE_FORM", resourceCulture);
            }
        }
        
        internal static string DATA_OK_DELETE_FORM {
            get {
                return ResourceManager.GetString("DATA_OK_DELETE_FORM", resourceCulture);
            }
        }
        
        internal static string LOG_DATA_DELETE_FORM_ERROR {
            get {
                return ResourceManager.GetString("LOG_DATA_DELETE_FORM_ERROR", resourceCulture);
            }
        }
        
        internal static string PS_InfPath {
            get {
                return ResourceManager.GetString("PS_InfPath", resourceCulture);
            }
        }
        
        internal static string PS_SpoolerStopped {
            get {
                return ResourceManager.GetString("PS_SpoolerStopped", resourceCulture);
            }
        }
        
        internal static string PS_SpoolerStarted {
            get {
                return ResourceManager.GetString("PS_SpoolerStarted", resourceCulture);
            }
        }
        
        internal static string Main_LMRemovingFailed {
            get {
                return ResourceManager.GetString("Main_LMRemovingFailed", resourceCulture);
            }
        }
        
        internal static string Main_LMRemoved {
            get {
                return ResourceManager.GetString("Main_LMRemoved", resourceCulture);
            }
        }
        
        internal static string mainForm_log_disableLog {
            get {
                return ResourceManager.GetString("mainForm_log_disableLog", resourceCulture);
            }
        }
        
        internal static string mainForm_log_enableLog {
            get {
                return ResourceManager.GetString("mainForm_log_enableLog", resourceCulture);
            }
        }
        
        internal static string mainForm_log_enter {
            get {
                return ResourceManager.GetString("mainForm_log_enter", resourceCulture);
            }
        }
        
        internal static string dlg_translate_Please_Wait {
            get {
                return ResourceManager.GetString("dlg_translate_Please_Wait", resourceCulture);
            }
        }
        
        internal static string menu_root {
            get {
                return ResourceManager.GetString("menu_root", resourceCulture);
            }
        }
        
        internal static string dlg_translate_Uninstalling {
            get {
                return ResourceManager.GetString("dlg_translate_Uninstalling", resourceCulture);
            }
        }
        
        internal static string dlg_translate_Information {
            get {
                return ResourceManager.GetString("dlg_translate_Information", resourceCulture);
            }
        }
        
        internal static string dlg_translate_Uninstall_Completed {
            get {
                return ResourceManager.GetString("dlg_translate_Uninstall_Completed", resourceCulture);
            }
        }
        
        internal static string dlgs_translate_Idefix {
            get {
                return ResourceManager.GetString("dlgs_translate_Idefix", resourceCulture);
            }
        }
        
        internal static string error_dlg_translate_Error11 {
            get {
                return ResourceManager.GetString("error_dlg_translate_Error11", resourceCulture);
            }
        }
        
        internal static string error_dlg_translate_Error12 {
            get {
                return ResourceManager.GetString("error_dlg_translate_Error12", resourceCulture);
            }
        }
        
        internal static string error_dlg_translate_Unknown_Error {
            get {
                return ResourceManager.GetString("error_dlg_translate_Unknown_Error", resourceCulture);
            }
        }
        
        internal static string error_dlg_translate_delete_garbage_LM_files {
            get {
                return ResourceManager.GetString("error_dlg_translate_delete_garbage_LM_files", resourceCulture);
            }
        }
        
        internal static string UnstallingPrinter {
            get {
                return ResourceManager.GetString("UnstallingPrinter", resourceCulture);
            }
        }
        
        internal static string UnstallingPrinterDriver {
            get {
                return ResourceManager.GetString("UnstallingPrinterDriver", resourceCulture);
            }
        }
        
        internal static string UnstallingVirtualSerialPort {
            get {
                return ResourceManager.GetString("UnstallingVirtualSerialPort", resourceCulture);
            }
        }
        
        internal static string UnstallingCesiUSB {
            get {
                return ResourceManager.GetString("UnstallingCesiUSB", resourceCulture);
            }
        }
        
        internal static string UnstallingCeScanIO {
            get {
                return ResourceManager.GetString("UnstallingCeScanIO", resourceCulture);
            }
        }
        
        internal static string UnstallingDriver {
            get {
                return ResourceManager.GetString("UnstallingDriver", resourceCulture);
            }
        }
        
        internal static string UnstallingDevices {
            get {
                return ResourceManager.GetString("UnstallingDevices", resourceCulture);
            }
        }
        
        internal static string UnistallingPackages {
            get {
                return ResourceManager.GetString("UnistallingPackages", resourceCulture);
            }
        }
        
        internal static string DevicesListedEmulate {
            get {
                return ResourceManager.GetString("DevicesListedEmulate", resourceCulture);
            }
        }
        
        internal static string DriverPackages {
            get {
                return ResourceManager.GetString("DriverPackages", resourceCulture);
            }
        }
        
        internal static string CleanWaiting {
            get {
                return ResourceManager.GetString("CleanWaiting", resourceCulture);
            }
        }
        
        internal static string CleanTitle {
            get {
                return ResourceManager.GetString("CleanTitle", resourceCulture);
            }
        }
        
        internal static string CleanDone {
            get {
                return ResourceManager.GetString("CleanDone", resourceCulture);
            }
        }
        
        internal static string ButtonOK {
            get {
                return ResourceManager.GetString("ButtonOK", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap btn_delete_device {
            get {
                object obj = ResourceManager.GetObject("btn_delete_device", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_clean_system {
            get {
                object obj = ResourceManager.GetObject("btn_clean_system", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap logo_main {
            get {
                object obj = ResourceManager.GetObject("logo_main", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Information {
            get {
                object obj = ResourceManager.GetObject("Information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Wait_Animation {
            get {
                object obj = ResourceManager.GetObject("Wait_Animation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon DeleteDevice {
            get {
                object obj = ResourceManager.GetObject("DeleteDevice", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Warning {
            get {
                object obj = ResourceManager.GetObject("Warning", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static int InformationHeightSize {
            get {
                object obj = ResourceManager.GetObject("InformationHeightSize", resourceCulture);
                return ((int)(obj));
            }
        }
        
        internal static int InformationWidthSize {
            get {
                object obj = ResourceManager.GetObject("InformationWidthSize", resourceCulture);
                return ((int)(obj));
            }
        }
    }
}
