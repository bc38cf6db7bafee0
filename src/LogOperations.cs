/*
 * Queues text log lines in memory and appends them in batches to a log file under the user's
 * Personal folder, using one low-priority background thread. Write builds a LogItemText and adds
 * it to a shared list guarded by a spin lock on usingResourceSchedule. The worker swaps that list
 * out about every TIMECHECKSCHEDULER milliseconds and writes the text items to the file. Init has
 * to run before anything is queued, and Write calls it when needed; Close signals the worker and
 * waits for it to stop. When the file reaches MAXLOGFILESIZE it is renamed with a timestamp, old
 * files in the folder are pruned, and a new file starts with a header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.ServiceProcess;
using System.Security;

namespace BeltaVan
{
    internal static class LogOperations
    {
        #region //log defines

        /// <summary>
        /// Values for bLogDestination. LOG_DISABLE makes Init and Write return at once, and only
        /// LOG_TOFILE puts items on the queue.
        /// </summary>
        public const byte LOG_DISABLE = 0;
        public const byte LOG_TOFILE = 1;
        public const byte LOG_TONET = 2;
        
        /// <summary>
        /// Debug levels ordered from 0 to 6; the static constructor maps the public VERBOSITY_*
        /// fields onto them.
        /// </summary>
        private const byte DBGLVL_OFF = 0;
        private const byte DBGLVL_MINIMUM = 1;
        private const byte DBGLVL_DEFAULT = 2;
        private const byte DBGLVL_MEDIUM = 3;
        private const byte DBGLVL_HIGH = 4;
        private const byte DBGLVL_HIGH_IMG = 5;
        private const byte DBGLVL_HIGH_IMG_DEV = 6;

        /// <summary>
        /// 20971520 bytes is 20 MiB; a log file at or above this size is moved aside by
        /// WriteToLogText before the next batch is appended.
        /// </summary>
        public const int MAXLOGFILESIZE = 20971520;
        public const int MAXLOGFOLDERIMGSIZE = 104857600;
        public const int MAX_LOG_FILES_OLD_DAYS = 20;
        /// <summary>
        /// The two states of the usingResourceSchedule spin lock.
        /// </summary>
        private const int LOCK = 1;
        private const int UNLOCK = 0;

        /// <summary>
        /// Path segments joined under the Personal folder in Init, giving
        /// Personal\DeepSeaAudio\SoundDeviceManager\Logs\log.log; FILENAME_LOB is the suffix of
        /// moved-aside files.
        /// </summary>
        public static string PATHCUSTOM;
        public static string PATHAPP;
        public static string PATHLOG;
        public static string FILENAME;
        public static string FILENAME_LOB;

        /// <summary>
        /// Milliseconds the worker waits between batches; Close waits three times this, 1500 ms,
        /// for the worker to stop.
        /// </summary>
        public static int TIMECHECKSCHEDULER;

        /// <summary>
        /// Set in the static constructor. VERBOSITY_DEFAULT is OFF (0), VERBOSITY_MAX is IMAGES_DEV
        /// (6), and Write stamps every item with VERBOSITY_DEFAULT.
        /// </summary>
        public static byte VERBOSITY_OFF;
        public static byte VERBOSITY_ERRORS;
        public static byte VERBOSITY_INFO;
        public static byte VERBOSITY_VERBOSE;
        public static byte VERBOSITY_DATA;
        public static byte VERBOSITY_FUNCTIONS;
        public static byte VERBOSITY_IMAGES;
        public static byte VERBOSITY_IMAGES_DEV;
        public static byte VERBOSITY_DEFAULT;
        public static byte VERBOSITY_MAX;



        #endregion

        #region //thread scheduler log var's

        /// <summary>
        /// Shared queue, null until the first Init creates it. Write adds to it, the worker
        /// replaces it with a new list, and both do so only while holding the spin lock; WriteFlush
        /// polls its Count.
        /// </summary>
        private static List<LogItem> LstLogObjectSchedule;
        private static int usingResourceSchedule;
        private static Thread threadManageScheduler;
        /// <summary>
        /// Both handles are manual-reset. Close sets Exit to ask the worker to finish, and the
        /// worker sets Stopped as its last step. Init resets both before starting a new worker.
        /// </summary>
        private static EventWaitHandle waitHandleThreadManageSchedulerExit;
        private static EventWaitHandle waitHandleThreadManageSchedulerStopped;
        #endregion
        #region //log properties

        /// <summary>
        /// Read on every Write and Init, so setting it to LOG_DISABLE stops new items from being
        /// queued; items already queued are still written.
        /// </summary>
        private static byte bLogDestination;
        private static byte bLogVerbosity;
        public static string LogFolder { get; set; }
        public static string LogFilePath { get; set; }
        public static string LogImgPath { get; set; }
        public static byte BLogDestination { get { return bLogDestination;}
                                             set { bLogDestination = value;}
                                           }
        public static byte BLogVerbosity { get { return bLogVerbosity; }
                                           set { bLogVerbosity = value; }
                                         }

        #endregion
      
        #region //private variables

        /// <summary>
        /// Guards only the directory creation in Init. bLogInit becomes true at the end of Init and
        /// false again in Close.
        /// </summary>
        private static Object thisLock;
        private static bool bLogInit;
        private static Environment.SpecialFolder SpcFolder;

        #endregion

        #region //imports

        /// <summary>
        /// With a null module handle, GetModuleFileName returns the path of the process executable;
        /// a return of 0 means it failed.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        static extern uint GetModuleFileName(
        [In]IntPtr hModule,
        [Out]StringBuilder lpFilename,
        [In][MarshalAs(UnmanagedType.U4)]int nSize);

        #endregion
       
        /// <summary>
        /// Destination starts as LOG_TOFILE, so the first Write sets up logging unless
        /// BLogDestination is changed before it.
        /// </summary>
        static LogOperations()
        {
            PATHCUSTOM = "DeepSeaAudio";
            PATHAPP = "SoundDeviceManager";
            PATHLOG = "Logs";
            FILENAME = "log.log";
            FILENAME_LOB = "log_lob.log";
            
            TIMECHECKSCHEDULER = 500;
            VERBOSITY_OFF = DBGLVL_OFF;
            VERBOSITY_ERRORS = DBGLVL_DEFAULT;
            VERBOSITY_INFO = DBGLVL_MINIMUM;
            VERBOSITY_VERBOSE = DBGLVL_DEFAULT;
            VERBOSITY_DATA = DBGLVL_HIGH;
            VERBOSITY_FUNCTIONS = DBGLVL_MEDIUM;
            VERBOSITY_IMAGES = DBGLVL_HIGH_IMG;
            VERBOSITY_IMAGES_DEV = DBGLVL_HIGH_IMG_DEV;
            VERBOSITY_DEFAULT = VERBOSITY_OFF;
            VERBOSITY_MAX = VERBOSITY_IMAGES_DEV;
            LstLogObjectSchedule = null;
            usingResourceSchedule = 0;
            threadManageScheduler = null;

            waitHandleThreadManageSchedulerExit = new EventWaitHandle(false, EventResetMode.ManualReset);
            waitHandleThreadManageSchedulerStopped = new EventWaitHandle(false, EventResetMode.ManualReset);

            bLogDestination = LOG_TOFILE;
            bLogVerbosity = VERBOSITY_DEFAULT;
            thisLock = new Object();
            bLogInit = false;
            SpcFolder = Environment.SpecialFolder.Personal;
        }
        
        #region //log init/close

     

        /// <summary>
        /// bLogInit is checked outside any lock, so concurrent first callers can both run the body.
        /// That is harmless here: directory creation is serialised by thisLock, and the worker
        /// check is made under the spin lock.
        /// </summary>
        public static void Init()
        {
            if (bLogDestination == LOG_DISABLE)
                return;

            if (bLogInit)
                return;

            bool bIsLock = false;
            try
            {
                // bIsLock becomes true only once the monitor is held, so finally releases it only
                // in that case.
                Monitor.Enter(thisLock, ref bIsLock);
                //check log folder
                //check pathcustom dir
                LogFolder = Path.Combine(Environment.GetFolderPath(SpcFolder), PATHCUSTOM);
                // Each level is created in turn, so a missing parent folder is built before its
                // child.
                if (!Directory.Exists(LogFolder))
                    Directory.CreateDirectory(LogFolder);
                //check pathapp dir
                LogFolder = Path.Combine(LogFolder, PATHAPP);
                if (!Directory.Exists(LogFolder))
                    Directory.CreateDirectory(LogFolder);

                //check log dir
                LogFolder = Path.Combine(LogFolder, PATHLOG);
                if (!Directory.Exists(LogFolder))
                    Directory.CreateDirectory(LogFolder);
            }
            finally
            {
                if (bIsLock)
                    Monitor.Exit(thisLock);
            }

            //create logfilepath                       
            LogFilePath = Path.Combine(LogFolder, FILENAME);
            //creating thread
            // The worker is created when none runs: on the first call and after Close. The check
            // is made under the lock, so two first callers start one worker.
            // Spin lock on usingResourceSchedule, where 1 means held and 0 means free. Every
            // holder must set it back to 0 with Interlocked.Exchange, or writers and the
            // worker spin forever.
            SpinWait.SpinUntil(() => { return Interlocked.CompareExchange(ref usingResourceSchedule, LOCK, UNLOCK) == UNLOCK; });
            if (threadManageScheduler == null)
            {
                // The queue is created before the thread starts, so the worker never reads a null
                // list.
                LstLogObjectSchedule = new List<LogItem>();

                // Without these resets, a worker started after Close would find Exit already set
                // and quit on its first pass.
                waitHandleThreadManageSchedulerExit.Reset();
                waitHandleThreadManageSchedulerStopped.Reset();
                threadManageScheduler = new Thread(new ThreadStart(ThreadManageScheduler));
                // A background thread does not keep the process alive, so items still queued at
                // process exit are lost unless Close or WriteFlush ran first.
                threadManageScheduler.IsBackground = true;
                threadManageScheduler.Priority = ThreadPriority.Lowest;
                threadManageScheduler.Start();
            }               
            Interlocked.Exchange(ref usingResourceSchedule, UNLOCK);

            bLogInit = true;
        }

        /// <summary>
        /// Asks the worker to drain and stop, waiting at most 1500 ms. The reference and bLogInit
        /// are cleared whether or not the wait finished in time.
        /// </summary>
        public static void Close()
        {
          
            if (threadManageScheduler != null)
            {
                try
                {
                    if (threadManageScheduler.IsAlive)
                    {
                        waitHandleThreadManageSchedulerExit.Set();
                        waitHandleThreadManageSchedulerStopped.WaitOne(TIMECHECKSCHEDULER * 3);
                    }       
                }
                catch (Exception)
                {
                    
                }

                try
                {
                    threadManageScheduler = null;
                    // The next Write or Init starts a new worker.
                    bLogInit = false;
                }
                catch (Exception)
                {
                    
                }
            }
              
        }

        #endregion

        #region //thread log

        /// <summary>
        /// Each pass checks for exit, takes the queue under the spin lock, writes the text items,
        /// then waits about timetowait ms in 25 ms sleeps. Only items whose exact runtime type is
        /// LogItemText are written, because GetType is compared rather than tested with is. Llstlog
        /// is replaced after every pass, so other item types are dropped.
        /// </summary>
        private static void ThreadManageScheduler()
        {
          
           
            int timetowait = TIMECHECKSCHEDULER;
            List<LogItem> Llstlog = new List<LogItem>();
            List<LogItemText> Llstlogtext = new List<LogItemText>();
            List<LogItemBinary> Llstlogbin = new List<LogItemBinary>();
            while (true)
            {

                // On exit the items still queued are written first, so Close loses no line.
                if (waitHandleThreadManageSchedulerExit.WaitOne(1) && LstLogObjectSchedule.Count == 0)
                    break;
  
                if (LstLogObjectSchedule.Count > 0)
                {
                    SpinWait.SpinUntil(() => { return Interlocked.CompareExchange(ref usingResourceSchedule, LOCK, UNLOCK) == UNLOCK; });
                    // The items are copied and a new list replaces the shared one, so file I/O
                    // happens outside the lock and Write is never blocked by disk writes.
                    Llstlog.AddRange(LstLogObjectSchedule.ToArray());
                    LstLogObjectSchedule = new List<LogItem>();
                    Interlocked.Exchange(ref usingResourceSchedule, UNLOCK);
                }
               
               foreach(LogItem lI in Llstlog)
               {
                   if (lI.GetType() == typeof(LogItemText))
                   {
                       Llstlogtext.Add((LogItemText)lI);
                   }
               }

               if (Llstlogtext.Count > 0)
               {
                    WriteToLogText(Llstlogtext.ToArray());
                    Llstlogtext = new List<LogItemText>();
               }

               Llstlog = new List<LogItem>();

               DateTime dtstart = DateTime.Now;
               DateTime dtcomp = dtstart;

                // With timetowait at 500, this makes about 20 rounds of a 1 ms exit check plus a
                // 25 ms sleep. Breaking on exit goes back to the top, where the remaining queue is
                // still drained.
                while (dtcomp.Subtract(dtstart).TotalMilliseconds < timetowait)
                {
                    if (waitHandleThreadManageSchedulerExit.WaitOne(1))
                        break;
                    try
                    {
                        Thread.Sleep(25);
                    }
                    catch (Exception)
                    {

                    }
                    dtcomp = DateTime.Now;
                }

            }

            // Lets Close return before its timeout.
            waitHandleThreadManageSchedulerStopped.Set();
        }

        /// <summary>
        /// Called only while the full log is being moved aside. Its age test uses DateTime.Now at
        /// the moment it runs.
        /// </summary>
        private static void CheckLogFilesFolder()
        {
            DirectoryInfo diLog = new DirectoryInfo(LogFolder);
            FileInfo[] farr = diLog.GetFiles("*.*");

            for (int i = 0; i < farr.Length; i++)
            {
                FileInfo fi =  farr[i];
                // With MAX_LOG_FILES_OLD_DAYS = 20, any file last written 20 or more days ago is
                // deleted. This matches every file in the folder, not only logs, except the
                // current log, which is moved aside next.
                if (fi.Name != FILENAME && fi.LastWriteTime <= DateTime.Now.AddDays(-1 * MAX_LOG_FILES_OLD_DAYS) )
                {
                    fi.Delete();
                }
            }

        }

        /// <summary>
        /// Writes a start banner and a blank entry, then the separator and obj's string form.
        /// WriteFlush blocks until the worker has taken all three items.
        /// </summary>
        public static void Start(object obj)
        {
            Write("-----------------------STARTING LOGGED DATA----------------------------");
            Write(String.Empty);

            // String concatenation turns a null obj into an empty string.
            WriteFlush("--------------------------------------------------------------------------\r\n" + obj);
        }

        /// <summary>
        /// The flushed empty entry makes End wait until the closing banner has been taken from the
        /// queue.
        /// </summary>
        public static void End()
        {
            Write("---------------------------ENDING LOGGED DATA--------------------------\r\n");
            WriteFlush(String.Empty);
        }

        #endregion

        #region //log write

        
        /// <summary>
        /// Write("x") queues LogMessage "BeltaVan\r\nx". The file line is the timestamp followed by
        /// that text, so each entry spans two lines. The timestamp is taken at queue time, not
        /// write time.
        /// </summary>
        public static void Write(string strOperationLogTextMessage)
        {
         
            if (bLogDestination == LOG_DISABLE)
                return;

            if (!bLogInit)
                Init();
            string strLogTextMessage = "BeltaVan" + "\r\n";

            string currDateTime;
            LogItemText lItemText;

            currDateTime = DateTime.Now.ToString();
            strLogTextMessage = strLogTextMessage + strOperationLogTextMessage;   
            
            if (bLogDestination == LOG_TOFILE)
            {
                
                lItemText = new LogItemText();
                lItemText.Verbosity = VERBOSITY_DEFAULT;
                lItemText.CurrentDateTime = currDateTime;
                lItemText.LogMessage = strLogTextMessage;
                
                SpinWait.SpinUntil(() => { return Interlocked.CompareExchange(ref usingResourceSchedule, LOCK, UNLOCK) == UNLOCK; });
                LstLogObjectSchedule.Add(lItemText);
                Interlocked.Exchange(ref usingResourceSchedule, UNLOCK);
            }           
         
        }

        /// <summary>
        /// Returns once the queue is empty or null. An empty queue means the worker has taken the
        /// items, not that they are already on disk, because the write happens after the swap.
        /// </summary>
        public static void WriteFlush(string strLogTextMessage)
        {
            Write(strLogTextMessage);
            while (true) {
                if (LstLogObjectSchedule == null || LstLogObjectSchedule.Count <= 0)
                {
                    break;
                }
                else
                    Thread.Sleep(25);
            }

           
        }

         #endregion

        #region //log write text

        /// <summary>
        /// Runs on the worker thread only. It moves a full log aside, starts a new file with a
        /// header when none exists, then appends the batch in order.
        /// </summary>
        private static void WriteToLogText(LogItemText[] logitems)
        {
            
            DateTime dtnow = DateTime.Now;

            string strLogFilePath = "";
            string strFileLog = "";

            if (File.Exists(LogFilePath))
            {
                FileInfo fi = new FileInfo(LogFilePath);
                if (fi.Length >= MAXLOGFILESIZE)
                {
                    // A file held open elsewhere stops only this move; the batch is still
                    // appended and the next batch tries again.
                    try
                    {
                        //move the full log file aside
                        CheckLogFilesFolder();
                        // The renamed file is named yyyyMMdd_HHmmss_log_lob.log from the batch
                        // time; if the move fails, the same log.log keeps growing.
                        strLogFilePath = Path.Combine(LogFolder, string.Concat(dtnow.ToString("yyyyMMdd_HHmmss"), "_", FILENAME_LOB));
                        File.Move(LogFilePath, strLogFilePath);
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            // The header goes through a separate writer that is disposed before the batch writer
            // opens the same file.
            if (!File.Exists(LogFilePath))
            {
                using (StreamWriter stwTmp = File.AppendText(LogFilePath))
                {
                    strFileLog = dtnow.ToString();
                    LogInit(stwTmp, strFileLog);
                }
            }

            try
            {
                using (StreamWriter sw = File.AppendText(LogFilePath))
                {
                    foreach (LogItemText li in logitems)
                    {
                        // Entries from Write always carry the "BeltaVan" prefix, so this branch is
                        // reached only by items queued some other way.
                        if (String.IsNullOrEmpty(li.LogMessage))
                        {
                            sw.WriteLine("");
                            continue;
                        }

                        sw.WriteLine(li.CurrentDateTime + li.LogMessage);

                    }
                }
            }
            catch (Exception)
            {

            }

          
        }


        /// <summary>
        /// Writes the header of a new log file: a timestamp line, the OS from
        /// OSManager.GetPlatform, the executing assembly's version and the executable path.
        /// </summary>
        private static void LogInit(StreamWriter sw, string strCurrentDateTime)
        {

           
            sw.WriteLine(strCurrentDateTime + "\r\n");
            sw.WriteLine(strCurrentDateTime + "OS --> " + OSManager.GetPlatform() + "\r\n");
            sw.WriteLine(strCurrentDateTime + String.Format("adoDriverManager Library ver --> {0}", Assembly.GetExecutingAssembly().GetName().Version) + "\r\n");
            // The buffer holds 260 characters; GetModuleFileName truncates longer paths, and a
            // return of 0 skips the process line.
            StringBuilder sb = new StringBuilder(260);
            if (GetModuleFileName(IntPtr.Zero, sb, sb.Capacity) != 0)
            {
                sw.WriteLine(strCurrentDateTime + String.Format("Process running ---> {0} ", Path.GetFullPath(sb.ToString())));
            }
            sw.WriteLine("--------------------------------------------------------------------------\r\n");
        }

        #endregion

    }
}
