/*
 * A background logger: callers queue text lines and binary buffers, and one low-priority writer
 * thread flushes them to disk in batches. Write and WriteBinary drop anything above the current
 * verbosity, call Init (which builds the log folder and starts the writer once), then add an item
 * to a shared list under a spin lock. The writer swaps that list for an empty one about every
 * TIMECHECKSCHEDULER ms, appends text items to the log file and writes each binary item to its own
 * file. Close signals the writer, which drains the queue before it stops.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System.Security;
using System.Reflection;
using System.Diagnostics;

using BeltaVan.Windows;

namespace BeltaVan
{
	internal static partial class Log
	{

		/// <summary>
		/// Destination codes for BLogDestination; Write queues items only for LOG_TOFILE, and
		/// LOG_DISABLE makes every public entry point return at once.
		/// </summary>
		public const byte LOG_DISABLE = 0;
		public const byte LOG_TOFILE = 1;
		public const byte LOG_TONET = 2;

		//Log file size is 20 megas MAXLOGFILESIZE
		public const int MAXLOGFILESIZE = 1024 * 1024 * 20;
		public const int MAXLOGFOLDERIMGSIZE = 1024 * 1024 * 100;

		/// <summary>
		/// Age in days past which CheckLogFilesFolder deletes files, compared against each file's
		/// creation time.
		/// </summary>
		public const int MAX_LOG_FILES_OLD_DAYS = 2;

		/// <summary>
		/// Appended once per verbosity level above 1, so deeper levels appear more indented in the
		/// log.
		/// </summary>
		public const string LOGINDENT = "--";

		/// <summary>
		/// Init joins the special folder, PATHCUSTOM, PATHAPP and PATHLOG as given, adding no
		/// separator, so any separator must be part of these values.
		/// </summary>
		public static string PATHCUSTOM;
		public static string PATHAPP;
		public static string PATHLOG;
		public static string FILENAME;
		/// <summary>
		/// FILENAME is the live log inside the log folder; FILENAME_LOB is the suffix of a rotated
		/// log, after its 14-digit timestamp.
		/// </summary>
		public static string FILENAME_LOB;

		/// <summary>
		/// Period in ms of the writer loop, read once when the writer starts; Close waits at most
		/// three times this value.
		/// </summary>
		public static int TIMECHECKSCHEDULER = 500;

		//Log levels
		public static byte VERBOSITY_OFF = 0; //Logs Disabled.
		public static byte VERBOSITY_ERRORS = 1; //Log Error messages.
		public static byte VERBOSITY_INFO = 2; //Log error and Informational 
		public static byte VERBOSITY_VERBOSE = 2; //Log all functions.
		public static byte VERBOSITY_DATA = 4; //Log all functions and xml frames in Base64.
		public static byte VERBOSITY_FUNCTIONS = 3; //Log error, informational and verbose messages.
		public static byte VERBOSITY_IMAGES = 5; //Log high verbosity and recollect images to check on developer machine.
		public static byte VERBOSITY_IMAGES_DEV = 6; //Log maximum verbosity and recollect images to check on developer machine.
		public static byte VERBOSITY_DEFAULT = VERBOSITY_OFF;
		public static byte VERBOSITY_MAX = VERBOSITY_IMAGES_DEV;

		/// <summary>
		/// Queue shared by callers and the writer; it is null until the first Init and is replaced,
		/// not cleared, on every drain.
		/// </summary>
		static List<LogItem> LstLogObjectSchedule = null;
		
		/// <summary>
		/// Spin-lock word guarding LstLogObjectSchedule; every add and every swap of the list
		/// happens while it holds LOCK.
		/// </summary>
		static int usingResourceSchedule = 0;
		
		static System.Threading.Thread threadManageScheduler = null;
		
        /// <summary>
        /// Manual-reset events: Exit stays set once Close sets it, until Init resets both for a new
        /// writer.
        /// </summary>
        static EventWaitHandle waitHandleThreadManageSchedulerExit = new EventWaitHandle(false, EventResetMode.ManualReset);
		static EventWaitHandle waitHandleThreadManageSchedulerStopped = new EventWaitHandle(false, EventResetMode.ManualReset);

		const byte DBGLVL_OFF = 0x00;
		const byte DBGLVL_MINIMUM = 0x01;
		const byte DBGLVL_DEFAULT = 0x02;
		const byte DBGLVL_MEDIUM = 0x03;
		const byte DBGLVL_HIGH = 0x04;
		const byte DBGLVL_HIGH_IMG = 0x05;
		const byte DBGLVL_HIGH_IMG_DEV = 0x06;

		/// <summary>
		/// Starts at file output, while the verbosity starts at VERBOSITY_OFF, so only level-0
		/// messages are logged until BLogVerbosity is raised.
		/// </summary>
		static byte bLogDestination = LOG_TOFILE;
		static byte bLogVerbosity = VERBOSITY_DEFAULT;

		/// <summary>
		/// Serialises the folder creation in Init.
		/// </summary>
		static object thisLock = new object();
		
		const int LOCK = 1;
		const int UNLOCK = 0;

		static bool bLogInit = false;
		static Environment.SpecialFolder SpcFolder = Environment.SpecialFolder.Personal;

		static string strLogFolder;
		static string strLogFilePath;
		static string strLogImgPath;

		/// <summary>
		/// Win32 call that, with a null module handle, copies the path of the process executable
		/// into the buffer and returns 0 on failure.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		static extern uint GetModuleFileName(
			[In]IntPtr hModule,
			[Out]StringBuilder lpFilename,
			[In][MarshalAs(UnmanagedType.U4)] int nSize);

        public static string LogFolder
        {
            set {
                strLogFolder = value;
            }
            
            get {
                return strLogFolder;
            }
        }
		
		/// <summary>
		/// Init overwrites this and LogFolder on its first run after start or Close; LogImgPath is
		/// never set by Init.
		/// </summary>
		public static string LogFilePath
		{
			set {
				strLogFilePath = value;
			}
			
			get {
				return strLogFilePath;
			}
		}
		
		public static string LogImgPath
		{
			set {
				strLogImgPath = value;
			}
			
			get {
				return strLogImgPath;
			}
		}
		
		public static byte BLogDestination
		{
		    set {
				bLogDestination = value;
			}
			
			get {
				return bLogDestination;
			}
		}
		
		/// <summary>
		/// Messages whose level is greater than this value are discarded by Write and WriteBinary.
		/// </summary>
		public static byte BLogVerbosity
		{
            set {
                bLogVerbosity = value;
            }
            
            get {
                return bLogVerbosity;
            }
		}
		
		/// <summary>
		/// Runs its body only while bLogInit is false, so path settings changed later take effect
		/// only after Close.
		/// </summary>
		public static void  Init ()
		{
			
			if (bLogDestination == LOG_DISABLE) {
				return;
			}
			
			if ( !bLogInit ) {
				
				bool locked = false;
				try {
					Monitor.Enter(thisLock, ref locked);
					// Each level of the folder path is passed to CheckDir before the next part is
					// appended.
					strLogFolder = Environment.GetFolderPath(SpcFolder);
					strLogFolder += PATHCUSTOM;				 //Add dir name to the path
					CheckDir(strLogFolder);
					strLogFolder += PATHAPP;                 //Add dir name to the path
					CheckDir(strLogFolder);
					strLogFolder += PATHLOG;                 //Add dir name to the path
					CheckDir(strLogFolder);
				}
				finally {
					if (locked)
						Monitor.Exit(thisLock);
				}

				// The log file name is joined with a backslash, unlike the folder parts above.
				strLogFilePath = strLogFolder + "\\" + FILENAME; 		//get the full path for the log file
				// The queue and writer thread are created when no writer runs: on the first call
				// and after Close. The check is made under the lock, so two first callers start
				// one writer.
				// usingResourceSchedule is a spin lock: CompareExchange moves it from UNLOCK
				// (0) to LOCK (1), and every holder sets it back to 0.
				SpinWait.SpinUntil(()=>0 == Interlocked.CompareExchange(ref usingResourceSchedule,LOCK,UNLOCK));
				if (threadManageScheduler == null) {
                    LstLogObjectSchedule = new List<LogItem>();
				    waitHandleThreadManageSchedulerExit.Reset();
				    waitHandleThreadManageSchedulerStopped.Reset();
				    
				    threadManageScheduler = new Thread(new ThreadStart(ThreadManageScheduler));
                        
                    threadManageScheduler.IsBackground = true;
                    threadManageScheduler.Priority = ThreadPriority.Lowest;
					
					threadManageScheduler.Start();
				}
				Interlocked.Exchange(ref usingResourceSchedule,UNLOCK);

				bLogInit = true; //Setting bLogInit
			}
		}
		
		/// <summary>
		/// The wait is bounded, so Close returns even if the writer is still busy; the writer
		/// reference is dropped in either case.
		/// </summary>
		public static void Close()
		{
		    if ( threadManageScheduler != null  ) {
		    
                try {        
                    if(threadManageScheduler.IsAlive) {
                        waitHandleThreadManageSchedulerExit.Set();
                        waitHandleThreadManageSchedulerStopped.WaitOne(TIMECHECKSCHEDULER*3);
                    }
                }
                catch(Exception) {}
                
                try {
                    threadManageScheduler = null;    
                    // The next Write or Init starts a new writer.
                    bLogInit = false;
                }
                catch(Exception) {}
            }
            
		}
		
		/// <summary>
		/// Removes the folder named after the full type name of CmdConsole under PATHCUSTOM; any
		/// failure, including a missing folder, is ignored.
		/// </summary>
		public static void DeleteOldLogFolder ()
		{
			try
			{
				string bck = Environment.GetFolderPath(SpcFolder) + PATHCUSTOM+"/"+typeof(CmdConsole);
				if (Directory.Exists(bck)) {
					Directory.Delete(bck,true);
				}
			} 
			catch (Exception ){
			}
		}

		/// <summary>
		/// Writer thread body; it runs until the exit event is set and the queue is empty, then
		/// sets the stopped event that Close waits on.
		/// </summary>
		private static void ThreadManageScheduler () 
		{
			int oldChecTime;
			DateTime dt;
			List<LogItem> CurrentLstLogItem;
			
			List<LogItemText> lstLogItemText;
			List<LogItemBinary> lstLogItemBin;
			
			// The period is copied once, so a later change to TIMECHECKSCHEDULER does not alter
			// this thread's timing.
			oldChecTime = TIMECHECKSCHEDULER;
			
			CurrentLstLogItem = new List<LogItem>();
			lstLogItemText = new List<LogItemText>();
			lstLogItemBin = new List<LogItemBinary>();
			
			for ( ; ; ) {
                // On exit the items still queued are written first, so Close loses no line.
                if ( true == waitHandleThreadManageSchedulerExit.WaitOne(1) && LstLogObjectSchedule.Count == 0 ) {
                    break;
                }
               
                
                // The count is read without the lock; items added after the swap wait for the next
                // pass.
                if ( LstLogObjectSchedule.Count > 0 ) {
                    
                    SpinWait.SpinUntil(()=>0 == Interlocked.CompareExchange(ref usingResourceSchedule,LOCK,UNLOCK));
                    
                    // Copying the items and swapping in a new list keeps the lock short; the file
                    // writes below run without it, so callers are not blocked by disk I/O.
                    CurrentLstLogItem.AddRange(LstLogObjectSchedule.ToArray());
                    LstLogObjectSchedule = new List<LogItem>();
                    
                    //Release the resource
                    Thread.VolatileWrite(ref usingResourceSchedule,UNLOCK);
                    
                    foreach (LogItem Item in CurrentLstLogItem){
                        // Items are sorted by runtime type name; any other LogItem subtype matches
                        // no case and is dropped with the batch.
                        switch(Item.GetType().ToString()) {
                            case "BeltaVan.LogItemText":
                                lstLogItemText.Add((LogItemText)Item);
                                break;
                                
                            case "BeltaVan.LogItemBinary":
                                lstLogItemBin.Add((LogItemBinary)Item);
                                break;
                        }
                    }
                    
                    if ( lstLogItemText.Count > 0 ) {
                        WriteToLogText(lstLogItemText.ToArray());
                        lstLogItemText = new List<LogItemText>();
                    }
                    
                    if ( lstLogItemBin.Count > 0 ) {
                        WriteToLogBinary(lstLogItemBin.ToArray());
                        lstLogItemBin = new List<LogItemBinary>();
                    }
                    
                    CurrentLstLogItem = new List<LogItem>();
                }
                    
                // Sleeps in 25 ms steps up to the period, checking the exit event each step; once
                // exit is set this wait ends at once, so remaining batches are written back to
                // back.
                dt = DateTime.Now;
                do {
                    
                    if ( waitHandleThreadManageSchedulerExit.WaitOne(1) ) {
                        break;
                    }    
                    try {
                        Thread.Sleep(25);
                    } catch (Exception) {}
                    
                }while((DateTime.Now.Subtract(dt).TotalMilliseconds < oldChecTime));
                
            }
            waitHandleThreadManageSchedulerStopped.Set();

		}

		//Delete log files that are older than MAX_LOG_FILES_OLD_DAYS
		private static void CheckLogFilesFolder()
		{
			FileInfo[] FileList;
			int i;

			// Called only while the live log is being rotated, just before it is moved.
			DirectoryInfo d = new DirectoryInfo(strLogFolder);
			FileList = d.GetFiles("*");
			if (FileList != null) {
				for(i = 0; i < FileList.Length; i++) {
					FileInfo f = FileList[i];
					// Every file in the log folder whose creation time is more than 2 days old is
					// deleted, whatever its name, except the current log, which is renamed next.
					if (f.Name != FILENAME && f.CreationTime < (DateTime.Now - new TimeSpan(MAX_LOG_FILES_OLD_DAYS, 0, 0, 0))) {
						f.Delete();
					}
				}
			}
		}

		/// <summary>
		/// Builds a tag for the calling method: frame 1 is the caller, so thread 7 calling from
		/// class Foo, method Bar gives " 7 - Foo-&gt;Bar". Returns an empty string when logging is
		/// disabled.
		/// </summary>
		public static string MFNAMECLASS ()
		{
			string strLogText;
			StackTrace st;
		    string strMethodName;
		    
					if (bLogDestination == LOG_DISABLE) {
						return "";
					}
					strLogText = String.Format(" {0} - ", Thread.CurrentThread.ManagedThreadId.ToString());

					st  = new StackTrace();

					strMethodName = st.GetFrame(1).GetMethod().ReflectedType.Name;

					return (strLogText + strMethodName + "->" + st.GetFrame(1).GetMethod().Name);
		}
        
		public static void Write(string strMainClassName, byte bVerbosity, Exception exc)
		{
			// Levels up to VERBOSITY_ERRORS (1) get the stack trace and target site. Higher levels
			// get only the type and message.
			if (bVerbosity <= Log.VERBOSITY_ERRORS) {
				Write(strMainClassName, bVerbosity, String.Format("{0}: {1}\r\n{2}\r\n{3}", exc.GetType().FullName, exc.Message, exc.StackTrace, exc.TargetSite));
			} else {
				Write(strMainClassName, bVerbosity, String.Format("{0}: {1}", exc.GetType().FullName, exc.Message));
			}
		}
		
		/// <summary>
		/// Formats one line and queues it; the writer later prefixes the time, giving for example
		/// "12:05:09,0007Main {00:00:00,0000} - ----msg" for level 3.
		/// </summary>
		public static void Write(string strMainClassName, byte bVerbosity, string strLogTextMessage)
		{
			string dest;
			int cntra;
			string strLogText;
		    string strTemp;
		    
		    DateTime datetime;
		    
		    LogItemText logitem; 
		    
			if (bLogDestination == LOG_DISABLE) {
				return;
			}
			// Filtering happens before Init, so discarded messages never create folders or start
			// the writer.
			if (bVerbosity > bLogVerbosity) { return; }

			// Taken literally, not as a format string, so the braces appear in every line; the
			// real time is added by the writer from CurrentDateTime.
			dest = " {00:00:00,0000} - ";
			cntra = 0;

			Init();	//Init Logging

			// Adds bVerbosity - 1 indents: level 1 adds none, level 3 adds "----".
			if (bVerbosity != 0) { 
				while (cntra < (bVerbosity)-1)
				{
					dest += Log.LOGINDENT;
					cntra++;
				}
			}

			strLogText = strMainClassName + dest + strLogTextMessage;

			datetime = DateTime.Now;
			
			// Milliseconds are padded to four digits, so 7 ms becomes "0007".
			strTemp = datetime.Hour.ToString().PadLeft(2, '0') + ":" + 				//Hour
				datetime.Minute.ToString().PadLeft(2, '0') + ":" + 				//Minute
				datetime.Second.ToString().PadLeft(2, '0') + "," +					//Second
				datetime.Millisecond.ToString().PadLeft(4, '0');						//Millisecond
				
			// Only LOG_TOFILE queues an item; any other destination leaves the formatted line
			// unqueued.
			switch (bLogDestination)
			{	
				case LOG_DISABLE:
					break;
				case LOG_TOFILE:
					
				    logitem = new LogItemText();
				    logitem.Verbosity = bVerbosity;
				    logitem.CurrentDateTime =  strTemp;
				    logitem.LogMessage = strLogText;
				    
				    SpinWait.SpinUntil(()=>0 == Interlocked.CompareExchange(ref usingResourceSchedule,LOCK,UNLOCK));
					
				    LstLogObjectSchedule.Add(logitem);

				    Interlocked.Exchange(ref usingResourceSchedule,UNLOCK);
					break;
			}
		}
		
		/// <summary>
		/// Waits only when the level is at or above the configured one, polling every 25 ms until
		/// the queue is empty.
		/// </summary>
		public static void WriteFlush(string strMainClassName, byte bVerbosity, string strLogTextMessage)
        {
            Write(strMainClassName, bVerbosity, strLogTextMessage);
            if (bVerbosity >= bLogVerbosity) {
                // The writer empties the queue when it takes a batch, so this ends once the batch
                // is taken, which can be before it is on disk.
                while(LstLogObjectSchedule != null && LstLogObjectSchedule.Count > 0) {
                    Thread.Sleep(25);
                }
            }
        }

		//Writes Binary into file
		//Returns the full path to the file
		public static string WriteBinary(byte bVerbosity, byte[] bBufferFile, string strFilename)
		{
			// Queues a buffer to be written to its own file and returns that file's path at once,
			// before the writer has created it.
			string strCurrentDateTime;
			string strPathFile = "";
		    LogItemBinary logitem;
			string [] strPaths;

            DateTime datetime;
            
		    if (bLogDestination == LOG_DISABLE) {
				return "";
			}
			if (bVerbosity > bLogVerbosity) { return "";
			}

			Init();	//Init Logging


			// Built as hhmmss plus milliseconds padded to two digits, so 12:05:09.007 gives
			// "12050907" and 123 ms gives "120509123".
			datetime = DateTime.Now;
			strCurrentDateTime = datetime.Hour.ToString().PadLeft(2, '0') + 
				datetime.Minute.ToString().PadLeft(2, '0') + 
				datetime.Second.ToString().PadLeft(2, '0') +
				datetime.Millisecond.ToString().PadLeft(2, '0');
				// The directory comes from LogImgPath as set by the caller; the name is the
				// timestamp, a dash and strFilename.
				strPaths = new string[5]{strLogImgPath,"\\",strCurrentDateTime,"-",strFilename};
            strPathFile = string.Concat(strPaths);

			logitem = new LogItemBinary();
			logitem.Verbosity = bVerbosity;
			logitem.CurrentDateTime = strCurrentDateTime;
			logitem.Buffer = bBufferFile;
			logitem.FilePath = strPathFile;

		    SpinWait.SpinUntil(()=>0 == Interlocked.CompareExchange(ref usingResourceSchedule,LOCK,UNLOCK));

		    LstLogObjectSchedule.Add(logitem);

		    Interlocked.Exchange(ref usingResourceSchedule,UNLOCK);

			return strPathFile;
		}

		/// <summary>
		/// Writes each buffer to its path; exceptions are not caught here and reach the writer
		/// loop.
		/// </summary>
		private static void WriteToLogBinary(LogItemBinary [] logitems)
		{
			LogItemBinary logitem;

			LogItemBinary [] logItemBins = logitems;
			for(int index=0; index < logItemBins.Length; index++) {
				logitem = logItemBins[index];

				// A path that already exists is skipped, so the first file with a given timestamp
				// and name is kept.
				if (File.Exists(logitem.FilePath) == false) {
					File.WriteAllBytes(logitem.FilePath, logitem.Buffer);
				}
			}
		}

		/// <summary>
		/// Appends one batch to the live log, first rotating it when it has reached MAXLOGFILESIZE
		/// and writing a header when it does not exist.
		/// </summary>
		private static void WriteToLogText(LogItemText [] logitems)
		{
			StreamWriter file = null;
		    string newline;
		    LogItemText logitem; 
		    
		    DateTime date = DateTime.Now;
		    int i;
		    
		    StringBuilder sb;
		    
		    string strLogFileHeader;
		    string strLogFileOld;
		    
			const int MaxPathLength = 260;

			if (File.Exists(strLogFilePath) == true) {
				if (new FileInfo(strLogFilePath).Length >= MAXLOGFILESIZE) {
					// A file held open elsewhere stops only this rotation; the batch is still
					// appended and the next batch tries again.
					try {
						CheckLogFilesFolder();
						
						// The rotated name is the log folder, a backslash, the current time as 14
						// digits (year down to second) and FILENAME_LOB.
						strLogFileOld = String.Format("{0}\\{1:yyyyMMddHHmmss}{2}", strLogFolder, date, FILENAME_LOB);
						File.Move(strLogFilePath, strLogFileOld);
					} catch (Exception) {
					}
				}
			}

			// True both for the first write and right after a rotation, so every log file starts
			// with the header.
			if (File.Exists(strLogFilePath) == false) {
				file = File.CreateText(strLogFilePath);
				try {
					strLogFileHeader = String.Format("{0} - ", date);
					file.WriteLine(strLogFileHeader + "=========================================");
					file.WriteLine(strLogFileHeader + String.Format("Exe Location	: {0}", System.Reflection.Assembly.GetExecutingAssembly().Location));
					file.WriteLine(strLogFileHeader + String.Format("Exe Version	: {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));
					
					sb = new StringBuilder(MaxPathLength);
					// The executable path line is written only when the call succeeds; the buffer
					// holds at most 260 characters.
					if (0 !=  GetModuleFileName(IntPtr.Zero, sb, sb.Capacity)) {
				
						file.WriteLine(
							strLogFileHeader + String.Format("DLL File Path	: {0}", Path.GetFullPath(sb.ToString()))
							);
					}
				} finally {
					if (file != null)
						file.Dispose();
				}
			}

			try {
				
				// Any failure while opening or appending is swallowed, so that batch is lost and
				// the writer goes on with the next.
				file = File.AppendText(strLogFilePath);
				
				try {
				    for ( i=0; i < logitems.Length; i++) {
                        logitem = logitems[i];
					    newline = logitem.CurrentDateTime + logitem.LogMessage;
				        file.WriteLine(newline);
				    }

				} finally {
					if (file != null)
						file.Dispose();
				}

			} catch( Exception ) {
				
			}
			
		}

	}
}
