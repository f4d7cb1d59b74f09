/*
 * Checks ND_PerfCounter against Thread.Sleep: GetTimer must count milliseconds, and Timeout must
 * turn true only after the interval, including when the start value is above the current reading.
 */
using System.Threading;
using ND_PerformanceCounter;
using Xunit;

namespace E_Mouse.Tests
{
    public class PerfCounterTests
    {
        [Fact]
        public void GetTimer_CountsMilliseconds()
        {
            ND_PerfCounter timer = new ND_PerfCounter();
            long t0 = timer.GetTimer();
            Thread.Sleep(300);
            long elapsed = timer.GetTimer() - t0;
            // The upper bound leaves room for sleep and scheduler delay; the lower one allows 10
            // ms of timer rounding.
            Assert.InRange(elapsed, 290, 1000);
        }

        [Fact]
        public void Timeout_TrueOnlyOnceTheIntervalHasPassed()
        {
            ND_PerfCounter timer = new ND_PerfCounter();
            long start = timer.GetTimer();
            // Right after start almost no time has passed, so 200 ms cannot yet be over.
            Assert.False(timer.Timeout(start, 200));
            Thread.Sleep(250);
            Assert.True(timer.Timeout(start, 200));
        }

        [Fact]
        public void Timeout_StartAboveTheTimerCountsAcrossTheWrap()
        {
            // The counter runs at 10,000,000 ticks per second here, so the wrap point is
            // 4294967295000 / 10000000 = 429496 ms: a start 1000 ms ahead has 428496 ms elapsed.
            ND_PerfCounter timer = new ND_PerfCounter();
            long start = timer.GetTimer() + 1000;
            Assert.True(timer.Timeout(start, 428000));
            Assert.False(timer.Timeout(start, 429000));
        }
    }
}
