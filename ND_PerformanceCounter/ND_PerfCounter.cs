/*
 * Provides a millisecond tick count built on the high-resolution performance counter, plus a check
 * for whether a given interval has passed since an earlier tick. The public class chooses one
 * implementation at construction: a Windows CE one calling CoreDll, or a desktop one calling
 * kernel32. It forwards every read to that implementation. Each implementation stores the counter
 * frequency in its constructor and converts raw counts to milliseconds by multiplying by 1000 and
 * dividing by that frequency, so ticks from one instance share the same scale.
 */
using System;
using System.Runtime.InteropServices;

namespace ND_PerformanceCounter
{
    //======================################################======================
    //======================|                CLASS         |======================
    //======================################################======================
    public class ND_PerfCounter
    {
        /// <summary>
        /// Set only in the constructor; every GetTimer and Timeout call reads through it, and
        /// Timeout also reads its stored frequency.
        /// </summary>
        private int_PerfCounter _PC;

        //======================################################======================
        //======================|         CONSTRUCTOR        |======================
        //======================################################======================
        public ND_PerfCounter()
        {
            // Only WinCE takes the CoreDll path; every other platform value gets the kernel32
            // implementation.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                _PC = new CePerfCounter();
            else
                _PC = new WinPerfCounter();
        }

        //========================================================================================
        // FUNCTION: GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer  ======
        //======================================================================================
        public long GetTimer()
        {
            return this._PC.GetTimer();
        }

        //======================================================================================
        // FUNCTION: Timeout Timeout Timeout Timeout Timeout Timeout Timeout Timeout Timeout  ======
        //======================================================================================
        public bool Timeout(long StartCounter, long msInterval)
        {
            // Both values are GetTimer milliseconds, so StartCounter should come from GetTimer on
            // the same instance; e.g. start 1000, current 1600, interval 500 gives 600 >= 500, so
            // true.
            long CurrentValue = GetTimer();
            // Incase the call is around the counter limit (ULONG)
            if ((CurrentValue - StartCounter) < -1)
            {
                // Reached when the current tick is more than one below the start. The constant
                // divided by the counter frequency is taken as the wrap point, and the time before
                // it plus the time since it is compared with the interval.
                if (((4294967295000 / _PC._PerformanceTimerFreq) - StartCounter) + CurrentValue >= msInterval)
                    return true;
                return false;
            }
            // Timeout is within the limit so can carry on
            else
            {
                // A difference of exactly -1 also lands here and returns false for any
                // non-negative interval.
                if ((CurrentValue - StartCounter) >= msInterval)
                    return true;
                return false;
            }
        }
    }
    //======================################################======================
    //======================|                CLASS         |======================
    //======================################################======================
    abstract class int_PerfCounter
    {
        /// <summary>
        /// Counts per second, filled by the subclass constructor; GetTimer divides by it, so a zero
        /// value makes the long division throw DivideByZeroException.
        /// </summary>
        internal long _PerformanceTimerFreq;
        internal abstract long GetTimer();
    }

    //======================################################======================
    //======================|                CLASS         |======================
    //======================################################======================
    class CePerfCounter : int_PerfCounter
    {

        /// <summary>
        /// The CoreDll imports return int, where nonzero means success, unlike the bool-returning
        /// kernel32 ones.
        /// </summary>
        [DllImport("CoreDll.dll")]
        private extern static int QueryPerformanceFrequency(out long lpFrequency);
        [DllImport("CoreDll.dll")] 
        private extern static int QueryPerformanceCounter(out long lpPerformanceCount);

        //======================================================================================
        // FUNCTION: CePerfCounter CePerfCounter CePerfCounter CePerfCounter CePerfCounter  ===
        //======================================================================================
        public CePerfCounter()
        {
            QueryPerformanceFrequency(out _PerformanceTimerFreq);
        }

        //======================================================================================
        // FUNCTION: GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer  ===
        //======================================================================================
        internal override long GetTimer()
        {
            long Counter = 0;
            long mSeconds = 0;
            while (true)
            {
                // A failed query is simply retried, so the loop exits only after a successful
                // read.
                if (QueryPerformanceCounter(out Counter) != 0)
                {
                    // E.g. Counter 7,159,090 at a frequency of 3,579,545 gives 7,159,090,000 /
                    // 3,579,545 = 2000 ms. Results under 1 are discarded and read again, so 0 is
                    // never returned.
                    mSeconds = (Counter * 1000) / _PerformanceTimerFreq;
                    // If the CPU overlaps every 49 Days of running, then drop so PPP timers don't locup
                    if (mSeconds < 1)
                        continue;
                    // On OS major version 5 or later any value of 1 or more is accepted; on older
                    // versions the loop keeps reading until the value is at most 1165084.
                    if ((Environment.OSVersion.Version.Major >= 5) || (mSeconds <= 1165084))
                        break;
                }
            }
            return mSeconds;
        }
    }

    //======================################################======================
    //======================|                CLASS         |======================
    //======================================================================
    class WinPerfCounter : int_PerfCounter
    {
        /// <summary>
        /// The kernel32 imports report success as bool and set the last Win32 error on failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool QueryPerformanceFrequency(out long lpFrequency);
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        //======================================================================================
        // FUNCTION: GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer GetTimer  ===
        //======================================================================================
        internal override long GetTimer()
        {
            long Counter = 0;
            long mSeconds = 0;
            while (true)
            {
                // Same retry rule as the CE version: failed queries and results below 1 ms are
                // read again, with no upper limit on the accepted value.
                if (QueryPerformanceCounter(out Counter))
                {
                    mSeconds = (Counter * 1000) / _PerformanceTimerFreq;
                    // If the CPU overlaps every 49 Days of running, then drop so PPP timers don't locup
                    if (mSeconds < 1)
                        continue;
                    else
                        break;
                }
            }
            return mSeconds;
        }

        //======================================================================================
        // FUNCTION: WinPerfCounter WinPerfCounter WinPerfCounter WinPerfCounter   ===
        //======================================================================================
        public WinPerfCounter()
        {
            // The returned success flag is not checked; the frequency is whatever the out
            // parameter receives.
            QueryPerformanceFrequency(out _PerformanceTimerFreq);
        }
    }
}
