/*
 * Converts between DateTime values and Unix-epoch stamps in seconds, held as strings or longs.
 * Stamps are always parsed by StampToDateTime or StampToLocalDateTime, which read only the first
 * ten characters, and DiffTime and GetNowDate route through that parser.
 */
using System;

namespace StarForce
{
    /// <summary>
    /// 时间戳(s)
    /// </summary>
    public static class DateUtility
    {
        /// <summary>
        /// 计算时间差
        /// </summary>
        /// <param name="nowTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static TimeSpan DiffTime(long nowTime, long endTime)
        {
            // Each long is parsed as text, so only its first ten digits count: a millisecond stamp
            // such as 1700000000123 is read as 1700000000 seconds.
            DateTime startDateTime = StampToDateTime(nowTime.ToString());
            DateTime endDateTime = StampToDateTime(endTime.ToString());
            return endDateTime.Subtract(startDateTime);
        }
        public static DateTime StampToDateTime(string time)
        {
            // Takes the leading ten digits as whole seconds; an input shorter than ten characters
            // makes Substring throw.
            time = time.Substring(0, 10);
            double timeStamp = Convert.ToInt64(time);
            System.DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            dateTimeStart = dateTimeStart.AddSeconds(timeStamp);
            return dateTimeStart;
        }
        public static DateTime StampToLocalDateTime(string time)
        {
            time = time.Substring(0, 10);
            double timeStamp = Convert.ToInt64(time);
            System.DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The epoch value has unspecified Kind, which ToLocalTime treats as UTC before
            // shifting to the machine's time zone.
            dateTimeStart = dateTimeStart.AddSeconds(timeStamp).ToLocalTime();
            return dateTimeStart;
        }
        /// <summary>
        /// 获取现在的时间戳(s)
        /// </summary>
        /// <returns></returns>
        public static string GetNowDateStamp()
        {
            return GetDateStamp(DateTime.UtcNow);
        }
        /// <summary>
        /// 获取时间的时间戳(s)
        /// </summary>
        /// <returns></returns>
        public static string GetDateStamp(DateTime dateTime)
        {
            // The subtraction ignores Kind, so only a UTC input yields a true Unix stamp;
            // Convert.ToInt64 rounds fractional seconds to the nearest whole second.
            return Convert.ToInt64((dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        public static DateTime GetNowDate()
        {
            return StampToDateTime(GetNowDateStamp());
        }

    }
}
