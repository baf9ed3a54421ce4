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

    //场景编号（Scene 数据表的 Id）
    public enum SceneEnum
    {
        /// <summary>
        /// The launcher/logo scene is the first row of the Scene table. Not 0, which is
        /// SceneComponent.CurrentSceneId before any scene is set.
        /// </summary>
        LogoScene = 1,
    }

    //场景加载界面类型（SceneLoading 界面的 userData）
    public enum LoadingType
    {
        phoneLogin = 0,
        usetTypeChoose = 1,
        goOutStore = 2,
        unity = 3,
        secondChoose = 4,
        gotoBuild = 5,
        turnFirst = 6,
    }

    //协议文档类型：HorizontalAgree 界面 contentCtr 的页
    public enum DocumentType
    {
        /// <summary>
        /// Page 0 is the user agreement and page 1 the privacy policy, as Login passes "4,0" and "4,1".
        /// </summary>
        Agreement = 0,
        Privacy = 1,
    }

    //关于我们里的协议类型：HorizontalAgree 界面 contentCtr 的页
    public enum AboutUsType
    {
        UserAgreement = 0,
        PrivacyProtocol = 1,
    }

    //登录身份（接口字段 identitier）
    public enum CSIdentifier
    {
        IdentifierStudent = 1,
    }

    //界面分组名称：GRoot 下同名的分组组件
    public enum EGroupName
    {
        Window,
        System,
    }

    //声音优先级：数值越大越优先
    public enum ESoundPriority
    {
        Last = 0,
        High = 100,
    }
}
