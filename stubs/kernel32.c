/*
 * Stand-in for kernel32.dll's performance counter, for ND_PerfCounter under Mono on Linux.
 * Only the two functions that WinPerfCounter calls: 10,000,000 ticks per second, counted from
 * CLOCK_MONOTONIC. Built as a shared library and loaded with LD_PRELOAD (see the README).
 */
#include <time.h>

#define TICKS_PER_SECOND 10000000LL

int QueryPerformanceFrequency(long long *lpFrequency)
{
    *lpFrequency = TICKS_PER_SECOND;
    return 1;
}

int QueryPerformanceCounter(long long *lpPerformanceCount)
{
    struct timespec ts;
    if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
        return 0;
    *lpPerformanceCount = ts.tv_sec * TICKS_PER_SECOND + ts.tv_nsec / 100;
    return 1;
}
