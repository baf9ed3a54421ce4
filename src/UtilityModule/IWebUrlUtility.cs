/*
 * One setter taking the web URL as a string, returning nothing.
 */
using GameFramework;
using UnityEngine.Networking;

/// <summary>
/// 业务api地址
/// </summary>
namespace UtilityModule
{
    public interface IWebUrlUtility
    {
        //设置api接口
        void SetWebUrl(string webUrl);
    }

}
