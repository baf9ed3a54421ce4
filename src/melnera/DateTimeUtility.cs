/*
 * Converts between DateTime values, epoch millisecond timestamps and display strings, and also
 * works out ages and class period times. The timestamp methods all use one scheme. The Unix epoch
 * is shifted into the machine's local time zone, and milliseconds become ticks by appending four
 * zeros to the number's text, so results are local clock times. ConvertToTimeStr builds its text
 * through CommonUtility.StringBuilder, and CommonUtility.setTimeFormat relies on
 * MillisecondsToDateTime.
 */
using System;
using System.Text;

namespace melnera
{
    public class DateTimeUtility
    {
        /// <summary>
        /// 将DateTime 转换为 2010-08-15这样的格式
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ConvertToTimeStr(DateTime dateTime)
        {
            // Day and month are zero-padded to two digits while the year is left as is, so month 8
            // and day 5 give "YYYY-08-05".
            string d = dateTime.Day.ToString();
            if (dateTime.Day < 10)
            {
                d = CommonUtility.StringBuilder("0", d);
            }
            string m = dateTime.Month.ToString();
            if (dateTime.Month < 10)
            {
                m = CommonUtility.StringBuilder("0", m);
            }
            return CommonUtility.StringBuilder(dateTime.Year.ToString(), "-", m, "-", d);
        }

        /// <summary>
        /// 将DateTime转换为毫秒数
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long ConvertDateTimeToMilliseconds(DateTime dateTime)
        {
            DateTime dt = new DateTime(1970, 1, 1);
            // Subtracts the epoch taken as local time, so a local DateTime yields standard Unix
            // milliseconds. The double result is rounded to the nearest long.
            return Convert.ToInt64((dateTime - TimeZone.CurrentTimeZone.ToLocalTime(dt)).TotalMilliseconds);
        }

        /// <summary>
        /// 将字符串的毫秒数转为DateTime时间格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static DateTime ConvertMillisecondsToDateTime(long time)
        {
            DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Appending "0000" to the decimal text multiplies by 10,000, turning milliseconds into
            // 100-nanosecond ticks: 1500 ms becomes 15,000,000 ticks, which is 1.5 s. Values above
            // about long.MaxValue / 10,000 make the conversion throw OverflowException.
            long lTime = Convert.ToInt64(time + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dt.Add(toNow);
        }

        /// <summary>
        /// 计算DateTime
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string CalcDateTimeSpan(DateTime source, DateTime target)
        {
            // Counts whole days between the two. A target at least 24 hours after source shows
            // source's date, while anything shorter or earlier shows source's HH:mm. Example:
            // 09:00 one day and 08:00 the next are 23 h apart, so the result is "09:00".
            return source.ToString((target - source).Days > 0 ? "yyyy/MM/dd" : "HH:mm");
        }
        /// <summary>
        /// 获取年龄
        /// </summary>
        /// <param name="birthDate"></param>
        /// <returns></returns>
        public static int GetAgeByBirthDate(string birthDate)
        {
            //如果字符串为null，去反射的值的时间为null
            if (string.IsNullOrEmpty(birthDate))
            {
                return 0;
            }

            //将xx年xx月xx日转换成datatime类型
            DateTime time = Convert.ToDateTime(birthDate);
            // birthDate was parsed with the current culture just above, which throws
            // FormatException on text it cannot read. The age is measured against the local clock.
            DateTime endTime = DateTime.Now;

            //计算出相差多少年
            int age = endTime.Year - time.Year;

            //如果 结束时间的年月共计的值 小于 开始时间的年月共计的值 age 自减 一年
            if (endTime.Month < time.Month || (endTime.Month == time.Month && endTime.Day < time.Day))
            {
                // The birthday has not yet come this year, so one year is taken off: born on 15
                // June and checked on 14 June 24 years later gives 23.
                age--;
            }
            // A birth date in the future gives a negative difference, which is clamped to 0.
            return age < 0 ? 0 : age;
        }

        /// <summary>
        /// 毫秒转日期字符串
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static string MillisecondsToDateTimeStr(long d)
        {
            //毫秒转换为DateTime
            TimeZone localZone = TimeZone.CurrentTimeZone;
            DateTime dtStart = localZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Uses the same ticks-by-appended-zeros conversion as ConvertMillisecondsToDateTime,
            // then formats the result as full local date and time.
            long lTime = long.Parse(d + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            DateTime dt = dtStart.Add(toNow);
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 毫秒转日期
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DateTime MillisecondsToDateTime(long d)
        {
            //毫秒转换为DateTime
            var localZone = TimeZone.CurrentTimeZone;
            var dtStart = localZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // CommonUtility.setTimeFormat uses this method. Its conversion matches
            // ConvertMillisecondsToDateTime, but it parses with long.Parse.
            var lTime = long.Parse(d + "0000");
            var toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        /// <summary>
        /// 获取开课时间
        /// </summary>
        /// <param name="lessonDate"></param>
        /// <param name="arrDate"></param>
        /// <returns></returns>
        public static DateTime GetStartTime(DateTime lessonDate, int[] arrDate)
        {
            // Needs at least two entries, read as hours and then minutes; null or shorter input
            // returns the date unchanged. Example: {8, 30} adds 8 h 30 min.
            if (arrDate != null && arrDate.Length > 1)
            {
                TimeSpan timespan = new TimeSpan(arrDate[0], arrDate[1], 0);
                lessonDate = lessonDate.AddSeconds(timespan.TotalSeconds);
            }
            return lessonDate;
        }

        /// <summary>
        /// 获取上课时间点
        /// </summary>
        /// <param name="lessonDate"></param>
        /// <param name="classTime"></param>
        /// <param name="index">0:上课时间点  1：下课时间点</param>
        /// <returns></returns>
        public static DateTime GetStartTime(DateTime lessonDate, string classTime, int index)
        {
            // classTime is read as "HH:mm-HH:mm", where index 0 takes the part before the dash and
            // 1 the part after. Example: "08:30-09:15" with index 1 adds 9 h 15 min. A bad index
            // or a non-numeric part throws.
            int[] arr = Array.ConvertAll(classTime.Split('-')[index].Split(':'), str => int.Parse(str));
            TimeSpan timespan = new TimeSpan(arr[0], arr[1], 0);
            return lessonDate.Add(timespan);
        }

        #region 转换时间
        public static string ConvertToHourMinuteSecond(int seconds)
        {
            int minutes = 0;
            int second = 0;
            if (seconds < 60)
                return string.Format("{0:00}:{1:00}:{2:00}", 0, 0, seconds);
            else if (seconds >= 60)
            {
                minutes = seconds / 60;
                second = seconds % 60;
            }

            if (minutes < 60)
            {
                return string.Format("{0:00}:{1:00}:{2:00}", 0, minutes, second);
            }
            else
            {
                // Example: 3725 s is first split into 62 min 5 s, then into 1 h 2 min, giving
                // "01:02:05".
                int h = minutes / 60;
                minutes = minutes % 60;
                return string.Format("{0:00}:{1:00}:{2:00}", h, minutes, second);
            }
        }

        public static string ConvertToMinuteSecond(int seconds)
        {
            int minutes = 0;
            int second = 0;
            if (seconds < 60)
                return string.Format("{0:00}:{1:00}", 0, seconds);
            // Minutes are not folded into hours, so 3725 s gives "62:05".
            minutes = seconds / 60;
            second = seconds % 60;
            return string.Format("{0:00}:{1:00}", minutes, second);
        }
        /// <summary>
        /// 毫秒数转换 天:时:分
        /// </summary>
        /// <returns></returns>
        public static string ConvertToDayHourMin(long milliseconds)
        {
            // Splits the milliseconds into whole days, remaining hours and remaining minutes,
            // dropping the seconds. Example: 90,061,000 ms is 1 day 1 h 1 min 1 s and gives
            // "01:01:01".
            long day = milliseconds / 1000 / 3600 / 24;
            long msInDay = milliseconds % (1000 * 3600 * 24);
            long hour = msInDay / 1000 / 3600;
            long msInHour = milliseconds % (1000 * 3600 * 24) % (1000 * 3600);
            long min = msInHour / 1000 / 60;
            return string.Format("{0:00}:{1:00}:{2:00}", day, hour, min);
        }
        /// <summary>
        /// 时间戳转换时分秒
        /// </summary>
        /// <param name="milliseconds"></param>
        /// <returns></returns>
        public static string ConvertToHourMinSecond(long milliseconds)
        {
            //毫秒转换为DateTime
            var localZone = TimeZone.CurrentTimeZone;
            var dtStart = localZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Treats the value as a timestamp, not a duration. The result is the local clock time
            // of that moment, so 0 shows the epoch in local time rather than "00:00:00".
            var lTime = long.Parse(milliseconds + "0000");
            var toNow = new TimeSpan(lTime);
            DateTime dateTime = dtStart.Add(toNow);
            return dateTime.ToString("HH:mm:ss");
        }
        #endregion

    }
}
