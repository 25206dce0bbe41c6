// Stand-in for the "Unbiased Time" asset (global UnbiasedTime): a clock the player can't cheat by changing the
// device time. The asset reads the device's monotonic boot clock; here the local time is taken once, when the
// clock is first used, and advanced by a monotonic stopwatch, so changes of the system clock after that do not
// move it.
using System;
using System.Diagnostics;

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();

    private readonly DateTime anchor;
    private readonly Stopwatch elapsed;

    private UnbiasedTime()
    {
        anchor = DateTime.Now;
        elapsed = Stopwatch.StartNew();
    }

    /// <summary>The current local time, measured from the start on the monotonic clock.</summary>
    public DateTime Now()
    {
        return anchor + elapsed.Elapsed;
    }

    /// <summary>How far the system clock has drifted or been moved from the unbiased time, in seconds.</summary>
    public long TimeOffset()
    {
        return (long)(DateTime.Now - Now()).TotalSeconds;
    }

    /// <summary>True when the unbiased time comes from the system clock only (it doesn't: the stopwatch keeps it).</summary>
    public bool IsUsingSystemTime()
    {
        return false;
    }
}
