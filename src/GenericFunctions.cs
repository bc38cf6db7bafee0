/*
 * Static helpers used across the program: they decode and search byte buffers for logging and
 * parsing, copy, measure, hash and delete files and folders, launch processes, and adjust WinForms
 * tree views and table layouts. None of them keeps state of its own; ShowMessageBox reads
 * MainForm.currentIstance to find the window to show over. The buffer overloads that take an
 * offset and a size copy that slice into a new array and pass it to the whole-array overload. The
 * deletion helpers clear attributes such as read-only before deleting, and ClearFile and
 * CallShellExecute write their results through Log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using BeltaVan.Properties;

namespace BeltaVan
{
    public static class GenericFunctions
    {
        /// <summary>
        /// Mirrors the tree in two passes, creating every directory first so that each file copy in
        /// the second pass has its target folder. Each destination path is made by replacing
        /// sourcePath inside the found path with destinationPath, and existing files are
        /// overwritten.
        /// </summary>
        public static void CopyFilesRecursively(string sourcePath, string destinationPath)
        {
            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", System.IO.SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", System.IO.SearchOption.AllDirectories))
            {
                File.Copy(newPath, newPath.Replace(sourcePath, destinationPath), true);
            }
        }

        public static void HideCheckBox(TreeView tvw, TreeNode node)
        {
            // Uses TVM_SETITEM on the native tree control because TreeView offers no per-node way
            // to hide a checkbox. With mask TVIF_STATE, only the state fields are applied. Setting
            // the state-image bits selected by TVIS_STATEIMAGEMASK to 0 leaves the node with no
            // state image, so it shows no checkbox, while the other nodes keep theirs.
            Win32.TVITEM tvi = new Win32.TVITEM();
            tvi.hItem = node.Handle;
            tvi.mask = Win32.TVIF_STATE;
            tvi.stateMask = Win32.TVIS_STATEIMAGEMASK;
            tvi.state = 0;
            Win32.SendMessage(tvw.Handle, Win32.TVM_SETITEM, IntPtr.Zero, ref tvi);
        }

        public static string ToDescription(this Enum value)
        {
            // Reads a [Description] attribute on the enum member that has this value's name. A
            // member marked [Description("Ready")] returns "Ready"; a member without the attribute
            // returns its own name.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        public static void RemovecharsFromString(ref string strIn, byte bToRemove)
        {
            for (int i = 0; i < strIn.Count(); i++)
            {
                // Compares the char's code with the byte, so 45 removes every '-'.
                if (strIn[i] == bToRemove)
                {
                    strIn = strIn.Remove(i, 1);
                    // Steps back because Remove shifts the next character into index i, which must
                    // still be checked; otherwise "a--b" would keep one '-'.
                    i--;
                }
            }
        }

        public static string ConvertBufferToStringAndClean(byte[] bBuffer, Int32 iOffset, Int32 iSize)
        {
            byte[] bBufferToConvert = new byte[iSize];
            Array.Copy(bBuffer, iOffset, bBufferToConvert, 0, iSize);
            return ConvertBufferToStringAndClean(bBufferToConvert);
        }

        public static UInt64 ConvertByteBufferToULong4(byte[] bBuffer)
        {
            UInt64 ulRet = 0;

            // Little-endian: byte i fills bits 8*i to 8*i+7. For example, {0x01, 0x02, 0x00, 0x00}
            // gives 0x0201 = 513. Only the first four bytes are read, so the buffer needs at least
            // four.
            for (int i = 0; i < 4; i++)
                ulRet |= (UInt64)bBuffer[i] << (i * 8);

            return ulRet;
        }

        public static string ConvertBufferToStringAndClean(byte[] bBuffer)
        {
            string strLog = "";
            for (UInt64 i = 0; i < (UInt64)bBuffer.Count(); i++)
            {
                byte b = bBuffer[i];
                ;
                // Keeps printable ASCII (space through '~'), treats 0 as the end of a C-style
                // string, and turns any other byte into a space. For example, {'A', 9, 'B', 0,
                // 'C'} gives "A B".
                if ((b >= 32) && (b <= 126))
                {
                    strLog += (char)b;
                }
                else if (b == 0)
                {
                    break;
                }
                else
                {
                    strLog += ' ';
                }
            }
            return strLog;
        }

        public static string ConvertBufferToLogString(byte[] bBuffer, Int32 iOffset, Int32 iSize)
        {
            byte[] bBufferToConvert = new byte[iSize];
            Array.Copy(bBuffer, iOffset, bBufferToConvert, 0, iSize);
            return ConvertBufferToLogString(bBufferToConvert);
        }

        public static string ConvertBufferToLogString(byte[] bBuffer)
        {
            string strLog = "";
            string strHex = "";
            for (int i = 0; i < bBuffer.Count(); i++)
            {
                byte b = bBuffer[i]; ;
                // Printable bytes are copied as they are and all others become '.', so binary data
                // yields a one-line log text with one or more characters per byte.
                if (b >= 32 && b <= 126)
                {
                    if (b == '%')
                    {
                        // Writes '%' as "%25". Every '%' in the result is then followed by "25",
                        // so data can never form the %d or %s that FormatIt replaces.
                        strHex = "%" + b.ToString("X2");
                        strLog += strHex;
                    }
                    else
                        strLog += (char)b;
                }
                else
                {
                    strHex = ".";
                    strLog += strHex;
                }
            }
            return strLog;
        }

        public static string ConvertBufferToLogStringLimit(byte[] bBuffer, int numMaxchars)
        {
            string strLog = "";
            string strHex = "";
            bool bIsCut = false;
            // When the buffer fits within the limit, the limit shrinks to the buffer length and no
            // marker is added. Otherwise only the first numMaxchars bytes are rendered, with the
            // same rules as ConvertBufferToLogString.
            if (bBuffer.Count() <= numMaxchars)
            {
                numMaxchars = bBuffer.Count();
                bIsCut = false;
            }
            else
                bIsCut = true;
            for (int i = 0; i < numMaxchars; i++)
            {
                byte b = bBuffer[i];
                if (b >= 32 && b <= 126)
                {
                    if (b == '%')
                    {
                        strHex = "%" + b.ToString("X2");
                        strLog += strHex;
                    }
                    else
                        strLog += (char)b;
                }
                else
                {
                    strHex = ".";
                    strLog += strHex;
                }
            }
            if (bIsCut)
                strLog += "...[%d]".FormatIt(numMaxchars);
            return strLog;
        }

        /// <summary>
        /// The files of strFolder whose names match strPattern ("*" and "?" wildcards). Throws
        /// when the folder cannot be read.
        /// </summary>
        public static string[] FindFilesPattern(string strFolder, string strPattern)
        {
            return Directory.GetFiles(strFolder, strPattern);
        }

        /// <summary>
        /// The .inf files of the subfolders of strFolder whose names match strPattern, such as the
        /// packages "print-*-0" of a repository.
        /// </summary>
        public static string[] GetFilesPathInDirectory(string strFolder, string strPattern)
        {
            List<string> files = new List<string>();
            // Only the direct subfolders whose names match are searched, and only the .inf files
            // directly inside each one are collected.
            foreach (string folder in Directory.GetDirectories(strFolder, strPattern))
                files.AddRange(Directory.GetFiles(folder, "*.inf"));
            return files.ToArray();
        }

        public static bool FileExists(string strFilePath)
        {
            return File.Exists(strFilePath);
        }

        /// <summary>
        /// Shows the text, formatted with args, in a message box over the main window when the
        /// window is open, and returns it.
        /// </summary>
        public static string ShowMessageBox(string strText, object[] args)
        {
            // When args is empty, the text is used as it is, so braces in it are not treated as
            // format items.
            string strMessage = args.Length > 0 ? string.Format(strText, args) : strText;
            if (MainForm.currentIstance != null && MainForm.currentIstance.Visible)
                MainForm.currentIstance.Invoke(new Action(() => Windows.MBox.ShowD(MainForm.currentIstance.Text, strMessage, "OK", null, Resources.Warning.ToBitmap())));
            return strMessage;
        }

        /// <summary>
        /// printf-style formatting: each "%d" or "%s" takes the next argument.
        /// </summary>
        public static string FormatIt(this string strFormat, params object[] args)
        {
            int next = 0;
            // Placeholders are filled left to right, and any left over after the arguments run out
            // stay unchanged. For example, "Copied %d of %s".FormatIt(3) gives "Copied 3 of %s".
            return System.Text.RegularExpressions.Regex.Replace(strFormat, "%[ds]", m => next < args.Length ? Convert.ToString(args[next++]) : m.Value);
        }

        /// <summary>
        /// A copy of the image drawn at iHeight x iWidth.
        /// </summary>
        public static System.Drawing.Image ResizeImage(this System.Drawing.Image image, int iHeight, int iWidth)
        {
            // Size takes width first, so the two parameters are swapped here to match the method's
            // height-then-width order.
            return new System.Drawing.Bitmap(image, new System.Drawing.Size(iWidth, iHeight));
        }

        public static string GetCurrentPath()
        {
            // Returns the folder holding the executing assembly, which can differ from the
            // process's working directory.
            return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        public static int FindString(string[] strArray, string strToFind, bool bCaseSensitive = false)
        {
            for (int i = 0; i < strArray.Length; i++)
            {
                if (bCaseSensitive)
                {
                    if (strToFind == strArray[i])
                    {
                        return i;
                    }
                }
                else
                {
                    // Without case sensitivity, both sides are upper-cased before comparing. The
                    // first matching index is returned.
                    if (strToFind.ToUpper() == strArray[i].ToUpper())
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public static System.Collections.Generic.List<int> FindString(byte[] DataBuffer, Int32 offset, string strToFind)
        {
            // The string is encoded as UTF-16LE, so it matches text stored that way; "AB" is
            // searched as 41 00 42 00. The offset and the returned indexes count bytes, not
            // characters.
            byte[] bToFind = Encoding.Unicode.GetBytes(strToFind);
            return FindBytePattern(DataBuffer, offset, bToFind);
        }


        public static System.Collections.Generic.List<int> FindString(byte[] DataBuffer, string strToFind)
        {

            byte[] bToFind = Encoding.Unicode.GetBytes(strToFind);
            return FindBytePattern(DataBuffer, 0, bToFind);
        }

        public static System.Collections.Generic.List<int> FindBytePattern(byte[] bytes, int offset, byte[] patternToFind)
        {
            System.Collections.Generic.List<int> foundIndexes = new System.Collections.Generic.List<int>();
            int patternLength = patternToFind.Length;
            int max = bytes.Length;
            byte firstMatchByte = patternToFind[0];
            byte[] aTemp;
            for (int i = offset; i < max; i++)
            {
                // Cheap first-byte check before copying a candidate slice for a full comparison.
                if (firstMatchByte != bytes[i])
                    continue;
                // Skips start points with fewer than patternLength bytes left, so Array.Copy never
                // reads past the end.
                if (max - i < patternLength)
                    continue;
                aTemp = new byte[patternLength];
                Array.Copy(bytes, i, aTemp, 0, patternLength);
                if (aTemp.SequenceEqual(patternToFind))
                {
                    foundIndexes.Add(i);
                    // Jumps past the match so that found matches never overlap. For example,
                    // pattern "AA" in "AAAA" gives 0 and 2, not 0, 1 and 2.
                    i += patternLength - 1;
                }
            }
            return foundIndexes;
        }

        public static Int64 GetDirectorySize(string path)
        {
            Int64 iSize = 0;
            // Sums the byte lengths of all files at every depth; directories themselves add
            // nothing.
            string[] files = Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories);
            foreach (var file in files)
            {
                FileInfo fi = new FileInfo(file);
                iSize += fi.Length;
            }
            return iSize;
        }


        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, so earlier content is
        /// replaced. Any exception, such as a missing folder or a denied write, gives false instead
        /// of being thrown.
        /// </summary>
        public static bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                // Open file for writing
                using (System.IO.FileStream _FileStream = new System.IO.FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    // Writes a block of bytes to this stream using data from a byte array.
                    _FileStream.Write(_ByteArray, 0, _ByteArray.Length);

                    // close file stream
                    _FileStream.Close();
                }
                return true;
            }
            catch (Exception)
            {
                // Error
            }

            // error occured, return false
            return false;
        }

        public static int[] ExtractIntFromString(string strToParse)
        {
            List<int> Res = new List<int>();
            // Pieces between '%' signs are parsed as integers and empty pieces are dropped. For
            // example, "%12%7%" gives [12, 7]. A piece that is not a number makes Convert.ToInt32
            // throw.
            string[] strsToParse = strToParse.Split('%');
            for (int i = 0; i < strsToParse.Length; i++)
            {
                string str = strsToParse[i];
                if (String.IsNullOrEmpty(str))
                    continue;
                else
                    Res.Add(Convert.ToInt32(str));
            }
            return Res.ToArray();
        }

        public static bool ClearFile(string strFilePath)
        {
            // A path that does not exist skips the loop and goes straight to the failure log and
            // false.
            if (File.Exists(strFilePath))
            {
                for (Int32 j = 0; j < Consts.NUMRETRYDELETEFILE; j++)
                {
                    try
                    {
                        FileAttributes attributes = File.GetAttributes(strFilePath);

                        // Read-only, system and hidden flags are cleared first because File.Delete
                        // can refuse a file that carries them.
                        if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) attributes &= ~FileAttributes.ReadOnly;
                        if ((attributes & FileAttributes.System) == FileAttributes.System) attributes &= ~FileAttributes.System;
                        if ((attributes & FileAttributes.Hidden) == FileAttributes.Hidden) attributes &= ~FileAttributes.Hidden;

                        File.SetAttributes(strFilePath, attributes);
                        File.Delete(strFilePath);
                        // The file is checked again after deleting; only its absence counts as
                        // success.
                        if (File.Exists(strFilePath) == false)
                        {
                            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Resources.tFileDeleted + strFilePath + " GenericFunctions.ClearFile");
                            return true;
                        }
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Resources.tErrorDeleteFile + strFilePath + " Retry: " + (j + 1));
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Resources.tErrorDeleteFile + strFilePath + " Exception: " + ex.ToString());
                    }
                    // Pauses after every failed attempt, including the last, before trying again
                    // or giving up.
                    Windows.WaitingWindow.Wait(2500);
                }
            }

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Resources.tErrorDeleteFile + strFilePath + " After " + Consts.NUMRETRYDELETEFILE.ToString() + " retries.");
            return false;
        }

        public static void ClearFolder(string strFolderName)
        {
            string[] files = Directory.GetFiles(strFolderName, "*", System.IO.SearchOption.AllDirectories);
            foreach (var file in files)
            {
                // Clears read-only on files at every depth first, so that the recursive deletes
                // below are not refused.
                FileAttributes attributes = File.GetAttributes(file);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) attributes &= ~FileAttributes.ReadOnly;
                File.SetAttributes(file, attributes);
            }

            DirectoryInfo dir = new DirectoryInfo(strFolderName);
            System.IO.FileInfo[] info = dir.GetFiles("*.*");
            foreach (FileInfo f in info)
            {
                // Only the top level is handled here: each file is deleted, and each subfolder is
                // deleted recursively after its attributes are reset to Normal. The final
                // Directory.Delete then removes the folder itself.
                f.Attributes = FileAttributes.Normal;
                f.Delete();
            }
            DirectoryInfo[] infoF = dir.GetDirectories("*");
            foreach (DirectoryInfo f in infoF)
            {
                f.Attributes = FileAttributes.Normal;
                f.Delete(true);
            }
            System.IO.Directory.Delete(strFolderName, true);
        }

        public static int CallShellExecute(string command, string arguments, bool bShowWindowRunDll32, bool bLogCommand = true)
        {
            string strOut = "";
            int iRet = 0;
            var processStartInfo = new ProcessStartInfo();
            // UseShellExecute must be false for the standard streams to be redirected. When
            // bLogCommand is false, the child writes to the streams it inherits.
            processStartInfo.UseShellExecute = false;
            if (bLogCommand)
            {
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.RedirectStandardError = true;
            }
            else
            {
                processStartInfo.RedirectStandardOutput = false;
                processStartInfo.RedirectStandardError = false;
            }
            // Controls only whether the child gets a console window; a hidden window also hides
            // any console output.
            if (bShowWindowRunDll32)
                processStartInfo.CreateNoWindow = false;
            else
            {
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }

            // The call blocks until the child exits and returns its exit code.
            processStartInfo.FileName = command;
            if (arguments != null)
                processStartInfo.Arguments = arguments;
            else
                processStartInfo.Arguments = "";
            var process = Process.Start(processStartInfo);
            if (bLogCommand)
            {
                // Only standard error is read and logged. Reading it to the end before WaitForExit
                // keeps the child from blocking on a full error pipe; standard output is read
                // alongside and dropped, so a full output pipe does not block it either.
                process.BeginOutputReadLine();
                strOut = process.StandardError.ReadToEnd();
                process.WaitForExit();
                iRet = process.ExitCode;
            }
            else
            {
                process.WaitForExit();
                iRet = process.ExitCode;
            }
            process.Dispose();
            if (bLogCommand)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Manager.CallShellExecute(\"" + command + "\",\"" + arguments + "\") iRet = " + iRet);
                // Logs the collected standard-error text under this label.
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "PrintProcessorInformations: " + strOut);
            }
            return iRet;
        }

        public static string GetFileHash(string strFile)
        {
            byte[] retVal;
            // FileShare.ReadWrite lets a file that another process has open for writing still be
            // hashed.
            using (FileStream file = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                MD5 md5 = MD5.Create();
                retVal = md5.ComputeHash(file);
            }
            // Turns the 16-byte MD5 digest into 32 lowercase hex characters.
            return string.Concat(retVal.Select(b => b.ToString("x2")).ToArray());
        }

        public static bool ProcessIsRunning(string pName)
        {
            // The name is matched without the ".exe" extension, as GetProcessesByName expects.
            if (Process.GetProcessesByName(pName).Length == 0)
                return false;
            return true;
        }

        public static void RemoveRowOnTableLayoutPanel(TableLayoutPanel panel, int row_index_to_remove)
        {
            if (row_index_to_remove >= panel.RowCount)
            {
                return;
            }
            // Removes the controls in the target row, then moves every control below it up one
            // row. For example, with RowCount 3 and row 0 removed, rows 1 and 2 become 0 and 1 and
            // RowCount becomes 2. The last RowStyle is dropped so the number of styles matches the
            // rows.
            for (int i = 0; i < panel.ColumnCount; i++)
            {
                Control control = panel.GetControlFromPosition(i, row_index_to_remove);
                panel.Controls.Remove(control);
            }
            for (int i = row_index_to_remove + 1; i < panel.RowCount; i++)
            {
                for (int j = 0; j < panel.ColumnCount; j++)
                {
                    Control control = panel.GetControlFromPosition(j, i);
                    if (control != null)
                    {
                        panel.SetRow(control, i - 1);
                    }
                }
            }
            panel.RowStyles.RemoveAt(panel.RowCount - 1);
            panel.RowCount--;
        }


        public static void SplitCommandArguments(string strText, ref string strCommand, ref string strArguments)
        {
            string[] fields;
            strCommand = "";
            strArguments = "";
            {
                var colFields = new List<string[]>();
                using (var reader = new System.IO.StringReader(strText))
                using (var parser = new TextFieldParser(reader))
                {
                    // Splits on spaces but keeps quoted fields whole and strips their quotes. For
                    // example, "\"C:\\Program Files\\a.exe\" /x  /y" gives the command C:\Program
                    // Files\a.exe and the arguments "/x /y ".
                    parser.SetDelimiters(" ");
                    parser.HasFieldsEnclosedInQuotes = true;
                    while (!parser.EndOfData)
                    {
                        //Processing row  
                        fields = parser.ReadFields();
                        if (fields == null)
                            break;
                        strCommand = fields[0];
                        for (int i = 1; i < fields.Length; i++)
                        {
                            // Empty fields from repeated spaces are skipped, and each kept
                            // argument gets a trailing space. With several lines of text, the last
                            // line's first field becomes the command, and the arguments from every
                            // line are added together.
                            if (fields[i].Length > 0)
                                strArguments += fields[i] + " ";
                        }
                    }
                }
            }
        }
    }
}
