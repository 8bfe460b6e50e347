/*
 * Logs the processes using the most CPU, measured over a short interval. LogProcessListByCpu
 * starts a background thread so the caller is not blocked while it waits between samples. The
 * thread reads raw WMI process counters twice, periode milliseconds apart, and turns the change in
 * each process's processor time into a percentage. It then sorts the processes by that value,
 * skips the one named "Idle", and writes the first topCount names to the given logger as a single
 * info line. CpuAndMemLogger calls it with seven processes and 1500 ms.
 */
using System;
using System.Collections;
using System.Management;
using System.Text;
using System.Threading;
using log4net;

namespace Lanbevel.Utils.PerformanceLogging
{
    /// <summary>
    /// Provides methods for logging processes
    /// </summary>
    public class ProcessMonitoring
    {
        #region private members

        /// <summary>
        /// Holds only the thread started by the most recent call; each call replaces it.
        /// </summary>
        private static Thread threadLogProc;

        #endregion

        #region public methods

        /// <summary>
        /// Logs a list with top-CPU-consuming processes into the provided log4net logger
        /// </summary>
        /// <param name="log4NetLogger">log4net log where should be appended</param>
        /// <param name="topCount">number of topcpu processes which should be logged</param>
        /// <param name="periode">time in ms between two CPU comparisions</param>
        public static void LogProcessListByCpu(ILog log4NetLogger, int topCount, int periode)
        {
            // A background thread does not keep the process alive, so a sample still waiting when
            // the application exits is dropped.
            threadLogProc = new Thread(LogProcessListByCpuThread);
            threadLogProc.Name = "threadLogProc";
            threadLogProc.IsBackground = true;
            if (!threadLogProc.IsAlive)
                threadLogProc.Start(new object[] { log4NetLogger, topCount, periode });
        }


        #endregion

        #region Thread 

        private static void LogProcessListByCpuThread(object param)
        {
            ILog log4NetLogger = null; 
            try
            {
                // Arguments arrive as an object array in the order logger, count, period, matching
                // the array built in LogProcessListByCpu.
                log4NetLogger = ((object[])param)[0] as ILog;
                int topCount = (int)((object[])param)[1];
                int periode = (int)((object[])param)[2];

                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("Top " + topCount + " Processes: ");

                try
                {
                    // First snapshot: raw processor time and the matching system timestamp for
                    // each process, keyed by process id.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT IDProcess,Name,PercentProcessorTime,Timestamp_Sys100NS FROM Win32_PerfRawData_PerfProc_Process");
                    Hashtable processList = new Hashtable();
                    foreach (ManagementObject process in searcher.Get())
                    {
                        try
                        {
                            UInt32 IDProcess = (UInt32)process["IDProcess"];
                            ProcessEntry procEntry = new ProcessEntry();
                            procEntry.Name = (String)process["Name"];
                            procEntry.PercentProcessorTime = (UInt64)process["PercentProcessorTime"];
                            procEntry.TimestampSys100Ns = (UInt64)process["Timestamp_Sys100NS"];
                            // A repeated id keeps its first entry, and an entry whose fields
                            // cannot be read is skipped by the empty catch.
                            if (!processList.ContainsKey(IDProcess))
                            {
                                processList.Add(IDProcess, procEntry);
                            }
                        }
                        catch
                        {
                        }
                    }
                    // This delay is the measurement window; a longer period smooths short spikes.
                    Thread.Sleep(periode);
                    ManagementObjectSearcher searcher2 = new ManagementObjectSearcher("root\\CIMV2", "SELECT IDProcess,Name,PercentProcessorTime,Timestamp_Sys100NS FROM Win32_PerfRawData_PerfProc_Process");
                    foreach (ManagementObject process in searcher2.Get())
                    {
                        try
                        {
                            UInt32 IDProcess = (UInt32)process["IDProcess"];
                            // Processes that appear only in the second snapshot are ignored, and
                            // those that ended keep a CpuUsage of 0.
                            if (processList.ContainsKey(IDProcess))
                            {
                                // The share of the window spent on CPU: processor time up by
                                // 2,000,000 while the timestamp rises by 10,000,000 gives 100 ×
                                // 2,000,000 / 10,000,000 = 20.0.
                                UInt64 diffCPU = (UInt64)process["PercentProcessorTime"] - ((ProcessEntry)processList[IDProcess]).PercentProcessorTime;
                                UInt64 diffZeit = (UInt64)process["Timestamp_Sys100NS"] - ((ProcessEntry)processList[IDProcess]).TimestampSys100Ns;
                                ((ProcessEntry)processList[IDProcess]).CpuUsage = 100.0 * diffCPU / diffZeit;
                            }
                        }
                        catch
                        {
                        }
                    }

                    ProcessEntry[] processArray = new ProcessEntry[processList.Count];
                    processList.Values.CopyTo(processArray, 0);
                    // The comparer orders processes by highest CpuUsage first, so the loop below
                    // reads the top entries from the start of the array.
                    Array.Sort(processArray, new SortProcessesByCpu());
                    // werte alle Prozesse aus
                    for (int i = 0, a = 0; a < topCount && i < processArray.Length; i++)
                    {
                        // "Idle" is skipped without counting towards topCount, so topCount real
                        // processes are still listed when enough exist.
                        if (processArray[i].Name != "Idle")
                        {
                            stringBuilder.Append(string.Format("{0:##0.0}: {1}", processArray[i].CpuUsage, processArray[i].Name) + " | ");
                            a++;
                        }
                    }

                }
                catch (ManagementException ex)
                {
                    // A WMI query failure is appended to the same line, so the line is still
                    // logged, carrying the error text.
                    stringBuilder.Append("#EX# An error occurred while querying for WMI data: " + ex.Message);
                }

                // and now log the stuff ...
                if(log4NetLogger.IsInfoEnabled)
                    log4NetLogger.Info(stringBuilder.ToString());
            }
            catch (Exception ex)
            {
                // The logger may still be null if reading the arguments failed, so it is checked
                // before the error is logged.
                if(log4NetLogger != null)
                    log4NetLogger.Error("Exception logging Top-CPU-processes: " + ex.Message);
            }
        }

        #endregion

        #region private Classes

        /// <summary>
        /// Returns -1 when x has more CPU, to sort in descending order; a null on either side
        /// counts as equal.
        /// </summary>
        private class SortProcessesByCpu : IComparer
        {
            // Sorts processes descending by CPU usage.
            int IComparer.Compare(Object x, Object y)
            {
                if (x == null || y == null) return 0;
                if (((ProcessEntry)x).CpuUsage > ((ProcessEntry)y).CpuUsage)
                    return -1;
                if (((ProcessEntry)x).CpuUsage < ((ProcessEntry)y).CpuUsage)
                    return 1;
                return 0;
            }
        }

        /// <summary>
        /// One process's raw values from the first snapshot, plus the CpuUsage computed after the
        /// second.
        /// </summary>
        private class ProcessEntry
        {
            public string Name { get; set; }
            public UInt64 PercentProcessorTime { get; set; }
            public UInt64 TimestampSys100Ns { get; set; }
            public double CpuUsage { get; set; }
        }


        #endregion

    }
}
