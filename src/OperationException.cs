/*
 * Defines the exception the program raises for failed operations, carrying an OError code and a
 * public errorDescription text. Each OError member has a Description attribute holding its
 * message, and the constructor that takes only a code passes the code to
 * GenericFunctions.ToDescription to build its text. The constructors that take a code also write
 * one line through Log at error verbosity. Constructors without a code leave the code at its
 * default, ERR_NO.
 */
using System;
using System.ComponentModel;

namespace BeltaVan
{
    /// <summary>
    /// Custom exception class
    /// </summary>
    public class OperationException : Exception
    {


        /// <summary>
        /// Holds the value behind OErrorCode. It stays at 0, which is ERR_NO, whenever a
        /// constructor does not assign it.
        /// </summary>
        private OError oErrorCode;
        /// <summary>
        /// Enumeration of possible error codes 
        /// </summary>
        
		public enum OError
        {
            [Description("No error")]
            ERR_NO = 0,
            [Description("Printer not available")]
            ERR_PRINTER_NOT_AVAILABLE = 1,
            [Description("Delete Printer Error")]
            ERR_DELETE_PRINTER = 2,
            [Description("Printer Driver in Use")]
            ERR_PRINTER_DRIVER_IN_USE = 3,
            [Description("Delete Forms Error")]
            ERR_DELETE_FORMS = 4,
            [Description("Documents in queue Error")]
            ERR_PRINTER_DOCS_QUEUE = 5,
            [Description("Delete Printer Driver Error.\r\nThe driver may be in use,\r\nclose all other applications and retry")]
            ERR_DELETE_PRINTER_DRIVER=6,
            [Description("Delete USB device not correctly installed Error")]
            ERR_DELETE_USB_DEVICE_NOT_INSTALLED=7,
            [Description("Error during the delete of the unused print processors")]
            ERR_DELETE_UNUSED_PP=8,
            [Description("Error,this printer can't be deleted because maybe is in use")]
            ERR_PRINTER_IN_USE=9,
            [Description("Error deleting TMP Folders")]
            ERR_DELETE_TMP_FOLDERS = 10,
            [Description("Error deleting facility tools")]
            ERR_DELETE_FACILITY_TOOLS = 11,
            [Description("Error deleting LM registry keys")]
            ERR_DELETE_LM_REGISTRY = 12,
            [Description("Error deleting Enum USB registry keys")]
            ERR_DELETE_ENUMUSB_KEYS=13,
            [Description("Error deleting USBPRINT registry keys")]
            ERR_DELETE_USBPRINT=15,
            [Description("Error deleting PACKAGES")]
            ERR_DELETE_PACKAGES=16,
            [Description("Delete Driver Error.\r\nThe driver may be in use,\r\nclose all other applications and retry")]
            ERR_DELETE_DRIVER =17,
            [Description("Error deleting LM files")]
            ERR_DELETE_LM_FILES =18,
            [Description("Delete Printer Settings Error")]
            ERR_DELETE_PRINTER_SETTINGS =19,
            [Description("Delete USB Registry for Unknow Devices Error")]
            ERR_DELETE_USB_DEVICE_UNKNOW =20,

            /// <summary>
            /// This member is 65535, well apart from the small sequential codes. It is meant to be
            /// paired with the (OError, string) constructor, which supplies its own text.
            /// </summary>
            [Description("")]
            ERR_GENERIC_ERROR_DESCRIPTION = UInt16.MaxValue
        };
        /// <summary>
        /// Error code for the exception
        /// </summary>
        public OError OErrorCode
        {
            get { return oErrorCode; }
        }

        /// <summary>
        /// Every constructor overwrites this starting value, so it is never seen after
        /// construction.
        /// </summary>
        public string errorDescription = "Driver Manager error";




        /// <summary>
        /// Constructor
        /// </summary>
        public OperationException()
            : base()
        {
            errorDescription = "Unhandled Exception";
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Error message configured inside the exception</param>
        public OperationException(string message)
            : base(message)
        {
            errorDescription = "Generic printboard error:";
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Error message configured inside the exception</param>
        public OperationException(string message, System.Exception inner)
            : base(message, inner)
        {
            errorDescription = "Generic OS error:";

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Error message configured inside the exception</param>
        public OperationException(string message, System.Exception inner, OError oError)
            : base(message, inner)
        {
            errorDescription = "Operation Error:";
            oErrorCode = oError;
            // errorDescription ends up equal to the message argument, which is also the text the
            // base Exception.Message returns.
            errorDescription = message;

            // Adding the enum to a string gives the member name, for example "[Error code =
            // ERR_DELETE_DRIVER] - <message>".
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, "[Error code = " + oError + "]" + " - " + errorDescription);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oError">Error code to configure inside the exception</param>
        public OperationException(OError oError)
        {
            errorDescription = "OS Error:";

            // The text is STR_ERRORDESCRIPTION, then "OS Error:", a space, then the code's
            // description. For example, for ERR_PRINTER_NOT_AVAILABLE it ends in "OS Error:
            // Printer not available".
            errorDescription = OSManager.OS.STR_ERRORDESCRIPTION.ToString()+errorDescription+" "+ GenericFunctions.ToDescription(oError);
            oErrorCode = oError;

            // The log line carries only the code and its description, without the
            // STR_ERRORDESCRIPTION prefix.
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS,String.Format("[Error code = {0}] {1}",oError,GenericFunctions.ToDescription(oError)));
        }
        public OperationException(OError oError,string strExceptionMessage)
        {

            errorDescription = "Printboard Error:";

            // The caller's text replaces the prefix unchanged. Because base() receives no message,
            // Exception.Message keeps the framework's default text, and only errorDescription
            // holds this string.
            errorDescription = strExceptionMessage;
            oErrorCode = oError;

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS,String.Format("[Error code ={0}] {1}",oError,strExceptionMessage));
        }

        /// <summary>
        /// Only base Exception state is restored here. oErrorCode is not read from info, so a
        /// deserialized instance reports ERR_NO.
        /// </summary>
        protected OperationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            errorDescription = "Generic OS error:";

        }


    }
}
