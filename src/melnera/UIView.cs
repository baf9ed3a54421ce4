/*
 * Names of UI packages and the numeric id of each view. The first block holds views the program
 * has, and the second holds ids kept for views it lacks. Together they cover 1 to 37, with 20
 * taken by Awake in the second block.
 */
namespace melnera
{
    //界面包名
    public static class UIPackge
    {
        /// <summary>
        /// Both package names end in Package.
        /// </summary>
        public const string Splash = "SplashPackage";
        public const string Login = "LoginPackage";
    }

    //界面编号
    public static class UIView
    {
        /// <summary>
        /// Ids 1 to 32 with 20 left out; a new view needs a number used in neither block.
        /// </summary>
        public const int Dialog = 1;
        public const int SceneLoading = 2;
        public const int Splash = 3;
        public const int Login = 4;
        public const int CheckCode = 5;
        public const int RoleInfo = 6;
        public const int Promp = 7;
        public const int HomePage = 8;
        public const int Star = 9;
        public const int Medal = 10;
        public const int MedalTip = 11;
        public const int DevicePro = 12;
        public const int Setting = 13;
        public const int AboutUS = 14;
        public const int CoursePlayBack = 15;
        public const int Guide = 16;
        public const int BeInClass = 17;
        public const int CourseDetial = 18;
        public const int WelCome = 19;
        public const int BuylessonBack = 21;
        public const int BeInClassMain = 22;
        public const int BeInClassGuide = 23;
        public const int BeInClassQuitTip = 24;
        public const int CourseReport = 25;
        public const int BeInClassWelCome = 26;
        public const int Agreement = 27;
        public const int NoAgree = 28;
        public const int Loading = 29;
        public const int AppBg = 30;
        public const int HorizontalAgree = 31;
        public const int SelectCourse = 32;

        // 本程序没有的界面：关闭或查询它们什么也不做
        public const int Awake = 20;
        /// <summary>
        /// Picks up after SelectCourse's 32 and runs to 37.
        /// </summary>
        public const int KDTSSystemBroken = 33;
        public const int KDTSPopup = 34;
        public const int KDTSClosePopup = 35;
        public const int ScanCodeLogin = 36;
        public const int GoToWechat = 37;
    }
}
