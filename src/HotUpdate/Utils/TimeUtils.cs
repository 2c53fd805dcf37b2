/*
 * Formats a count of seconds as minutes and seconds, and reads the current time as seconds since
 * the Unix epoch.
 */
using System;

namespace HotUpdate.Utils
{
    public class TimeUtils
    {
        /// <summary>
        /// 125 gives 02:05. Minutes are not capped at 59, so 6000 gives 100:00.
        /// </summary>
        public static string getMinuteSecond(int totalSeconds)
        {
            // 计算分钟和剩余的秒数
            int minutes = totalSeconds / 60;
            int seconds = totalSeconds % 60;

            // 格式化输出
            return $"{minutes:D2}:{seconds:D2}";
        }

        public static double getCurrentTime()
        {
            // Converting to UTC before subtracting the epoch makes the result independent of the
            // device time zone. The result keeps fractional seconds.
            DateTime now = DateTime.Now;

            // 定义 UTC 时间的基准点 (1970-01-01 00:00:00 UTC)
            DateTime utcBase = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // 计算本地时间与 UTC 时间的差值，并转换为秒
            double timeInSeconds = (now.ToUniversalTime() - utcBase).TotalSeconds;

            return timeInSeconds;
        }
    }
}
