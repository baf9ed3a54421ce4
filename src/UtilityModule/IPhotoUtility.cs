using GameFramework;
using LitJson;
using UnityEngine;

/// <summary>
/// 拍照工具模块
/// </summary>
namespace UtilityModule
{
    /// <summary>
    /// 拍照上传使用 拍照、截屏、选择图片
    /// </summary>
    public interface IPhotoUtility: IDestroy
    {
        //截图
        void StartTakeScreenshot(UtilityModuleAction<Texture2D, string> nativeAssetCall);
        //保存图片到本地
        void StartSaveImage(UtilityModuleAction<Texture2D, string> callBack);
        //选择本地图片
        void StartPickImage(bool clip, UtilityModuleAction<Texture2D, string> callBack, int maxSize = -1);
    }
}
