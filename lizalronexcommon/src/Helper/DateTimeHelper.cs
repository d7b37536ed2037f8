namespace li.zalronex.common.Helper;

public static class DateTimeHelper
{
    /// <summary>
    /// UTC time of a Unix timestamp given in seconds.
    /// </summary>
    public static DateTime UnixTimeStampToDateTime(long unixTimeStamp) =>
        DateTimeOffset.FromUnixTimeSeconds(unixTimeStamp).UtcDateTime;
}
