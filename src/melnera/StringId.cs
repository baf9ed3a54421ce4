/*
 * Holds dictionary keys as constants whose values equal their names, e.g. StringId.NowSession is
 * "NowSession"; renaming a constant must keep its value matching the dictionary.
 */
namespace melnera
{
    //本地化字典键：值即字典里的 key
    public static class StringId
    {
        public const string RegisterSession = "RegisterSession";
        public const string RegisterSessionValue = "RegisterSessionValue";
        public const string NowSession = "NowSession";
        public const string NowSessionValue = "NowSessionValue";
        public const string DTodayCourse = "DTodayCourse";
        public const string DWeekCourse = "DWeekCourse";
        public const string MonthResourse = "MonthResourse";
    }
}
