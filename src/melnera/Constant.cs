/*
 * Game-wide constant tables in nested static classes: asset load priorities, procedure data keys,
 * scene numbers and stored setting keys. Every member is const, so its value is copied into the
 * calling code at compile time; changing one means rebuilding everything that reads it. Keeping
 * keys and ids here gives every caller the same spelling and number.
 */
namespace melnera
{
    public static class Constant
    {
        //资源加载优先级
        public static class AssetPriority
        {
            /// <summary>
            /// Config, data table and dictionary assets share the top value of 100; scenes have the
            /// lowest value, 0.
            /// </summary>
            public const int ConfigAsset = 100;
            public const int DataTableAsset = 100;
            public const int DictionaryAsset = 100;
            /// <summary>
            /// Font and UI form assets share 50, while sound and UI sound share 30.
            /// </summary>
            public const int FontAsset = 50;
            public const int MusicAsset = 20;
            public const int SceneAsset = 0;
            public const int SoundAsset = 30;
            public const int UIFormAsset = 50;
            public const int UISoundAsset = 30;
        }

        //流程数据键
        public static class ProcedureData
        {
            /// <summary>
            /// Each key's string equals its member name.
            /// </summary>
            public const string TargetSceneId = "TargetSceneId";
            public const string PrevSceneId = "PrevSceneId";
            public const string UserData = "UserData";
            public const string GameMode = "GameMode";
        }

        //场景编号
        public static class Scene
        {
            /// <summary>
            /// Negative, which keeps it apart from every positive scene number.
            /// </summary>
            public const int Timeline = -1;
            public const int Login = 1;
            public const int CreateRole = 2;
            public const int Home = 3;
            public const int Hero = 4;
            public const int OutCity = 5;
            public const int DrawCard = 6;
            public const int Promote = 7;
            public const int HeroBiography = 8;
            public const int MainLinePlot = 9;
            public const int TravelMain = 10;
            public const int Recovery = 11;
            /// <summary>
            /// The two battlefield numbers, 60000000 and 60000001, lie far outside the small range
            /// of the rest.
            /// </summary>
            public const int Battlefield = 60000000;
            public const int Battlefield2 = 60000001;
            /// <summary>
            /// The small numbers skip 12, 17, 21, 37, 38 and 39, and 23 is listed before 22, so a
            /// new scene must be checked against the whole list for reuse.
            /// </summary>
            public const int OfficeRight = 13;
            public const int Faction = 14;
            public const int ClimbingTower = 15;
            public const int RobFlowersBG = 16;
            public const int Court = 18;
            public const int Office = 19;
            public const int Space = 20;
            public const int Knobble = 23;
            public const int Fashion = 22;
            public const int OnHook = 24;
            public const int Photo = 25;
            public const int Tipao = 26;
            public const int HallofFame = 27;
            public const int FactionOfficer = 28;
            public const int TeaHouse = 29;
            public const int Preface = 30;
            public const int OfficeRightRebuke = 31;
            public const int FactionTownhall = 32;
            public const int BeautyPageant = 33;
            public const int BeautyTheme = 34;
            public const int BeautyBooth = 35;
            public const int Beauty = 36;
            public const int TangUp = 40;
            public const int HeroShow = 41;
            public const int ActivityCloth = 42;
        }

        //本地设置键
        public static class Setting
        {
            /// <summary>
            /// Keys above MaxFps carry the Setting. prefix.
            /// </summary>
            public const string Language = "Setting.Language";
            public const string QualityLevel = "Setting.QualityLevel";
            /// <summary>
            /// SoundGroupMuted and SoundGroupVolume are format strings:
            /// string.Format(SoundGroupMuted, "Music") gives "Setting.MusicMuted", the same text as
            /// MusicMuted below, so both paths read one stored value.
            /// </summary>
            public const string SoundGroupMuted = "Setting.{0}Muted";
            public const string SoundGroupVolume = "Setting.{0}Volume";
            public const string MusicMuted = "Setting.MusicMuted";
            public const string MusicVolume = "Setting.MusicVolume";
            public const string SoundMuted = "Setting.SoundMuted";
            public const string SoundVolume = "Setting.SoundVolume";
            public const string UISoundMuted = "Setting.UISoundMuted";
            public const string UISoundVolume = "Setting.UISoundVolume";
            public const string MaxFps = "Setting.MaxFps";
            /// <summary>
            /// From here on keys have no Setting. prefix and equal their member names.
            /// </summary>
            public const string UserName = "UserName";
            public const string Password = "Password";
            public const string ServerId = "ServerId";
            public const string MainTaskOpen = "MainTaskOpen";
            public const string AutoTalking = "AutoTalking";
            public const string PrefaceStep = "PrefaceStep";
            public const string CG = "CG";
            public const string DeviceProSwitch = "DeviceProSwitch";
            public const string Token = "Token";
            public const string PhoneNumber = "PhoneNumber";
            public const string BeInClassGuide = "BeInClassGuide";
            /// <summary>
            /// Internal, unlike every other key, so only code in this assembly can use it.
            /// </summary>
            internal const string Agreement = "Agreement";
        }
    }
}
