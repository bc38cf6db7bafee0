/*
 * Queries Windows Management Instrumentation for the printers and printer drivers installed on the
 * local system and reports, counts or deletes them. Every public method opens its own
 * impersonating connection to the namespace in Consts.WMI_ROOT_CIMV2, runs one query on
 * Win32_Printer or Win32_PrinterDriver, and walks the returned objects; nothing is cached between
 * calls. EnumPrinter and EnumPrintersDrivers keep only entries whose driver passes
 * IsPrinterDriverCompanyCorrect, and fill each result with GetDriverDependentFiles,
 * IsPrinterDriverLM and GetDriverVidPid, so one listing issues several further queries per entry.
 * EnumPrintersDrivers can also call EnumPrinter to drop drivers that a kept printer still uses.
 * Connection and query failures are not caught here and reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BeltaVan.Operations;

namespace BeltaVan
{
    /// <summary>
    /// Windows 7, 8 and 10 implementation of the CommonSystemFunctions overrides, built entirely on
    /// WMI queries, with no native printing API calls in the shown code.
    /// </summary>
    sealed class CommonSystemFunctions_W7_W10 : CommonSystemFunctions
    {
        /**
        Constructor
        */
        public CommonSystemFunctions_W7_W10()
            : base()
        {
            // Set supported OS
            OsSupported = new OSManager.OS[] { OSManager.OS.WINDOWS_10, OSManager.OS.WINDOWS_8, OSManager.OS.WINDOWS_7 };
        }

        #region CommonSystemFunction
        /**
        Enumerate all printers and return their informations
        */
        public override PrinterInformations[] EnumPrinter()
        {
            // Get all printers
            SelectQuery squery = new SelectQuery( "select * from Win32_Printer" );
            // The scope is built below, after the connection options it depends on are complete.
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            // Lets the connection use privileges held by the caller's token.
            scope.Options.EnablePrivileges = true;
            // Connect throws if the namespace cannot be reached; nothing here catches it, so
            // EnumPrinter fails as a whole rather than returning a partial list.
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            // Set true once at least one printer passes both filters below; this chooses between
            // the early empty return and the grouping step.
            bool bOnePrinterFound = false;
            List<PrinterInformations> clPrinterInformationsList = new List<PrinterInformations>();
            // One driver name per kept printer, with duplicates kept, so the grouping below can
            // count how many kept printers share each driver.
            List<string> clPrintersDriverList = new List<string>();
            // Counts every printer WMI returns, including skipped ones, so the logged numbers can
            // have gaps: if the first two printers are skipped, the first logged one is number 3.
            int iPrinterIndex = 0;

            // Get all printers information
            using( ManagementObjectCollection.ManagementObjectEnumerator enumerator = moReturnCollection.GetEnumerator() )
            {
                while( enumerator.MoveNext() )
                {
                    ManagementObject managementObject = ( ManagementObject )enumerator.Current;
                    iPrinterIndex++;
                    // Skips the printer unless the property named by this lookup converts to true;
                    // Convert.ToBoolean turns a null value into false, so a missing value also
                    // skips it.
                    if( !Convert.ToBoolean( managementObject[ j._( el.COMMOSFUNCS_W7_W10, 30 ) ] ) )
                        continue;

                    // Check driver company
                    if( !IsPrinterDriverCompanyCorrect( ( string )managementObject[ "DriverName" ], Consts.COMPANY_DRIVERS ) )
                        continue;

                    // Log
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 31 ) );
                    // These log lines read the WMI values directly, before they are copied into
                    // locals below.
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, iPrinterIndex + j._( el.COMMOSFUNCS_W7_W10, 32 ) + ( string )managementObject[ "Name" ] );
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, iPrinterIndex + j._( el.COMMOSFUNCS_W7_W10, 33 ) + ( string )managementObject[ "DriverName" ] );
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, iPrinterIndex + j._( el.COMMOSFUNCS_W7_W10, 34 ) + ( string )managementObject[ "PrintProcessor" ] );
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, iPrinterIndex + j._( el.COMMOSFUNCS_W7_W10, 35 ) + ( bool )managementObject[ j._( el.COMMOSFUNCS_W7_W10, 36 ) ] );

                    // Rerieve all needed informations
                    string szPrinterName = ( string )managementObject[ "Name" ];
                    string szDriver = ( string )managementObject[ "DriverName" ];
                    string szPrintProcessor = ( string )managementObject[ "PrintProcessor" ];
                    // PrinterPaperNames can be null, and it is stored as-is in Forms with no
                    // empty-array substitute.
                    string[] szForms =( string[] )managementObject[ "PrinterPaperNames" ];
                    string szPort =( string )managementObject[ "PortName" ];

                    // Log
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 37 ) + szPrinterName + j._( el.COMMOSFUNCS_W7_W10, 38 ) + szDriver + j._( el.COMMOSFUNCS_W7_W10, 39 ) );

                    // Add it to the list
                    clPrintersDriverList.Add( szDriver );

                    // Fill the structure
                    PrinterInformations clPrinterInformations = new PrinterInformations();
                    clPrinterInformations.PrinterName = szPrinterName;
                    clPrinterInformations.PrinterDriverName = szDriver;
                    clPrinterInformations.PrintProcessor = szPrintProcessor;
                    // Dependent files are fetched first because IsPrinterDriverLM reads them on
                    // the next line; each of these three lookups opens its own WMI connection.
                    clPrinterInformations.DependentFiles = GetDriverDependentFiles( szDriver );
                    clPrinterInformations.IsLMDriver = IsPrinterDriverLM( szDriver, clPrinterInformations.DependentFiles );
                    clPrinterInformations.DriverVidPid = GetDriverVidPid( szDriver );
                    clPrinterInformations.Forms = szForms;
                    clPrinterInformations.PortName = szPort;
                    // USB is tested before COM and the match is a substring search, so "USB001"
                    // gives USB, "COM1" gives COM, "LPT1:" gives OTHER, and a name containing both
                    // USB and COM gives USB.
                    if( szPort.IndexOf( PrinterInformations.PTYPE.USB.ToString() ) != -1 )
                        clPrinterInformations.PortType = PrinterInformations.PTYPE.USB;
                    else if( szPort.IndexOf( PrinterInformations.PTYPE.COM.ToString() ) != -1 )
                        clPrinterInformations.PortType = PrinterInformations.PTYPE.COM;
                    else
                        clPrinterInformations.PortType = PrinterInformations.PTYPE.OTHER;

                    clPrinterInformationsList.Add( clPrinterInformations );
                    // Set once any printer passes both filters.
                    bOnePrinterFound = true;
                }
            }

            //Log
            if( !bOnePrinterFound )
            {
                // No printer passed the filters, so the grouping and sorting are skipped and an
                // empty array, never null, is returned.
                Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 0 ) );

                return ( clPrinterInformationsList.ToArray() );
            }

            // For each printer check if other printers use the same driver
            IEnumerable<IGrouping<string, string>> lstPrinterDriverGroupedByName = clPrintersDriverList.GroupBy( szName => szName );
            // Example: kept drivers [A, A, B] give groups A with count 2 and B with count 1, so
            // both A printers get false and the B printer gets true.
            foreach( IGrouping<string, string> printerDriverGroupName in lstPrinterDriverGroupedByName )
            {
                string szDriverGroupeName = printerDriverGroupName.Key;
                int iGroupNameCount = printerDriverGroupName.Count();
                for( int iLoop = 0; iLoop < clPrinterInformationsList.Count; iLoop++ )
                {
                    PrinterInformations pi = clPrinterInformationsList[ iLoop ];

                    // Check if the driver name have already been test
                    if( !pi.IsTheOnlyPrinterWithThisDriver.HasValue )
                    {
                        // Exact ordinal-free CompareTo equality, the same comparison that built
                        // the groups' keys from identical strings.
                        if( pi.PrinterDriverName.CompareTo( szDriverGroupeName ) == 0 )
                        {
                            if( iGroupNameCount == 1 )
                                pi.IsTheOnlyPrinterWithThisDriver = true;
                            else
                                pi.IsTheOnlyPrinterWithThisDriver = false;
                        }
                    }
                }
            }

            // Sort the list in alphabetic order
            clPrinterInformationsList.Sort( delegate( PrinterInformations p1, PrinterInformations p2 ) { return p1.PrinterName.CompareTo( p2.PrinterName ); } );
            // Sorted by PrinterName with string.CompareTo, a culture-aware comparison, before
            // conversion to an array.
            return ( clPrinterInformationsList.ToArray() );
        }

        /**
        Enumerate all forms of the specified printer
        */
        public override string[] EnumPrinterForms( string strPrinterName )
        {
            // Get the printer forms
            SelectQuery squery = new SelectQuery( "select * from Win32_Printer where Name=" + "'" + EscapeWqlString( strPrinterName ) + "'" );
            // The name is passed through EscapeWqlString before being placed between single quotes
            // in the WHERE clause.
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            bool bOneFormFound = false;
            List<string> clPrinterFormList = new List<string>();
            // Get all forms of the selected printer
            foreach( ManagementObject mo in moReturnCollection )
            {
                string[] szForms = ( string[] )mo[ "PrinterPaperNames" ];

                // Null and empty form arrays are both skipped, so only non-empty lists set the
                // found flag.
                if( szForms != null )
                {
                    if( szForms.Length > 0 )
                    {
                        bOneFormFound = true;
                        clPrinterFormList.AddRange( szForms );
                    }
                }
            }

            //Log
            if( !bOneFormFound )
               Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 2 ) );

            // Sorted but not deduplicated, so a form name reported twice appears twice; with no
            // match the result is an empty array.
            clPrinterFormList.Sort();
            return ( clPrinterFormList.ToArray() );
        }

        /**
        Enumerate all printers drivers of the company and return their informations
        */
        public override PrinterDriverInformations[] EnumPrintersDrivers( bool bShowOnlyDriverNotUsed )
        {
            // Get all printers drivers
            SelectQuery squery = new SelectQuery( "select * from Win32_PrinterDriver" );
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            List < PrinterDriverInformations > clPrinterDriverInformationsList = new List < PrinterDriverInformations >();
            // Reused for each driver; it always holds the short name of the current object when
            // used.
            string szDriver = "";
            // Get all printer drivers information
            using( ManagementObjectCollection.ManagementObjectEnumerator enumerator = moReturnCollection.GetEnumerator() )
            {
                while( enumerator.MoveNext() )
                {
                    ManagementObject managementObject = ( ManagementObject )enumerator.Current;

                    // Extract the printer's friendly name from it
                    String[] strToks = managementObject[ "Name" ].ToString().Split( new char[] { ',' } );
                    szDriver = strToks[ 0 ];

                    // Check driver company
                    if( !IsPrinterDriverCompanyCorrect( szDriver, Consts.COMPANY_DRIVERS ) )
                        continue;

                    // Log
                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_INFO, j._( el.COMMOSFUNCS_W7_W10, 3 ) + szDriver + j._( el.COMMOSFUNCS_W7_W10, 40 ) );

                    // Fill the structure
                    PrinterDriverInformations clDriverInformations = new PrinterDriverInformations();
                    clDriverInformations.DriverName = szDriver;
                    // Each of these lookups takes the short name and runs its own query; dependent
                    // files are fetched before IsPrinterDriverLM because that method reads them.
                    clDriverInformations.InfPath = GetDriverInfPath( szDriver );
                    clDriverInformations.DriverVidPid = GetDriverVidPid( szDriver );
                    clDriverInformations.DependentFiles = GetDriverDependentFiles( szDriver );
                    clDriverInformations.IsLMDriver = IsPrinterDriverLM( szDriver, clDriverInformations.DependentFiles );
                    clPrinterDriverInformationsList.Add( clDriverInformations );
                }
            }

            //Log
            if( clPrinterDriverInformationsList.Count == 0 )
            {
                Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 4 ) );
                // No company driver was found, so the in-use check is skipped and an empty array
                // is returned.
                return ( clPrinterDriverInformationsList.ToArray() );
            }

            // Get all drivers not used by any printer
            if( bShowOnlyDriverNotUsed )
            {
                // Only printers that EnumPrinter keeps, after its property and company filters,
                // count as users of a driver here.
                PrinterInformations[] lstPrinters = EnumPrinter();

                for( int iPrinterLoop = 0; iPrinterLoop < lstPrinters.Length; iPrinterLoop++ )
                {
                    for( int iLoop = 0; iLoop < clPrinterDriverInformationsList.Count; iLoop++ )
                    {
                        string szDriverName = clPrinterDriverInformationsList[ iLoop ].DriverName;

                        if( lstPrinters[ iPrinterLoop ].PrinterDriverName.CompareTo( szDriverName ) == 0 )
                        {
                            // Printer driver is in use, remove it from the list
                            Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 41 ) + szDriverName + j._( el.COMMOSFUNCS_W7_W10, 42 ) );
                            // Stepping the index back after RemoveAt keeps the next driver from
                            // being skipped: with [A, B, C] and A in use, A is removed at 0, iLoop
                            // becomes -1, then 0, so B is checked next.
                            clPrinterDriverInformationsList.RemoveAt( iLoop );
                            iLoop--;
                        }
                    }

                    // All drivers are used by a printer
                    if( clPrinterDriverInformationsList.Count == 0 )
                    {
                        Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_DATA, j._( el.COMMOSFUNCS_W7_W10, 5 ) );
                        return ( clPrinterDriverInformationsList.ToArray() );
                    }
                }
            }

            // Sort the list
            clPrinterDriverInformationsList.Sort( delegate( PrinterDriverInformations pd1, PrinterDriverInformations pd2 ) { return pd1.DriverName.CompareTo( pd2.DriverName ); } );
            // Sorted by DriverName with string.CompareTo before conversion to an array.
            return ( clPrinterDriverInformationsList.ToArray() );
        }

        /**
        Check if the specified driver is an LM driver
        @param  szDriverName : Name of the driver
        @param  szDriverDependentFiles : Name of the driver dependent files
        */
        public override bool IsPrinterDriverLM( string szDriverName, string[] szDriverDependentFiles )
        {
            // If dependent files unavailable...
            if( szDriverDependentFiles == null )
                return ( false );

            // For each dependent file of the driver...
            for( int iLoop = 0; iLoop < szDriverDependentFiles.Length; iLoop++ )
            {
                // Only the file name part is compared and both sides are lower-cased, so
                // "C:\Drivers\FILE.DLL" matches a listed "file.dll" whatever its directory or
                // case.
                String szFileName = Path.GetFileName( szDriverDependentFiles[ iLoop ] ).ToLower();

                // ... For each lm files...
                for( int iLM = 0; iLM < Consts.LMFILES.Length; iLM++ )
                {
                    // If name correspond...
                    if( Consts.LMFILES[ iLM ].ToLower().CompareTo( szFileName ) == 0 )
                    {
                        // Log
                        Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_INFO, j._( el.COMMOSFUNCS_W7_W10, 6 ) + szDriverName + el._( el.COMMOSFUNCS_W7_W10, 2 ) );
                        // Returns on the first match, so later files and later entries of
                        // Consts.LMFILES are not checked.
                        return ( true );
                    }
                }
            }

            // Log
            Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_INFO, j._( el.COMMOSFUNCS_W7_W10, 43 ) + szDriverName + j._( el.COMMOSFUNCS_W7_W10, 44 ) );
            // Reached only when dependent files were given but none matches Consts.LMFILES; the
            // null case above returns false without logging.
            return ( false );
        }

        /**
        Get all dependent files of the specified driver
        @param  szDriverName : Name of the driver
        */
        public override string[] GetDriverDependentFiles( string szDriverName )
        {
            // Get the all dependent files
            SelectQuery squery = new SelectQuery( "select * from Win32_PrinterDriver" );
            // All drivers are listed because the match below is a prefix test done in code, not in
            // the query.
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            // Get all printers information
            using( ManagementObjectCollection.ManagementObjectEnumerator enumerator = moReturnCollection.GetEnumerator() )
            {
                while( enumerator.MoveNext() )
                {
                    ManagementObject managementObject = ( ManagementObject )enumerator.Current;
                    String szName = ( String )managementObject[ "Name" ];
                    // IndexOf equal to 0 means the WMI name starts with the driver name followed
                    // by the suffix from this lookup; names containing them elsewhere are skipped.
                    if( szName.IndexOf( szDriverName + j._( el.COMMOSFUNCS_W7_W10, 45 ) ) != 0 )
                        continue;
                    // The first matching driver wins, even if several entries, such as one per
                    // environment, share the prefix.
                    return ( ( string[] )managementObject[ "DependentFiles" ] ); //ret first found
                }
            }

            // No driver matched; callers pass this null on to IsPrinterDriverLM, which returns
            // false for it.
            return ( null );
        }

        public override int GetHowMayPrinterWithThisDriver( string szDriverName )
        {
            // All printers are scanned with no property or company filter, unlike EnumPrinter.
            SelectQuery squery = new SelectQuery( "select * from Win32_Printer" );
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            int iCounter = 0;
            // Get all printers information
            using( ManagementObjectCollection.ManagementObjectEnumerator enumerator = moReturnCollection.GetEnumerator() )
            {
                while( enumerator.MoveNext() )
                {
                    ManagementObject managementObject = ( ManagementObject )enumerator.Current;
                    // String equality with == is ordinal and case-sensitive, so a driver name
                    // differing only in case is not counted.
                    if( ( String )managementObject["DriverName"] == szDriverName )
                        iCounter++;
                }
            }

            return ( iCounter );
        }

        /**
        Test if a printer exists
        */
        public override bool IsPrinterInstalled( string szPrinterName )
        {
            SelectQuery squery = new SelectQuery( "select * from Win32_Printer where Name=" + "'" + EscapeWqlString( szPrinterName ) + "'" );
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            // Count enumerates the result, so a single match or several both return true, and the
            // count is logged.
            if( moReturnCollection.Count > 0 )
            {
                Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_INFO, el._( el.COMMOSFUNCS_W7_W10, 7 ) + szPrinterName + el._( el.COMMOSFUNCS_W7_W10, 8 ) + moReturnCollection.Count );
                return ( true );
            }
            else
                Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_INFO, j._( el.COMMOSFUNCS_W7_W10, 9 ) + szPrinterName + j._( el.COMMOSFUNCS_W7_W10, 10 ) );

            return ( false );
        }

        /**
        Delete a printer
        */
        public override bool DeletePrinter( string sPrinterName )
        {
            SelectQuery squery = new SelectQuery( "select * from Win32_Printer where Name=" + "'" + EscapeWqlString( sPrinterName ) + "'" );
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            // No printer has this name, so nothing is deleted and false is returned.
            if( moReturnCollection.Count == 0 )
            {
                Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format( el._( el.COMMOSFUNCS_W7_W10, 18 ), sPrinterName ) );
                return ( false );
            }

            // Get all printers information
            using( ManagementObjectCollection.ManagementObjectEnumerator enumerator = moReturnCollection.GetEnumerator() )
            {
                while( enumerator.MoveNext() )
                {
                    ManagementObject managementObject = ( ManagementObject )enumerator.Current;
                    // Only the first matching object is handled: either path inside this loop
                    // returns on its first pass.
                    try
                    {
                        // Close and delete printer via WMI
                        managementObject.Delete();

                        // Log
                        LogOperations.Write( j._( el.COMMOSFUNCS_W7_W10, 12 ) + sPrinterName + el._( el.COMMOSFUNCS_W7_W10, 13 ) );
                    }
                    catch( Exception ex )
                    {
                        // Log
                        Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, GenericFunctions.ShowMessageBox( el._( el.COMMOSFUNCS_W7_W10, 14 ) + ex.Message, new object[] { } ) );
                        LogOperations.Write( j._( el.COMMOSFUNCS_W7_W10, 15 ) + sPrinterName + el._( el.COMMOSFUNCS_W7_W10, 16 ) );
                        // A failed Delete is reported through the message box helper and both
                        // logs, then turned into false instead of being rethrown.
                        return ( false );
                    }

                    Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Format( j._( el.COMMOSFUNCS_W7_W10, 17 ), sPrinterName ) );
                    return ( true );
                }
            }

            // Reached only if the enumeration yields no object even though Count was above zero.
            Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format( el._( el.COMMOSFUNCS_W7_W10, 18 ), sPrinterName ) );
            return ( false );
        }

        /**
        Delete a printer driver
        */
        public override bool DeletePrinterDriver( string sDriverName )
        {
            // LIKE matches the full WMI name that starts with sDriverName and a comma, so a longer
            // name that holds sDriverName does not match. Underscores, percent signs and brackets in
            // sDriverName are put in brackets, where LIKE reads them as plain characters.
            SelectQuery squery = new SelectQuery( "select * from Win32_PrinterDriver where Name like " + "'" + EscapeWqlString( sDriverName ).Replace( "[", "[[]" ).Replace( "_", "[_]" ).Replace( "%", "[%]" ) + ",%'" ); //We need a LIKE because W10 driver name for Microsoft Software Printer Driver is 'Microsoft Software Printer Driver,W32X86,3,,'
            // Brackets are escaped before underscores and percent signs, so the brackets added by
            // the later replacements are not escaped again: "a_b" becomes "a[_]b", and "a[b"
            // becomes "a[[]b".
            ManagementScope scope = null;
            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Impersonation = ImpersonationLevel.Impersonate;
            // Impersonation is needed for firmware like Windows 10 when used with remote desktop function
            scope = new ManagementScope( Consts.WMI_ROOT_CIMV2, connOpt );
            scope.Options.EnablePrivileges = true;
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher( scope, squery );
            ManagementObjectCollection moReturnCollection = searcher.Get();

            // No driver matched the pattern, so false is returned without deleting anything.
            if( moReturnCollection.Count == 0 )
            {
                Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format( el._( el.COMMOSFUNCS_W7_W10, 28 ) + sDriverName + el._( el.COMMOSFUNCS_W7_W10, 29 ), new object[] { } ) );
                return ( false );
            }

            // Get all printers information
            using( ManagementObjectCollection.ManagementObjectEnumerator enumerator = moReturnCollection.GetEnumerator() )
            {
                while( enumerator.MoveNext() )
                {
                    ManagementObject managementObject = ( ManagementObject )enumerator.Current;
                    // As in DeletePrinter, the loop returns on its first object, so only the first
                    // matching driver entry is deleted even if the pattern matched several.
                    try
                    {
                        // Close and delete printer driver via WMI
                        managementObject.Delete();

                        // Log
                        LogOperations.Write( el._( el.COMMOSFUNCS_W7_W10, 22 ) + sDriverName + el._( el.COMMOSFUNCS_W7_W10, 23 ) );
                    }
                    catch( Exception ex )
                    {
                        // Log
                        Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, GenericFunctions.ShowMessageBox( el._( el.COMMOSFUNCS_W7_W10, 24 ) + ex.Message, new object[] { } ) );
                        LogOperations.Write( j._( el.COMMOSFUNCS_W7_W10, 25 ) + sDriverName + el._( el.COMMOSFUNCS_W7_W10, 26 ) );
                        // A failed Delete is reported and turned into false instead of being
                        // rethrown.
                        return ( false );
                    }

                    // Unlike DeletePrinter, success writes only the operations log entry inside
                    // the try, with no extra info-level log.
                    return ( true );
                }
            }

            // Reached only if the enumeration yields no object even though Count was above zero.
            Log.Write( Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, string.Format( el._( el.COMMOSFUNCS_W7_W10, 28 ) + sDriverName + el._( el.COMMOSFUNCS_W7_W10, 29 ), new object[] { } ) );
            return ( false );
        }
        #endregion
    }
}
