/*
 * Sets the local system clock from a tick source, such as an ITimeServer, and returns how far the
 * clock moved. The server reading is advanced by half the time its call took, so it approximates
 * the midpoint of the round trip. When requested, every DemoTimer is paused before the change and
 * resumed afterward with the measured offset, so the jump counts neither for nor against demo
 * time.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Lanbevel.Utils.Licensing;

namespace Lanbevel.Utils.TimeSync {
    public static class TimeSync {
        private class TimeFunctionsWrapper {
            public TimeInfo GetRemoteTime(string serverName) {
                IntPtr timePtr = IntPtr.Zero;
                // On success, NetRemoteTOD points timePtr at a buffer that the network API
                // allocates. The buffer is copied into a TimeInfo and freed with NetApiBufferFree
                // before returning.
                int errCode = NativeMethods.NetRemoteTOD(serverName, ref timePtr);
                if (errCode > 0) {
                    throw new Win32Exception(errCode);
                }

                TimeInfo info = (TimeInfo)Marshal.PtrToStructure(timePtr, typeof(TimeInfo));
                NativeMethods.NetApiBufferFree(timePtr);
                return info;
            }

            public void SetTime(SystemTime newTime) {
                // The result of SetLocalTime is not checked.
                NativeMethods.SetLocalTime(ref newTime);
            }

            #region nested types

            private class NativeMethods {
                [DllImport("Kernel32.dll", EntryPoint = "SetLocalTime")]
                internal static extern int SetLocalTime(ref SystemTime time);

                [DllImport("netapi32.dll", EntryPoint = "NetApiBufferFree")]
                internal static extern int NetApiBufferFree(IntPtr bufptr);

                [DllImport(
                    "netapi32.dll",
                    CharSet = CharSet.Unicode,
                    SetLastError = true,
                    CallingConvention = CallingConvention.StdCall,
                    ExactSpelling = true)]
                internal static extern int NetRemoteTOD(
                    string UncServerName,
                    ref IntPtr BufferPtr);
            }

            #endregion
        }

        #region Nested type: SystemTime

        // ReSharper disable InconsistentNaming

        private struct SystemTime {
            public ushort Day { get; set; }
            public ushort DayOfWeek { get; set; }
            public ushort Hour { get; set; }
            public ushort Minute { get; set; }
            public ushort Month { get; set; }
            public ushort Msecs { get; set; }
            public ushort Second { get; set; }
            public ushort Year { get; set; }
        }

        // ReSharper restore InconsistentNaming

        #endregion

        #region Nested type: TimeInfo

        private struct TimeInfo {
            public int Elapsedt { get; set; }
            public int Msecs { get; set; }
            public int Hours { get; set; }
            public int Mins { get; set; }
            public int Secs { get; set; }
            public int Hunds { get; set; }
            public int Timezone { get; set; }
            public int Tinterval { get; set; }
            public int Day { get; set; }
            public int Month { get; set; }
            public int Year { get; set; }
            public int DayOfWeek { get; set; }
        }

        #endregion

        public static TimeSpan SetLocalTime(ITimeServer timeServer, bool syncDemoTimer) { 
            // GetServerTicks is called inside SetServerTime, after the client time is sampled, so
            // its latency enters the correction.
            return SetLocalTime(() => timeServer.GetServerTicks(), syncDemoTimer); 
        }

        public static TimeSpan SetLocalTime(Func<long> timeFunction, bool syncDemoTimer) {
            TimeSpan diff = TimeSpan.Zero;
            try {
                if (syncDemoTimer) { 
                    DemoTimer.PauseAll(); 
                }

                diff = SetServerTime(timeFunction);
            } finally {
                if (syncDemoTimer) { 
                    DemoTimer.ResumeAll(diff); 
                }
            }

            return diff;
        }

        private static TimeSpan SetServerTime(Func<long> timeFunction)
        {
            TimeFunctionsWrapper timeFunctionsWrapper = new TimeFunctionsWrapper();
            SystemTime newSystemTime = new SystemTime();

            DateTime clientTimeBefore = DateTime.Now;
            // The operands are evaluated left to right, so DateTime.Now.Ticks is read after
            // timeFunction returns. Worked example: the server answers 12:00:00.000 and the call
            // takes 200 ms, so serverTime is 12:00:00.100.
            DateTime serverTime = new DateTime(timeFunction() + ((DateTime.Now.Ticks - clientTimeBefore.Ticks) / 2));

            newSystemTime.Year = (ushort)serverTime.Year;
            newSystemTime.Month = (ushort)serverTime.Month;
            newSystemTime.Day = (ushort)serverTime.Day;
            newSystemTime.Hour = (ushort)serverTime.Hour;
            newSystemTime.Minute = (ushort)serverTime.Minute;
            newSystemTime.Second = (ushort)serverTime.Second;
            // DayOfWeek is left at 0.
            newSystemTime.Msecs = (ushort)serverTime.Millisecond;

            timeFunctionsWrapper.SetTime(newSystemTime);

            // Worked example: a client time of 11:59:50.000 against a serverTime of 12:00:00.100
            // gives +10.1 s. ResumeAll moves each timer's start by that amount, so the elapsed
            // demo time stays unchanged.
            return serverTime.Subtract(clientTimeBefore);
        }
    }
}
