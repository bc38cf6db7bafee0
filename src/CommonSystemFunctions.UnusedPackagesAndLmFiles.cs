/*
 * Removes printer driver packages and lm files that no installed printer driver uses.
 * CleanUnUsedPackages collects "print-*-0" entries from the file repository, drops those whose
 * path equals an installed driver's InfPath, keeps only packages whose first INF passes the
 * company check, and hands those INF paths to DeleteListPackages. CleanUnUsedLmFiles gathers every
 * dependent file of the installed drivers and picks the configured lm names not among them. It
 * then deletes those files from the spooler driver folder while the spooler is stopped, and
 * returns the paths it could not delete.
 */
using BeltaVan.Multilang; 
using BeltaVan.Operations;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.ServiceProcess;

namespace BeltaVan
{
    partial class CommonSystemFunctions
    {
        public bool CleanUnUsedPackages()
        {
            List<string> packagesToRemove = new List<string>();

            try
            {
                // If the listing throws, the list stays empty and the method returns true below.
                packagesToRemove.AddRange(GenericFunctions.GetFilesPathInDirectory(Consts.FILEREPOSITORY_PATH, "print-*-0"));
            }
            catch (Exception kk)
            {
            }

            if (packagesToRemove.Count == 0)
                return true;

            PrinterDriverInformations[] printerDrivers = EnumPrintersDrivers(false);
            if (printerDrivers != null)
            {
                for (int i = 0; i < printerDrivers.Length; i++)
                {
                    // Both sides are lowercased, so the match ignores case but needs the whole
                    // path to be equal.
                    string p = printerDrivers[i].InfPath.ToLower(); ;

                    for (int j = 0; j < packagesToRemove.Count; j++)
                    {
                        string pp = packagesToRemove[j].ToLower();
                        if (pp == p)
                        {
                            packagesToRemove.RemoveAt(j);
                            // Stepping back rechecks the entry that shifted into slot j. Removing
                            // index 2 of five moves the old index 3 to 2, and the loop's j++
                            // returns to 2.
                            j--;
                        }
                    }
                }
            }

            for (int j = 0; j < packagesToRemove.Count; j++)
            {
                string[] infInfo = EnumPackageDrivers(packagesToRemove[j], false);
                // Only the first INF reported for a package is checked, and a package with no INF
                // is kept rather than deleted.
                if (infInfo == null ||
                    infInfo.Length == 0 ||
                    !IsInfPrinterDriverCompanyCorrect(infInfo[0], Consts.COMPANY_DRIVERS))
                {
                    packagesToRemove.RemoveAt(j);
                    j--;
                }
                else
                {
                    // The repository path is swapped for its INF path, so DeleteListPackages
                    // receives INF paths.
                    packagesToRemove[j] = infInfo[0];
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, PromptStrings.PS_InfPath + ": " + infInfo[0]);
                }
            }

            if (packagesToRemove.Count == 0)
                return true;

            return DeleteListPackages(packagesToRemove.ToArray());
        }

        public string[] CleanUnUsedLmFiles()
        {
            int ii, i, j;
            List<string> lmFilesToRemove = new List<string>();
            string[] lmFilesUsed = null;

            PrinterDriverInformations[] printerDrivers = EnumPrintersDrivers(false);

            for (i = 0; i < printerDrivers.Length; i++)
            {
                // GetDriverDependentFiles gives null for a driver WMI lists no files for.
                if (printerDrivers[i].DependentFiles == null)
                    continue;
                for (j = 0; j < printerDrivers[i].DependentFiles.Length; j++)
                {
                    // Names are lowercased here to match the lowercased candidates checked against
                    // them below.
                    lmFilesToRemove.Add(printerDrivers[i].DependentFiles[j].ToLower());
                }
            }

            lmFilesToRemove.Sort();
            // The set drops duplicates, so a file shared by several drivers appears once.
            var set = new HashSet<string>(lmFilesToRemove.ToArray());
            lmFilesUsed = set.ToArray();

            lmFilesToRemove = new List<string>();
            for (i = 0; i < Consts.LMFILESTOSEARCHTODELETE.Length; i++)
            {
                string l = Consts.LMFILESTOSEARCHTODELETE[i].ToLower();
                // A candidate still used by any driver is skipped.
                if (lmFilesUsed.Contains(l))
                    continue;
                lmFilesToRemove.Add(l);
            }

            // When nothing is left to delete, the spooler is never stopped.
            if (lmFilesToRemove.Count <= 0)
                return null;

            List<string> lmFilesNotRemoved = new List<string>();

            //Stop spooler service, service that lock,...
            Multilang.ServiceManager.StopService(Consts.SPOOLER_SERVICE, 2000);
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, PromptStrings.PS_SpoolerStopped);

            //Remove no used lm files
            string lm;
            for (ii = 0; ii < lmFilesToRemove.Count; ii++)
            {
                // Only this one driver folder under WINDIR is searched for each name.
                lm = Consts.WINDIR + @"\System32\spool\drivers\w32X86\3\" + lmFilesToRemove[ii];
                // A file already missing is skipped and not reported as left.
                if (!GenericFunctions.FileExists(lm))
                    continue;

                // ClearFile is true once the file is gone; the files it could not delete are
                // the ones returned.
                if (GenericFunctions.ClearFile(lm))
                {
                    LogOperations.Write(LangManager.Combine((int)PromptStringsId.LangKeys.Main_LMRemoved, lm));
                    continue;
                }
                lmFilesNotRemoved.Add(lm);
                LogOperations.Write(LangManager.Combine((int)PromptStringsId.LangKeys.Main_LMRemovingFailed, lm));
            }

            //Start spooler service, service that lock,...
            Multilang.ServiceManager.StartService(Consts.SPOOLER_SERVICE, 2000);
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, PromptStrings.PS_SpoolerStarted);

            // Null when every file was deleted or nothing needed deleting; else the files left.
            if (lmFilesNotRemoved.Count > 0)
                return lmFilesNotRemoved.ToArray();

            return null;
        }
    }
}
