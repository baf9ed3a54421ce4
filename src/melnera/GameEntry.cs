/*
 * Gives the project one static place to reach its parts. Start fills every property: the first
 * group by looking up the framework's registered components, the second by reading the utility
 * modules from UtilityManager. All properties read null until Start has run, so any code that uses
 * GameEntry must run after it. The utility properties are typed as the public interfaces, so the
 * setup calls of the internal ones are not reached through here; code that needs them, such as
 * WebRequestHelper, goes through UtilityManager instead.
 */
using UnityGameFramework.Runtime;
using UtilityModule;

namespace melnera
{
    /// <summary>
    /// 游戏入口：框架组件、项目组件和工具模块的静态访问点。
    /// </summary>
    public static class GameEntry
    {
        /// <summary>
        /// The setters are private, so only Start assigns these.
        /// </summary>
        public static BaseComponent Base { get; private set; }
        public static ConfigComponent Config { get; private set; }
        public static DataTableComponent DataTable { get; private set; }
        public static EntityComponent Entity { get; private set; }
        public static EventComponent Event { get; private set; }
        public static FairyGUIComponent FairyGUI { get; private set; }
        public static LocalizationComponent Localization { get; private set; }
        public static ProcedureComponent Procedure { get; private set; }
        public static ResourceComponent Resource { get; private set; }
        public static SceneComponent Scene { get; private set; }
        public static SettingComponent Setting { get; private set; }
        public static SoundComponent Sound { get; private set; }
        public static DataServiceComponent DataService { get; private set; }
        /// <summary>
        /// BuiltinDataComponent is this project's own class; it is found the same way as the
        /// framework's components because it derives from GameFrameworkComponent.
        /// </summary>
        public static BuiltinDataComponent BuiltinData { get; private set; }

        public static IWebRequestUtility webRequest { get; private set; }
        public static IWebUrlUtility webUrl { get; private set; }
        public static IDeviceProUtility devicePro { get; private set; }
        public static IOrientationUtility orientation { get; private set; }
        public static IPhotoUtility photo { get; private set; }
        public static IWebCamUtility webCam { get; private set; }
        public static IYouMeUtility youMe { get; private set; }
        public static IAppUtility app { get; private set; }

        /// <summary>
        /// Runs once the scene's components and the utility modules have started.
        /// </summary>
        public static void Start()
        {
            // The framework's GetComponent searches its registered components; a component that is
            // not in the scene leaves its property null.
            Base = UnityGameFramework.Runtime.GameEntry.GetComponent<BaseComponent>();
            Config = UnityGameFramework.Runtime.GameEntry.GetComponent<ConfigComponent>();
            DataTable = UnityGameFramework.Runtime.GameEntry.GetComponent<DataTableComponent>();
            Entity = UnityGameFramework.Runtime.GameEntry.GetComponent<EntityComponent>();
            Event = UnityGameFramework.Runtime.GameEntry.GetComponent<EventComponent>();
            FairyGUI = UnityGameFramework.Runtime.GameEntry.GetComponent<FairyGUIComponent>();
            Localization = UnityGameFramework.Runtime.GameEntry.GetComponent<LocalizationComponent>();
            Procedure = UnityGameFramework.Runtime.GameEntry.GetComponent<ProcedureComponent>();
            Resource = UnityGameFramework.Runtime.GameEntry.GetComponent<ResourceComponent>();
            Scene = UnityGameFramework.Runtime.GameEntry.GetComponent<SceneComponent>();
            Setting = UnityGameFramework.Runtime.GameEntry.GetComponent<SettingComponent>();
            Sound = UnityGameFramework.Runtime.GameEntry.GetComponent<SoundComponent>();
            DataService = UnityGameFramework.Runtime.GameEntry.GetComponent<DataServiceComponent>();
            BuiltinData = UnityGameFramework.Runtime.GameEntry.GetComponent<BuiltinDataComponent>();

            // Read once here: these properties do not follow any later change in UtilityManager.
            webRequest = UtilityManager.webRequest;
            webUrl = UtilityManager.webUrl;
            devicePro = UtilityManager.devicePro;
            orientation = UtilityManager.orientation;
            photo = UtilityManager.photo;
            webCam = UtilityManager.webCam;
            youMe = UtilityManager.youMe;
            app = UtilityManager.app;
        }
    }
}
