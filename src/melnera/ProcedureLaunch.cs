/*
 * The first procedure. On entry it starts GameEntry and reads build info. It then applies
 * language, resource variant, quality, sound, frame rate and web URL from saved settings, loads
 * the default builtin dictionary, switches orientation and sets the FairyGUI default font. On its
 * first update it moves to ProcedureSplash. The order matters: the variant is chosen from the
 * language set just before it, and the web URL comes from the build info read first.
 */
namespace melnera
{
    public class ProcedureLaunch : ProcedureBase
    {
        protected override void OnEnter(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner)
        {
            // This runs before base.OnEnter and before every other GameEntry call in this method.
            GameEntry.Start();

            base.OnEnter(procedureOwner);
            // 获取游戏信息
            GameEntry.BuiltinData.InitBuildInfo();
            InitLanguageSettings();
            InitCurrentVariant();
            InitQualitySettings();
            InitSoundSettings();
            InitMaxFpsSettings();
            InitWebUrl();
            // 初始化数据
            GameEntry.BuiltinData.InitDefaultDictionary();
            // 横屏旋转
            GameEntry.orientation.SwitchOrientation(true);
            // 设置默认字体
            FairyGUI.UIConfig.defaultFont = "Yuanti SC";
        }

        protected override void OnUpdate(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);
            // The change happens on the first update, so this procedure lasts one frame after
            // entry.
            ChangeState<ProcedureSplash>(procedureOwner);
        }

        private void InitLanguageSettings()
        {
            // In editor resource mode with an editor language chosen, saved settings are ignored
            // and Localization keeps its current language.
            if (GameEntry.Base.EditorResourceMode && GameEntry.Base.EditorLanguage != GameFramework.Localization.Language.Unspecified)
            {
                return;
            }

            // Starts from the current language. A saved Setting.Language string overrides it only
            // if Enum.Parse accepts it; a bad string throws, the empty catch swallows it, and the
            // current language stays.
            GameFramework.Localization.Language language = GameEntry.Localization.Language;
            string languageString = GameEntry.Setting.GetString("Setting.Language");
            if (!string.IsNullOrEmpty(languageString))
            {
                try
                {
                    language = (GameFramework.Localization.Language)System.Enum.Parse(typeof(GameFramework.Localization.Language), languageString);
                }
                catch
                {
                }
            }

            // Only four languages are kept. Any other, such as one parsed from settings, becomes
            // English, and English is saved back so the next launch reads it directly.
            if (language != GameFramework.Localization.Language.English && language != GameFramework.Localization.Language.ChineseSimplified && language != GameFramework.Localization.Language.ChineseTraditional && language != GameFramework.Localization.Language.Korean)
            {
                language = GameFramework.Localization.Language.English;
                GameEntry.Setting.SetString("Setting.Language", language.ToString());
                GameEntry.Setting.Save();
            }
            GameEntry.Localization.Language = language;
        }

        private void InitCurrentVariant()
        {
            // Editor resource mode sets no variant.
            if (GameEntry.Base.EditorResourceMode)
            {
                return;
            }
            string currentVariant = null;
            // Language maps to a resource variant name; for example, ChineseTraditional gives
            // "zh-tw". Any language not listed falls back to "zh-cn".
            switch (GameEntry.Localization.Language)
            {
                case GameFramework.Localization.Language.English:
                    currentVariant = "en-us";
                    break;

                case GameFramework.Localization.Language.ChineseSimplified:
                    currentVariant = "zh-cn";
                    break;

                case GameFramework.Localization.Language.ChineseTraditional:
                    currentVariant = "zh-tw";
                    break;

                case GameFramework.Localization.Language.Korean:
                    currentVariant = "ko-kr";
                    break;

                default:
                    currentVariant = "zh-cn";
                    break;
            }
            GameEntry.Resource.SetCurrentVariant(currentVariant);
        }

        private void InitQualitySettings()
        {
            // 高频
            float processorFrequency = UnityEngine.SystemInfo.processorFrequency;
            // 核心数（）
            int processorCount = UnityEngine.SystemInfo.processorCount;
            // 物理内存大小
            float systemMemorySize = UnityEngine.SystemInfo.systemMemorySize / 1000f;
            // 显存大小
            float graphicsMemorySize = UnityEngine.SystemInfo.graphicsMemorySize / 1000f;
            // 设置质量等级
            EQualityLevelType eQualityLevelType = GameEntry.BuiltinData.DeviceModelConfig.GetDefaultQualityLevel();   // 获取机型对应的画质
            // A saved Setting.QualityLevel wins. Otherwise the device model's default level, cast
            // to int, is used as the Unity quality level index.
            UnityEngine.QualitySettings.SetQualityLevel(GameEntry.Setting.GetInt("Setting.QualityLevel", (int)eQualityLevelType));
            // 设置运动效
            bool proSwitch = GameEntry.Setting.GetBool("DeviceProSwitch", true);// 游戏运动效果
            // Writing the value back, true on first run, makes sure the DeviceProSwitch key exists
            // in settings from then on.
            GameEntry.Setting.SetBool("DeviceProSwitch", proSwitch);
            GameEntry.Setting.Save();
        }

        private void InitSoundSettings()
        {
            // Mute and SetVolume are the SoundExtension methods, which also write each value back
            // to settings and save. Defaults are music 0.5, sound and UI 0.7.
            GameEntry.Sound.Mute("Music", GameEntry.Setting.GetBool("Setting.MusicMuted", false));
            GameEntry.Sound.SetVolume("Music", GameEntry.Setting.GetFloat("Setting.MusicVolume", 0.5f));
            GameEntry.Sound.Mute("Sound", GameEntry.Setting.GetBool("Setting.SoundMuted", false));
            GameEntry.Sound.Mute("UISound", GameEntry.Setting.GetBool("Setting.UISoundMuted", false));
            GameEntry.Sound.SetVolume("UISound", GameEntry.Setting.GetFloat("Setting.UISoundVolume", 0.7f));

            GameEntry.Sound.SetVolume("Sound", GameEntry.Setting.GetFloat("Setting.SoundVolume", 0.7f));
        }

        private void InitMaxFpsSettings()
        {
            // The frame rate cap defaults to 30 when nothing is saved.
            UnityEngine.Application.targetFrameRate = GameEntry.Setting.GetInt("Setting.MaxFps", 30);
        }

        private void InitWebUrl()
        {
            // Uses the build info loaded at the start of OnEnter.
            GameEntry.webUrl.SetWebUrl(GameEntry.BuiltinData.BuildInfo.WebRequestUrl);
        }
    }
}
