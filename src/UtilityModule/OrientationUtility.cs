/*
 * Switches the screen between portrait and landscape and reports when the switch has taken effect.
 * SwitchOrientation records the wanted orientation, sets Screen.orientation and arms a pending
 * change. Update then checks the screen size each frame; once it matches, Update calls the
 * helper's ApplyChange, sets Success and runs the stored callback once.
 */
using UnityEngine;

namespace UtilityModule
{
    /// <summary>
    /// 横竖屏切换模块
    /// </summary>
    internal class OrientationUtility : UtilityModule, IOrientationUtility, IInternalOrientationUtility
    {
        IOrientationHelper m_orientationHelper;

        UtilityModuleAction m_UtilityModuleAction;

        bool m_isPortrait;


        bool m_Change;
        /// <summary>
        /// 操作是否完成,false 表示正在进行中
        /// </summary>
        bool m_Success;

        internal override void Start()
        {
            // A square screen counts as landscape here.
            m_isPortrait = Screen.width < Screen.height;
            m_Change = false;
        }

        internal override void Update()
        {
            base.Update();
            if (m_Change)
            {
                // Strict comparisons mean a square screen matches neither orientation, so the
                // change stays pending.
                if ((m_isPortrait && Screen.width < Screen.height) ||
                (!m_isPortrait && Screen.width > Screen.height))
                {
                    m_Change = false;
                    m_orientationHelper.ApplyChange();
                    m_Success = true;
                    m_UtilityModuleAction?.Invoke();
                }
            }
        }

        public override void Destroy()
        {
            m_orientationHelper = null;
            m_isPortrait = true;
            m_Change = false;
        }

        public void SetOrientationHelper(IOrientationHelper orientationHelper)
        {
            m_orientationHelper = orientationHelper;
        }

        public bool Success => m_Success;
        /// <summary>
        /// 当前设备是否是竖屏
        /// </summary>
        public bool isPortrait => m_isPortrait;

        /// <summary>
        /// Changes only the recorded orientation, not the screen, which decides whether
        /// SwitchOrientation acts.
        /// </summary>
        public void SetPortrait(bool isPortrait)
        {
            m_isPortrait = isPortrait;
        }

        public void SwitchOrientation(bool isPortrait, UtilityModuleAction UtilityModuleAction, bool isCloseAllView = true)
        {
            // When the orientation already matches, the screen is left alone, but the change is
            // still armed and completes on the next Update if the size fits.
            if (m_isPortrait != isPortrait)
            {
                if (isCloseAllView) { m_orientationHelper.CloseAllView(); }
                m_isPortrait = isPortrait;
                Screen.orientation = isPortrait ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
            }
            m_Change = true;
            m_Success = false;
            m_UtilityModuleAction = UtilityModuleAction;
        }
    }

    //横竖屏切换
    public interface IOrientationUtility
    {
        bool Success { get; }
        bool isPortrait { get; }
        void SetPortrait(bool isPortrait);
        void SwitchOrientation(bool isPortrait, UtilityModuleAction m_UtilityModuleAction = null, bool isCloseAllView = true);
    }

    //横竖屏切换辅助接口
    public interface IOrientationHelper
    {
        //切换方向时的处理
        void ApplyChange();
        //关闭没需要展示的界面，根据当前方向
        void CloseAllView();
    }
}
