using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.PerformanceLogging
{
    /// <summary>
    /// Helper class to log CPU-, GID- and USER-Objects resource leaks
    /// </summary>
    public static class CpuAndMemLogger
    {
        #region CPU load monitoring (WMI performance counters)

        /// <summary>
        /// Logger names decide which log4net configuration sections control each kind of resource
        /// output.
        /// </summary>
        private static readonly ILog CpuLog    = LogManager.GetLogger("LogCPU");
        private static readonly ILog MemLog    = LogManager.GetLogger("LogMEM");
        private static readonly ILog GdiLog    = LogManager.GetLogger("LogGDI");
        private static readonly ILog UserLog   = LogManager.GetLogger("LogUSR");

        /// performance counter for total CPU load
        private static PerformanceCounter processorTime;
        /// performance counter for process CPU load
        private static PerformanceCounter processTime;

        // members to log memory statistics
        private static object elapsedLock = new object();
        private static long lastLoggedCpuTicks = 0;
        private static long lastLoggedMemoryTicks = 0;
        private static long lastProcessMem = 0;
        private static long lastProcessVm = 0;

        /// <summary>
        /// In milliseconds; used both as the timer period and as the minimum gap between two CPU or
        /// memory log entries.
        /// </summary>
        const double CheckInterval = 5000;
        const float CpuThreshold = 80.0F;

        private static Timer cpuAndMemoryCheckTimer;

        /// <summary>
        /// Indicates whether or not GDI (Graphical Device Interface) objects are marked to be logged with control logger
        /// </summary>
        public static bool LogGDIObjects { get; set; }

        /// <summary>
        /// Indicates whether or not USER objects are marked to be logged with control logger
        /// </summary>
        public static bool LogUserObjects { get; set; }

        /// <summary>
        /// Starts CPU and memory statistics if CpuLog is active
        /// </summary>
        public static void Start()
        {
            // Counters are rebuilt on each Start; earlier counters are replaced without being
            // disposed here.
            InitCPULog();

            // close existing timer
            if (cpuAndMemoryCheckTimer != null)
            {
                cpuAndMemoryCheckTimer.Dispose();
            }

            // create timer
            cpuAndMemoryCheckTimer = new Timer(CheckInterval);
            cpuAndMemoryCheckTimer.Interval = CheckInterval;
            cpuAndMemoryCheckTimer.Elapsed += CpuAndMemoryCheckTimer_Elapsed;

            // start timer
            cpuAndMemoryCheckTimer.Start();
        }

        /// <summary>
        /// Stops CPU logging by freeing all resources
        /// </summary>
        public static void Stop()
        {
            if (cpuAndMemoryCheckTimer != null)
            {
                // The handler is removed before disposing, so a later Start does not attach it
                // twice.
                cpuAndMemoryCheckTimer.Elapsed -= CpuAndMemoryCheckTimer_Elapsed;
                cpuAndMemoryCheckTimer.Stop();
                cpuAndMemoryCheckTimer.Dispose();
            }

            cpuAndMemoryCheckTimer = null;
            if (processorTime != null)
            {
                processorTime.Dispose();
            }
            processorTime = null;

            if (processTime != null)
            {
                processTime.Dispose();
            }
            processTime = null;
        }

        #endregion

        private static void CpuAndMemoryCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Timer events run on pool threads and can overlap when a check takes longer than the
            // interval; the lock serialises them.
            lock (elapsedLock)
            {
                CheckCpuAndMem();
            }
        }

        private static void CheckCPU(float cpuThreshold)
        {
            // The first NextValue call on a rate counter returns 0, so the first tick after Start
            // never logs CPU.
            if (CPULogEnabled)
            {
                // Sum up all processors' percentage of CPU time
                float procTimeValue = processTime != null ? processTime.NextValue() : 0.0F;
                float cpuTimeValue = processorTime != null ? processorTime.NextValue() : 0.0F;
                
                // calculate elapsed time
                if (Math.Max(procTimeValue, cpuTimeValue) > 50.0F
                  && (DateTime.Now.Ticks - lastLoggedCpuTicks) / TimeSpan.TicksPerMillisecond > CheckInterval)
                {
                    if (procTimeValue > cpuThreshold || cpuTimeValue > cpuThreshold)
                    {
                        CpuLog.WarnFormatExt("Resource:CPU load above threshold: CPU={0:0}%, Process={1:0}%", cpuTimeValue, procTimeValue);
                    }
                    else
                    {
                        CpuLog.InfoFormatExt("Resource:CPU load under threshold: CPU={0:0}%, Process={1:0}%", cpuTimeValue, procTimeValue);
                    }
                    // Starts a background thread that samples for 1500 ms and logs the 7 busiest
                    // processes, so the list arrives after this entry.
                    ProcessMonitoring.LogProcessListByCpu(CpuLog, 7, 1500);
                    // Taken after the list thread is started, so the next CPU entry is at least
                    // 5000 ms after this call.
                    lastLoggedCpuTicks = DateTime.Now.Ticks;
                }
            }
        }

        /// <summary>
        /// Method to determine whether or not CPU logging is enabled.
        /// </summary>
        static private bool CPULogEnabled 
        {   get 
            {   
                // Needs warn level enabled and at least one counter, because the above-threshold
                // entry is written as a warning.
                return CpuLog.IsWarnEnabled && 
                       ((processTime != null) || (processorTime != null));
            }
        }

        /// <summary>
        /// Method to determine whether or not memory logging is enabled.
        /// </summary>
        static private bool MemoryLogEnabled
        {
            get { return MemLog.IsWarnEnabled; }
        }

        static private void CheckCpuAndMem()
        {
            CheckCpuAndMem(CpuThreshold);
        }

        // Checks current CPU and memory load and logs it to control log
        static private void CheckCpuAndMem(float cpuThreshold)
        {
            CheckCPU(cpuThreshold);
            CheckMemory();
            CheckGDIObjects();
            CheckUserObjects();
        }

        /// <summary>
        /// Checks and logs current GDI objects
        /// </summary>
        static private void CheckGDIObjects()
        {
            if (LogGDIObjects && GdiLog.IsWarnEnabled)
            {
                using (var curProcess = Process.GetCurrentProcess())
                {
                     if (GdiLog.IsWarnEnabled)
                       {
                        GdiLog.WarnFormat("Resource:GDIObjects (GDI/GDIPeak): {0}/{1}",
                                  GetGDIObjectCount(curProcess.Handle),
                                  GetPeakGDIObjectCount(curProcess.Handle));
                     }
                }
            }
        }

        /// <summary>
        /// Checks and logs current physical and virtual memory usage
        /// </summary>
        private static void CheckMemory()
        {
            if (MemoryLogEnabled)
            {
                using (var curProcess = Process.GetCurrentProcess())
                {
                    long workingSet = curProcess.WorkingSet64;
                    long pagedMemory = curProcess.PagedMemorySize64;
                    long privateBytes = curProcess.PrivateMemorySize64;

                    // Logs only if working set or paged memory moved by more than 100 KB since the
                    // last logged values, and then at most once per 5000 ms.
                    if (Math.Abs(lastProcessMem - workingSet) > 100 * 1024
                      || Math.Abs(lastProcessVm - pagedMemory) > 100 * 1024)
                    {
                        if ((DateTime.Now.Ticks - lastLoggedMemoryTicks) / TimeSpan.TicksPerMillisecond > CheckInterval)
                        {
                            if (MemLog.IsWarnEnabled)
                            {
                                // All sizes are shown in KB, padded to 10 characters so columns
                                // line up; for example 52428800 bytes is shown as "51200K".
                                MemLog.Warn(new StringBuilder("Resource:Memory (Mem/MemPeak - PrivBytes - PageFile/PageFilePeak): ")
                                    .Append((workingSet / 1024 + "K").PadLeft(10))
                                    .Append("/")
                                    .Append((curProcess.PeakWorkingSet64 / 1024 + "K").PadLeft(10))
                                    .Append(" - ")
                                    .Append((privateBytes / 1024 + "K").PadLeft(10))
                                    .Append(" - ")
                                    .Append((pagedMemory / 1024 + "K").PadLeft(10))
                                    .Append("/")
                                    .Append((curProcess.PeakPagedMemorySize64 / 1024 + "K").PadLeft(10))
                                    .Append("(Threads=").Append(curProcess.Threads.Count).Append("/Handles=").Append(curProcess.HandleCount).Append(")")
                                    .ToString());
                            }
                            // Baselines are updated only when an entry is written, so slow drift
                            // adds up until it passes 100 KB.
                            lastProcessMem = workingSet;
                            lastProcessVm = pagedMemory;
                            lastLoggedMemoryTicks = DateTime.Now.Ticks;
                        }
                    }
                } // of using()
            }
        }

        /// <summary>
        /// Checks and logs current USER objects
        /// </summary>
        static private void CheckUserObjects()
        {
            if (LogUserObjects && UserLog.IsWarnEnabled)
            {
                using (var curProcess = Process.GetCurrentProcess())
                {
                     if (UserLog.IsWarnEnabled)
                       {
                        UserLog.WarnFormat("Resource:USRObjects (USR/USRPeak): {0}/{1}",
                                  GetUserObjectCount(curProcess.Handle),
                                  GetPeakUserObjectCount(curProcess.Handle));
                     }
                }
            }
        }

        // private class to access win32 user functions
        class NativeMethods
        {
            /// <summary>
            /// GetGuiResources returns the count of GDI or USER handles for the process; the flag
            /// picks the kind and current or peak.
            /// </summary>
            [DllImport("User32")]
            internal static extern int GetGuiResources(IntPtr handle, int uiFlags);
        }
        
        // function access for native mehtod GetGuiResources: Number of (GDI-)Objects in use
        static private int GetGDIObjectCount(IntPtr handle)
        {
            const int GR_GDIOBJECTS = 0;
            return NativeMethods.GetGuiResources(handle, GR_GDIOBJECTS);
        }
        
        // function access for native mehtod GetGuiResources: Peak Number of (GDI-)Objects in use
        static private int GetPeakGDIObjectCount(IntPtr handle)
        {
            const int GR_GDIOBJECTS_PEAK = 0x0002;
            return NativeMethods.GetGuiResources(handle, GR_GDIOBJECTS_PEAK);
        }  

        // function access for native mehtod GetGuiResources: Peak Number of (USER-)Objects in use
        static private int GetPeakUserObjectCount(IntPtr handle)
        {
            const int GR_USEROBJECTS_PEAK = 0x0004;
            return NativeMethods.GetGuiResources(handle, GR_USEROBJECTS_PEAK);
        }

        // function access for native mehtod GetGuiResources: Number of (USER-)Objects in use
        static private int GetUserObjectCount(IntPtr handle)
        {
            const int GR_USEROBJECTS = 1;
            return NativeMethods.GetGuiResources(handle, GR_USEROBJECTS);
        }

        #region CPU monitoring methods

        // Returns all performance instance names of the 'Process' category (empty on error)
        static private string[] GetPerformanceInstanceNames()
        {
            try
            {
                PerformanceCounterCategory perfCounters = new PerformanceCounterCategory("Process");
                return perfCounters.GetInstanceNames();
            }
            catch (Exception)
            { }
            // Returns an empty array on failure, so the lookup that follows simply finds no
            // instance.
            return new string[] { };
        }
        
        // Returns performance instance name of this instance's process (might return null)
        static private string GetProcessInstanceName(int pid)
        {
            PerformanceCounterCategory perfCounters = new PerformanceCounterCategory("Process");
            foreach (string instance in GetPerformanceInstanceNames())
            {
                using (PerformanceCounter theCounter = new PerformanceCounter("Process", "ID Process", instance, true))
                {
                    int thisProccess;
                    if (TryGetRawValue(theCounter, out thisProccess))
                    {
                        if (thisProccess == pid)
                        {
                            return instance;
                        }
                    }
                }
            }
            return null;
        }
    
        // private method to initialise CPU logging
        private static void InitCPULog()
        {
            // try to create process counter
            string instanceName;
            if (TryGetCurrentProcessInstanceName(out instanceName))
            {
                //https://stackoverflow.com/questions/278239/how-do-i-get-the-cpu-usage-of-a-process/278370#278370
                processTime = new PerformanceCounter("Process", "% Processor Time", instanceName);
            }
            else
            {
                CpuLog.Warn("Could not create 'Process' performance counter. Unable to find performance counter \n" +
                            "instance name for current process. This is truly strange ...");
                processTime = null;
            }

            // try to create cpu counter
            try
            {
                // "_Total" sums all processors into one percentage from 0 to 100.
                processorTime = new PerformanceCounter("Processor", "% Processor Time", "_Total");

            }
            catch (Exception theException)
            {
                CpuLog.WarnExt("Could not create 'Processor' performance counter", theException);
                processorTime = null;
            }

            if (CpuLog.IsWarnEnabled)
            {
                if (processTime == null && processorTime == null)
                {
                    CpuLog.Error("Performance counter for process and processor time could not be created. CPU logging is disabled!");
                }
            }
        }

        private static bool TryGetCurrentProcessInstanceName(out string name)
        {
            using (var curProcess = Process.GetCurrentProcess())
            {
                name = GetProcessInstanceName(curProcess.Id);
                return name != null;
            }
        }

        // http://msdn.microsoft.com/en-us/library/system.diagnostics.performancecounter.rawvaluedocumented(v=vs.90).aspx
        [DebuggerStepThrough]
        private static bool TryGetRawValue(PerformanceCounter counter, out int rawValue)
        {
            rawValue = 0;
            try
            {
                rawValue = (int)counter.RawValue;
            }
            catch
            {
            }
            // A value of 0 counts as failure, so an instance whose ID reads 0 (the Idle process)
            // is never matched.
            return rawValue > 0;
        }
        #endregion
    }
}
