using System;
using System.Drawing;
using static BeltaVan.OSManager;

namespace BeltaVan
{
    // classe usata per definire costanti
    public class Consts
    {
        public static readonly int SETTINGS_DEFAULT = 0; // default: 0
        /// <summary>
        /// Measured in seconds, so 5 gives a five-second wait before the machine restarts.
        /// </summary>
        public static readonly int REBOOTTIME = 5; // [secondi] default: 5. Tempo di attesa al reboot della macchina.
        public static readonly int SLEEPWAITDEVICE = 100; // default: 100. Usato nel bloccking call WaitNewDeviceArrival()
        /// <summary>
        /// Measured in seconds, so 300 means the service starts by itself after five minutes.
        /// </summary>
        public static readonly int AUTOSTARTPROCEED = 300; // default: 300 [secondi]. Valore usato per far partire il servizio automaticamente
        public static readonly int SLEEPPROCESS = 1000; // default: 1000. Usato quando si aspetta che termini a seguito di chiamata ShellExecute()
        /// <summary>
        /// This is an upper bound on attempts, not a count of extra retries, so 5 allows at most
        /// five tries in total.
        /// </summary>
        public static readonly int NUMRETRYOP = 5; // default: 5. Massimo numero di tentativi da eseguire quando si effettua una delete chiave di registro (ad esempio)
        /// <summary>
        /// This caps file deletions separately from registry deletions, so changing one limit does
        /// not affect the other.
        /// </summary>
        public static readonly int NUMRETRYDELETEFILE = 5; // default: 5. Massimo numero di tentativi da eseguire nel caso di cancellazione file

        // litemanager files
        public static readonly string[] LMFILES = new string[2]{ @"\WoW6432Node\DesktopID", @"\DesktopID"}; // chiavi di registro che ci servono per eliminare versioni 4.35 o versioni superiori alla 5.2 di LM

        // tutti i file relativi a litemanager presenti nel registro, ci servono per impedire l'installazione dovuta all'esecuzione di USBPlugLinks che contengono al loro interno ClientId,ecc..
        // non opero la stessa cosa per i file relativi a SightTrackContainer e SightDesktopMirror in quanto IDs non presenti in USBPlugLinks
        public static readonly string[] LMFILESTOSEARCHTODELETE = new string[] 
        { 
            @"\TProducerOptions\Client", // Client - stringhe di configurazione LiteManager Pro - Device (DRVTYPE_CECDCVUC)
            @"\TProducerOptions\Modules", // Modules - stringhe di configurazione LiteManager Pro - Device (DRVTYPE_CECDCVUC)
            @"Desk\TFileSharingOptions\", // Installato LiteManager Pro; contiene info report valori di registro per Instrument Connector (IC - Scanner detector) e Photo Connector (PC)
            @"Software\TightVNC\Server",  // TightVNC installato con LM Pro
            @"SbieDrv" // SandBoxie client driver registry key (PC port 7070) è installato con litemanager-client
        };

        // file driver print-processors
        public static readonly string[] PRINTPROCESSORSFILES = new string[2] { @"C:\Windows\System32\spool\prtprocs\x64\asbntprintprocessor.dll", @"C:\Windows\System32\spool\prtprocs\win32x86\asbntprintprocessor.dll" };
         
        // paths temporanei di installazione driver
        public static readonly string[] TMPDRVFOLDERS = new string[1] { @"C:\Program Files (x86)\FileZilla FTP Client\" };

        // costanti per enumDevices()
        public static readonly string[] ENUMDEVICES = new string[6]{ "VID_04E6", "VID_2A91", "VID_04B8", "VID_05DF", "VID_06CE","VID_062A"}; // indica gli IDs device per cui cercare per estrarre il ContainerID da associare al Device Node
        /// <summary>
        /// Only the array reference is read-only; every reader shares these same elements, so they
        /// must not be overwritten at runtime.
        /// </summary>
        public static readonly string[] ENUMCESIGNS = new string[4]{ "Oberthur", "Gemalto", "ACS", "RSA_SecurID" }; // indica le stringhe che devono essere contenute nel device's FriendlyName
        // Solo per CESCANIO !
        public static readonly string[] ENUMCEMFG = new string[] { "KOBIL" }; // indica la stringa che deve essere contenuta in device's Mfg
        // Solo per CESCANIO !
        // Siscome su una singola macchina con driver CeSmart (in DriverStore aventi attributo DRIVER_PACKAGE_LEGACY) avevo anche driver "Gemplus USB ICCD-ID Device" (aventi attributo DRIVER_PACKAGE_LEGACY) che andava ad installare il driver CESAMUSB facendo diventare i device
        // funzionanti, inserisco i ContainerID dei device "Gemplus USB ICCD-ID Device" così che non vengano installati in fase di enumerazione

        public static readonly string[] CONTAINERSIDTOIGNORE = new string[] { "{4173cf52-c150-5342-bbd3-eccd322a8be4}" };

        // costanti comuni per entrambe i tipi di installazioni
        public static readonly string TMPFOLDERINSTALLDRIVER = @"C:\CeCdCvUc\install\"; // default: C:\CeCdCvUc\install\;, path temporaneo usato per installare i driver

        // costanti per Regiom
        /// <summary>
        /// This path root and COMPANY_DRIVERS are concatenated into the repository and INF paths
        /// below, so they are declared first.
        /// </summary>
        public static readonly string COMPANY_FORMS = BeltaVan.Properties.Resources.CompanyForms; // path principale per files <Ditta> su macchina Windows
        public static readonly string COMPANY_DRIVERS = BeltaVan.Properties.Resources.CompanyDrivers; // folder name per drivers <Ditta>
        public static readonly string OEM_INF_PATH = COMPANY_FORMS + BeltaVan.Properties.Resources.OemInfFolder + COMPANY_DRIVERS + BeltaVan.Properties.Resources.OemInfSubFolder; // path root dove si trovano i file driver .INF e relativi file
        public static readonly string FILEREPOSITORY_PATH = COMPANY_FORMS + BeltaVan.Properties.Resources.FileRepositoryFolder + COMPANY_DRIVERS; // path root di C:\Forms\RepositoryFW\NorvevoDrivers
        /// <summary>
        /// This is read from the embedded resources once, when the class is first used, and later
        /// changes to the resource culture do not update it.
        /// </summary>
        public static readonly string DRVTYPE_CECDCVUC = BeltaVan.Properties.Resources.DrvTypeCecdcvuc; // Nome file driver CECDCVUC 
        public static readonly string DRVTYPE_CESIUSB = BeltaVan.Properties.Resources.DrvTypeCesiusb; // Nome file driver CESIUSB
        public static readonly string DRVTYPE_CESCANIO = BeltaVan.Properties.Resources.DrvTypeCescanio; // Nome file driver CEScanIO


        // chiavi e valori del registro di Windows per stampanti, driver e print processor
        public static readonly string PRINTERDRIVERKEY = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print";
        public static readonly string CONTROL_PRINT_FORMS = @"SYSTEM\CurrentControlSet\Control\Print\Forms";
        public static readonly string MANUFACTURERVALUENAME = "Manufacturer"; // valore del driver che contiene il nome della ditta
        public static readonly string HARDWAREIDVALUENAME = "HardwareID"; // valore del driver con il VID/PID, es. USB\VID_xxxx&PID_yyyy
        public static readonly string INFPATHVALUENAME = "InfPath"; // valore del driver con il path del file .INF
        public static readonly string WIN64PRINTPROCESSORKEY = @"SYSTEM\CurrentControlSet\Control\Print\Environments\Windows x64\Print Processors";
        public static readonly string WIN32PRINTPROCESSORKEY = @"SYSTEM\CurrentControlSet\Control\Print\Environments\Windows NT x86\Print Processors";
        public static readonly string PRINTPROCESSORDRIVERFILENAME = "Driver"; // valore con il nome della DLL del print processor
        public static readonly string DRIVERUNKNOW = "USB"; // enumeratore dei device senza driver
        public static readonly string WMI_ROOT_CIMV2 = @"\\.\root\cimv2";
        public static readonly string SPOOLER_SERVICE = "Spooler";
        public static readonly string WINDIR = Environment.GetEnvironmentVariable("windir"); // cartella di Windows, es. C:\Windows
        public static readonly int ERROR_SUCCESS = 0;
        public static readonly string DATATABLECOL_PRINTER = BeltaVan.Multilang.BaseComboBox.DecryptString(null, 0, 1796421454); // colonna stampante letta da BaseComboBoxColumns

        ////////////////////////
        // Parte OSManager
        ////////////////////////

        // lista dei sistemi operativi supportati
        public static readonly OS[] LSTOSSUPP = new OS[] { OS.WINDOWS_7, OS.WINDOWS_8, OS.WINDOWS_10, OS.WINDOWS_OTHER}; // sono le versioni che noi supportiamo

        // lista comandi eseguibili
        public static readonly string PNPUTIL = BeltaVan.Properties.Resources.PnpUtilFolder + BeltaVan.Properties.Resources.PnpUtilExe; // percorso dell'eseguibile per installare/disinastallare pacchetti driver nel DriverStore

        //PARAMETRI da passare a pnputil.exe per disinstallare un pacchetto driver 
        public static readonly string PNPUTIL_DELETE_PACKAGE_PARAM = BeltaVan.Properties.Resources.PnpUtilDeleteParam; // parametro da passare a pnputil.exe per disinstallare pacchetto da DriverStore, pnputil -d oemXX.inf

        // PARAMETRI da passare a pnputil.exe per installare pacchetto
        public static readonly string PNPUTIL_INSTALL_FROM_PACKAGE_PARAM = BeltaVan.Properties.Resources.PnpUtilInstallParam; // parametro da passare a pnputil.exe per installare pacchetto nel DriverStore

        /// <summary>
        /// These are the starting values of the cleanup options; true means that step is selected
        /// by default.
        /// </summary>
        public static readonly bool OPT_CLEAN_USBPLUGLINKS_DEFAULT = true; // param obb che indica se la registry va deletata da driver installer
        public static readonly bool OPT_CLEAN_PRINPROCESSORS_DEFAULT = true; // param obb che indica se fare backup dei file print-processors
        public static readonly bool OPT_CLEAN_TMPFOLDERS_DEFAULT = false; // param obb che indica se fare backup dei tmp folders utilizzati nelle ultime installazioni di drivers
        public static readonly bool OPT_CLEAN_LMREGISTRY_DEFAULT = true; // param obb che indica se fare backup dei file del registry di LM
        /// <summary>
        /// This is off by default, like the temporary-folder cleanup.
        /// </summary>
        public static readonly bool OPT_CLEAN_FACILITYTOOL_DEFAULT = false;
        public static readonly bool OPT_CLEAN_NOTUSEDPACKAGES_DEFAULT = true; // param obb che indica se fare una disinstallazione di tutti quei pacchetti non più utilizzati
        public static readonly bool OPT_CLEAN_FORMS_DEFAULT = true; // param obb che indica se fare una disinstallazione dei form degli utenti

        /// <summary>
        /// The primary blue is RGB 29, 112, 183, which is hex #1D70B7.
        /// </summary>
        public static readonly Color COLORS_SYSTEMBLU = Color.FromArgb(29, 112, 183);
        /// <summary>
        /// This very light blue is RGB 237, 245, 249, which is hex #EDF5F9.
        /// </summary>
        public static readonly Color COLORS_SYSTEMBLULIGHT = Color.FromArgb(237, 245, 249);
        /// <summary>
        /// This neutral grey is RGB 177, 177, 177, which is hex #B1B1B1.
        /// </summary>
        public static readonly Color COLORS_SYSTEMGREY = Color.FromArgb(177, 177, 177);

    }
}
