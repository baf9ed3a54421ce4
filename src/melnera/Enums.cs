using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace melnera
{
    //列表状态
    public enum EListStatus
    {
        /// <summary>
        /// Hide is 0 and so the default value of the enum.
        /// </summary>
        Hide = 0,
        Loaded = 1,
        Loading = 2,
    }

    //画质等级
    public enum EQualityLevelType
    {
        /// <summary>
        /// Names follow Unity's default quality levels, 0 through 5.
        /// </summary>
        Fastest = 0,
        Fast = 1,
        Simple = 2,
        Good = 3,
        Beautiful = 4,
        Fantastic = 5,
    }

    //界面对齐方式
    public enum EViewAlignType
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddelLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }

    //界面动画类型
    public enum EViewAnimationType
    {
        None = 0,
        Default = 1,
        FadeIn = 2,
        FadeOut = 3,
        ScaleIn = 4,
        ScaleOut = 5,
        PushIn = 6,
        PushOut = 7,
    }

    //互动类型
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InterationEnum
    {
        /// <summary>
        /// StringEnumConverter writes these as names, e.g. "Question" rather than 1, so renaming a
        /// member changes the JSON.
        /// </summary>
        Speaking = 0,
        Question = 1,
        ExchangeWindow = 2,
        Ending = 3,
        Default = 4,
    }
}
