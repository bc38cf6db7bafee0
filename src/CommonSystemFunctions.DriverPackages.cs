/*
 * Lists and removes printer driver packages in the Windows driver store. EnumPackages scans each
 * subfolder of the file repository for an .inf that passes a company check. The delete methods
 * look through the OEM*.inf copies in the OEM inf folder, matching them to a source .inf by file
 * hash or by driver name and company, and pass each match to DeleteDriverPackageFromInf. When
 * DeleteListPackages finds no stored copy, it first installs the package from a temp folder so
 * that a copy exists, then removes it. Each removal is logged through both LogOperations and Log.
 */
using System;
using System.Collections.Generic;

namespace BeltaVan
{
    partial class CommonSystemFunctions
    {
        /// <summary>
        /// Returns the full path of the first .inf found in each immediate subfolder of the
        /// repository, keeping it only if the company check passes, and returns an empty array when
        /// nothing qualifies.
        /// </summary>
        public string[] EnumPackages(bool bFilter)
        {
            int i;

            string[] driverFolders = null;
            try
            {
                // If listing the folders throws, driverFolders stays null; the loop condition
                // checks for null, so the method then returns an empty array instead of failing.
                driverFolders = System.IO.Directory.GetDirectories(Consts.FILEREPOSITORY_PATH);
            }
            catch (Exception ex)
            {
            }

            string[] strInfPath;
            List<String> retVal = new List<String>();

            for (i = 0; driverFolders != null && i < driverFolders.Length; i++)
            {
                // Only the first entry returned is used, so any other .inf files in the same
                // folder are never considered.
                strInfPath = GenericFunctions.FindFilesPattern(driverFolders[i], "*.inf");
                if (strInfPath != null && strInfPath.Length > 0)
                {
                    // A folder whose first .inf fails the company check is skipped as a whole,
                    // even if it holds other .inf files.
                    if(!IsInfDriverCompanyCorrect(strInfPath[0] , Consts.COMPANY_DRIVERS))
                    {
                        continue;
                    }
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "Adding:" + strInfPath[0]);
                    retVal.Add(strInfPath[0]);
                }
            }
            return retVal.ToArray();
        }

        //Function to delete Printer Driver Package from Windows Driver Repository
        public bool DeletePrinterDriverPackage(String driverName, String strInfFilePath)
        {
            // Returns true whenever there is nothing to remove: a blank path, an empty OEM folder
            // or no hash match. Returns false only when the delete call itself fails.
            if (string.IsNullOrWhiteSpace(strInfFilePath))
                return true;

            String[] oemInfFiles = new String[0];
            try
            {
                oemInfFiles = GenericFunctions.FindFilesPattern(Consts.OEM_INF_PATH, "OEM*.inf");
            }
            catch (Exception ex)
            { }
            
            if (oemInfFiles == null || oemInfFiles.Length == 0)
                return true;

            string infRepoFileName = null;

            // A stored package is found by comparing file contents, not names. If the source .inf
            // hashes the same as OEM23.inf, that file is the one chosen.
            String strOrgInfHash = GenericFunctions.GetFileHash(strInfFilePath);

            int i;
            for (i=0; i < oemInfFiles.Length; i ++)
            {
                String strHash = GenericFunctions.GetFileHash(oemInfFiles[i]);
                // The loop stops at the first OEM file whose hash matches, so only one stored copy
                // is removed per call.
                if (strHash.CompareTo(strOrgInfHash) != 0) 
                    continue;
                infRepoFileName = oemInfFiles[i];
                break;
            }
            if (string.IsNullOrWhiteSpace(infRepoFileName))
                return true;
            //Remove directory and set only filename
            infRepoFileName = System.IO.Path.GetFileName(infRepoFileName);

            // Only the bare file name is passed here, because the directory was stripped just
            // above.
            int retVal = DeleteDriverPackageFromInf(infRepoFileName);
            if (retVal  != Consts.ERROR_SUCCESS)
            {
                LogOperations.Write("Failed to remove driver package[" + infRepoFileName + "]");
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, 
                    String.Format("Failed to remove package[{0}].Error={1}", infRepoFileName, retVal));
                return false;
            }
            LogOperations.Write("Removed driver package[" + infRepoFileName + "]");
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Removed package:" + infRepoFileName);
            return true;
        }

        /// <summary>
        /// Removes every OEM*.inf whose driver name and company match. A failed removal is logged
        /// and skipped, and the method returns true on every path.
        /// </summary>
        public bool DeleteAllPrinterDriverPackages(String driverName)
        {
            if (string.IsNullOrWhiteSpace(driverName))
                return true;

            String[] oemInfFiles = new String[0];
            try
            {
                oemInfFiles = GenericFunctions.FindFilesPattern(Consts.OEM_INF_PATH, "OEM*.inf");
            }
            catch (Exception ex)
            { }

            if (oemInfFiles == null || oemInfFiles.Length == 0)
                return true;

            // All matches are gathered before any deletion starts, so the check runs over one
            // complete listing of the folder.
            List<String> oemFilesToRemove = new List<string>();
            int i;
            for (i = 0; i < oemInfFiles.Length; i++)
            {
                if (!IsInfPrinterDriverNameCompanyCorrect(oemInfFiles[i],  driverName, Consts.COMPANY_DRIVERS))
                    continue;
                oemFilesToRemove.Add(oemInfFiles[i]);
            }
            if (oemFilesToRemove.Count == 0)
                return true;

            for (i =0; i < oemFilesToRemove.Count; i ++ )
            {
                // Unlike DeletePrinterDriverPackage, this passes the full path of the OEM file.
                int retVal = DeleteDriverPackageFromInf(oemFilesToRemove[i]);
                if (retVal != Consts.ERROR_SUCCESS)
                {
                        LogOperations.Write("Failed to remove driver package[" + oemFilesToRemove[i] + "]");
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                                            String.Format("Failed to remove package[{0}].Error={1}", oemFilesToRemove[i], retVal));
                        continue;
                }
                LogOperations.Write("Removed driver package[" + oemFilesToRemove[i] + "]");
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Removed package:" + oemFilesToRemove[i]);
            }
            return true;
        }

        /// <summary>
        /// Removes the stored copy of each listed .inf and returns false if any removal failed.
        /// Items that fail to install, or cannot be found after installing, are skipped without
        /// being counted as errors. The array must not be null, because its Length is read
        /// directly.
        /// </summary>
        public bool DeleteListPackages(String[] strInfPathsArray)
        {
            int i, ErrCnt = 0;
            for (i = 0; i < strInfPathsArray.Length; i++)
            {
                String infFileName = null;

                String[] oemInfFiles = new String[0];

                //We will check first the repo if we have inside the file with the hash
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, 
                    "About to delete driver package:" + strInfPathsArray[i]);

                try
                {
                    // The OEM listing is read again for each item, so it reflects installs and
                    // removals done for earlier items in the list.
                    oemInfFiles = GenericFunctions.FindFilesPattern(
                        Consts.OEM_INF_PATH, "OEM*.inf");
                }
                catch (Exception ex)
                { }

                // This hash of the source .inf is the key used to find its copy in the store.
                String strOrgInfHash =
                    GenericFunctions.GetFileHash(strInfPathsArray[i]);

                int j;
                for (j = 0; j < oemInfFiles.Length; j++)
                {
                    String strHash = GenericFunctions.GetFileHash(
                        oemInfFiles[j]);
                    if (strHash.CompareTo(strOrgInfHash) != 0)
                        continue;
                    //Keep for driver remove the OEM##.inf ...
                    infFileName = oemInfFiles[j];
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                        "Removing driver package[" + strInfPathsArray[i] + "]... Found and removing:" +
                        infFileName);

                    break;
                }
                //Check if we haven't found it in the repo
                if (infFileName == null)
                {
                    //Nothing found in repo. We will copy to temp
                    String Temp = Consts.TMPFOLDERINSTALLDRIVER;
                    
                    // Path.GetTempPath ends with a separator, so the constant folder name is
                    // appended directly.
                    String FolderName = 
                        System.IO.Path.GetTempPath() + 
                        Temp;
                    try
                    {
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, 
                            "Deleting folder: " + FolderName);
                        // Any leftovers from an earlier item are cleared first, so that the
                        // install only sees this package's files. Errors while clearing are
                        // ignored.
                        GenericFunctions.ClearFolder(FolderName);
                    }
                    catch (Exception ex)
                    { }
                    try
                    {
                        //If not exists it will create it ...
                        if (!System.IO.Directory.Exists(FolderName))
                        {
                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, 
                                "Creating status folder:" + FolderName);
                            System.IO.Directory.CreateDirectory(FolderName);
                        }
                    }
                    catch (Exception ex)
                    { }
                    //Now lets copy the files ...
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, 
                        "Copying files to:" + FolderName);
                    // The whole folder holding the .inf is copied, so the files it refers to are
                    // installed along with it.
                    GenericFunctions.CopyFilesRecursively(
                        System.IO.Path.GetDirectoryName(strInfPathsArray[i]), FolderName);
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, "Installing driver from:" +
                        System.IO.Path.GetDirectoryName(strInfPathsArray[i]) + " into:" + FolderName);
                    //Install driver from folder with inf file ...
                    int ret = InstallDriverFromPackageInf(FolderName + @"\" + System.IO.Path.GetFileName(strInfPathsArray[i]));
                    // An install failure skips this item without adding to ErrCnt, so it does not
                    // make the method return false.
                    if (ret != Consts.ERROR_SUCCESS)
                    {
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                            "Failed to install driver package.Error=" + ret);
                        //Continue with other Driver Package ...
                        continue;
                    }
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Driver package installed.");

                    //Look again in the repo for the installed package ...
                    oemInfFiles = new String[0];
                    try
                    {
                        oemInfFiles = GenericFunctions.FindFilesPattern(
                            Consts.OEM_INF_PATH, "OEM*.inf");
                    }
                    catch (Exception ex)
                    { }

                    // The source file has not changed, so this produces the same hash as before.
                    // The fresh listing is what can now contain the newly installed copy.
                    strOrgInfHash =
                        GenericFunctions.GetFileHash(strInfPathsArray[i]);

                    for (j = 0; j < oemInfFiles.Length; j++)
                    {
                        String strHash = GenericFunctions.GetFileHash(
                            oemInfFiles[j]);
                        if (strHash.CompareTo(strOrgInfHash) != 0)
                            continue;
                        infFileName = oemInfFiles[j];
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                            "Installed driver package[" + strInfPathsArray[i] + "]... Found and removing:" +
                            infFileName);

                        break;
                    }
                    // If the package still cannot be matched after installing, the item is
                    // skipped, and this is not counted as an error either.
                    if (infFileName == null)
                    {
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                            "Driver package[" + strInfPathsArray[i] + "] not found in repository after install.");
                        continue;
                    }
                }
                //Lets remove the File from the repository ...
                int Result = DeleteDriverPackageFromInf(infFileName);
                // Only a failed removal from the store adds to ErrCnt, and the loop then goes on
                // to the next item.
                if (Result != Consts.ERROR_SUCCESS) 
                {
                    LogOperations.Write(
                        "Failed to remove driver package[" + strInfPathsArray[i] + "] file:" + 
                        infFileName);
                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                        String.Format("Failed to remove package[{0}].Error={1}", infFileName, Result));
                    ++ErrCnt;
                    //Continue anyway with the rest ...
                    continue;
                }
                LogOperations.Write(
                    "Removed driver package[" + strInfPathsArray[i] + "] file:" + 
                    infFileName);
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO,
                    String.Format("Removed package[{0}]", infFileName));
            }

            // Any failed removal makes the whole call return false, even though the other items
            // were still processed.
            if (ErrCnt != 0)
            {
                //Some error removing
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, 
                    "Error removing [" + ErrCnt + "] packages.");
                return false;
            }
            //All went fine
            return true;
        }
    }
}
