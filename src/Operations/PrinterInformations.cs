/*
 * Holds the details gathered about one printer (name, driver, print processor, port and its type,
 * DriverVidPid, dependent files and forms) as plain get/set properties with no validation. The
 * constructor runs Initialize, so every new instance starts with empty strings, PortType NONE,
 * IsLMDriver false, and null for both arrays and the nullable flag. Callers then fill in the
 * properties in any order.
 */
namespace BeltaVan.Operations
{
    public class PrinterInformations
    {
        /// <summary>
        /// Port kinds. NONE (-1) is the value a new instance starts with, and OTHER is 255, well
        /// apart from the other members.
        /// </summary>
        public enum PTYPE
        {
            NONE = -1,
            USB = 1,
            COM = 2,
            ETH = 4,
            OTHER = 255
        }

        private string printerName;
        public string PrinterName
        {
            get
            {
                return this.printerName;
            }
            set
            {
                this.printerName = value;
            }
        }

        private string printerDriverName;
        public string PrinterDriverName
        {
            get
            {
                return this.printerDriverName;
            }
            set
            {
                this.printerDriverName = value;
            }
        }

        private bool isLMDriver;
        public bool IsLMDriver
        {
            get
            {
                return this.isLMDriver;
            }
            set
            {
                this.isLMDriver = value;
            }
        }

        /// <summary>
        /// Initialize leaves this null rather than empty, so readers must check for null before
        /// enumerating. The setter stores the caller's array reference as it is.
        /// </summary>
        private string[] dependentFiles;
        public string[] DependentFiles
        {
            get
            {
                return this.dependentFiles;
            }
            set
            {
                this.dependentFiles = value;
            }
        }

        private string printProcessor;
        public string PrintProcessor
        {
            get
            {
                return this.printProcessor;
            }
            set
            {
                this.printProcessor = value;
            }
        }

        private string portName;
        public string PortName
        {
            get
            {
                return this.portName;
            }
            set
            {
                this.portName = value;
            }
        }

        private PTYPE portType;
        public PTYPE PortType
        {
            get
            {
                return this.portType;
            }
            set
            {
                this.portType = value;
            }
        }

        private string driverVidPid;
        public string DriverVidPid
        {
            get
            {
                return this.driverVidPid;
            }
            set
            {
                this.driverVidPid = value;
            }
        }

        /// <summary>
        /// Has three states: it stays null until a caller assigns it, so readers must not treat
        /// null as false.
        /// </summary>
        private bool? isTheOnlyPrinterWithThisDriver;
        public bool? IsTheOnlyPrinterWithThisDriver
        {
            get
            {
                return this.isTheOnlyPrinterWithThisDriver;
            }
            set
            {
                this.isTheOnlyPrinterWithThisDriver = value;
            }
        }

        /// <summary>
        /// Like DependentFiles, this starts as null, not as an empty array.
        /// </summary>
        private string[] forms;
        public string[] Forms
        {
            get
            {
                return this.forms;
            }
            set
            {
                this.forms = value;
            }
        }

        public PrinterInformations()
        {
            this.Initialize();
        }

        /// <summary>
        /// Sets each property through its setter. The strings become string.Empty, so they need no
        /// null check unless a caller later assigns null.
        /// </summary>
        private void Initialize()
        {
            this.PrinterName = string.Empty;
            this.PrinterDriverName = string.Empty;
            this.PrintProcessor = string.Empty;
            this.PortName = string.Empty;
            this.PortType = PTYPE.NONE;
            this.DriverVidPid = string.Empty;
            this.IsLMDriver = false;
            this.DependentFiles = null;
            this.IsTheOnlyPrinterWithThisDriver = null;
            this.Forms = null;
        }
    }
}
