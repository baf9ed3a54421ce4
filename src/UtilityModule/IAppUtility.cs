/*
 * Declares jumps out of the app: a web URL, a WeiXin routine, an app store entry.
 */
namespace UtilityModule
{
    //应用跳转
    public interface IAppUtility
    {
        void OpenWebURL(string webURL);
        void OpenWeiXinRoutine(string routine);
        void OpenAppStore(string appID);
    }
}
