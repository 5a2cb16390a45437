using System;

namespace StarForce
{
    /// <summary>
    /// Date pickers' values as Unix stamps in seconds; callers append "000" for milliseconds.
    /// </summary>
    public static class TimeUtility
    {
        public static long StampToUnix(DateTime dateTime)
        {
            return Convert.ToInt64(DateUtility.GetDateStamp(dateTime));
        }
    }
}
