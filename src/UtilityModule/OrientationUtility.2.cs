using GameFramework.UtilityModule;
using UnityEngine;

namespace UtilityModule
{
    //横竖屏切换
    public interface IOrientationUtility
    {
        bool Success { get; }
        bool isPortriait { get; }
        void SetPortriait(bool isPortriait);
        /// <summary>
        /// m_UtilityModuleAction defaults to null and isCloseAllView to true, so a call that passes
        /// only the orientation has no callback and closes all views.
        /// </summary>
        void SwtichOrientation(bool isPortriait, UtilityModuleAction m_UtilityModuleAction = null, bool isCloseAllView = true);
    }

    //横竖屏切换辅助接口
    public interface IOrientationHelper
    {
        //切换方向时的处理
        void ApplyChange();
        //关闭没需要展示的界面，根据当前方向
        void ClossAllView();
    }
}
