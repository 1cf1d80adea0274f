using System;

public class TimeManager
{
    /// <summary>
    /// Today as a yyyyMMdd number, e.g. 20261213.
    /// </summary>
    public static int GetDateToday()
    {
        return int.Parse(DateTime.Now.ToString("yyyyMMdd"));
    }

    /// <summary>
    /// Whether the unix time in seconds falls on today, in local time.
    /// </summary>
    public static bool IsSameDay(int unix_time)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unix_time).ToLocalTime().Date == DateTime.Today;
    }
}
