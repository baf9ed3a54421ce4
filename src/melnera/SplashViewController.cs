/*
 * Shows a full-screen splash from its own FairyGUI package and raises IsClose for other code to
 * poll. Instance creates the single object on demand. Start loads the package, builds and attaches
 * the view, wires the skip button and starts a one-second timer that fires m_RepeatCount times.
 * Destroy tears all of that down and clears the instance; it needs Start to have run, since it
 * disposes the view.
 */
using FairyGUI;
using UnityEngine;
using UtilityModule;

namespace melnera
{
    public class SplashViewController : ViewControllerBase
    {
        /// <summary>
        /// Holds one instance at a time; Destroy clears it so the next Instance call builds a fresh
        /// one.
        /// </summary>
        private static SplashViewController m_Instance;

        private GComponent m_View;
        private GButton commBut;
        private GTextField countText;

        public bool IsClose = false;

        /// <summary>
        /// Countdown ticks left; each SplashEnd call lowers it by one and shows the new count.
        /// </summary>
        private int m_RepeatCount = 2;

        private SplashViewController()
        {

        }
        public override void OnInit(object userData)
        {
            base.OnInit(userData);


        }
        public void Start()
        {
            UIPackage.AddPackage("SplashPackage");
            m_View = UIPackage.CreateObject("SplashPackage", "Splash").asCom;
            m_View.fairyBatching = true;
            m_View.MakeFullScreen();
            GRoot.inst.AddChild(m_View);

            commBut = m_View.GetChild("commBut").asButton;
            commBut.onClick.Add(_onTiaoguoClick);
            countText = commBut.GetChild("minText").asTextField;

            // Fires SplashEnd once a second, twice with the starting count of 2.
            Timers.inst.Add(1, m_RepeatCount, new TimerCallback(SplashEnd));

            IsClose = false;
        }
        /// <summary>
        /// Skipping ends the wait; ProcedurePreload closes the splash once loading is done, as it
        /// does after the countdown.
        /// </summary>
        private void _onTiaoguoClick()
        {
            IsClose = true;
        }

        public void Destroy()
        {
            m_View.Dispose();
            m_View = null;

            m_Instance = null;

            // Removing the timer stops later ticks from touching countText once the view is gone.
            Timers.inst.Remove(new TimerCallback(SplashEnd));

            UIPackage.GetByName("SplashPackage").UnloadAssets();
            UIPackage.RemovePackage("SplashPackage");
        }

        private void SplashEnd(object o)
        {
            // First tick: 2 becomes 1, the label shows 1 and IsClose is raised at once.
            m_RepeatCount = m_RepeatCount - 1;
            countText.SetVar("value", m_RepeatCount.ToString()).FlushVars();
            IsClose = true;
        }
        public static SplashViewController Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new SplashViewController();
            }
            return m_Instance;
        }
    }




}
