using System;

/// <summary>
/// Time stamps of the wall clock and the time formats.
/// </summary>
public static class HEUtils
{
    /// <summary>
    /// The Unix epoch in UTC: a time stamp added to it and turned local gives the local date and time.
    /// </summary>
    public static DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Milliseconds since the Unix epoch, or seconds when inSeconds is true.
    /// </summary>
    public static long GetTimeStamp(bool inSeconds = false)
    {
        return inSeconds ? (long)CommonFunc.GetSystemTimeSec() : (long)CommonFunc.GetSystemTime();
    }

    /// <summary>
    /// Seconds since the Unix epoch as a local DateTime.
    /// </summary>
    public static DateTime ConvertIntDateTime(long time)
    {
        return dtStart.AddSeconds(time).ToLocalTime();
    }

    /// <summary>
    /// Milliseconds as hh:mm:ss, whole seconds, e.g. 3725000 gives 01:02:05.
    /// </summary>
    public static string GetSecondFormatString(long milliseconds)
    {
        return CommonFunc.TransSecondToString(Math.Max(milliseconds, 0) / 1000);
    }

    /// <summary>
    /// Milliseconds in short form, whole seconds rounded up: 45s, 1m30s, 2h05m.
    /// </summary>
    public static string GetShortTimeString(long milliseconds)
    {
        long seconds = (Math.Max(milliseconds, 0) + 999) / 1000;
        long hours = seconds / 3600;
        long minutes = seconds % 3600 / 60;
        if (hours > 0)
        {
            return string.Format("{0}h{1:D2}m", hours, minutes);
        }
        if (minutes > 0)
        {
            return string.Format("{0}m{1:D2}s", minutes, seconds % 60);
        }
        return seconds + "s";
    }
}
