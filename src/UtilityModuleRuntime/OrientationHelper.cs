using FairyGUI;
using melnera;
using UnityEngine;

namespace UtilityModuleRuntime
{
    /// <summary>
    /// 横竖屏切换助手
    /// </summary>
    public class OrientationHelper : UtilityModule.IOrientationHelper
    {
        /// <summary>
        /// The stage takes the new screen size once the rotation is done.
        /// </summary>
        public void ApplyChange()
        {
            GRoot.inst.SetSize(Screen.width, Screen.height);
        }

        public void CloseAllView()
        {
            GameEntry.FairyGUI.CloseAllViews();
            GameEntry.FairyGUI.CloseAllWindows();
        }
    }
}
