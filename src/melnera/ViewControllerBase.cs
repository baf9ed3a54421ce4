/*
 * Base for every FairyGUI view controller, holding the view and the settings copied from its data
 * row by Construction. The expected order is Construction, then OnInit, which adds the view to its
 * group under GRoot and starts or stops background music, then OnOpen, which registers event
 * listeners; OnClose removes them and calls OnDestroy, which disposes the view, unloads the
 * package's assets when AutoRemovePackage is set and marks the controller closed.
 */
using GameFramework.FairyGUI;
using UnityEngine;
using GameFramework;
using FairyGUI;

namespace melnera
{
    
    public abstract class ViewControllerBase : IViewController
    {
        private int m_ViewId;
        private string m_ViewName;
        private string m_GroupName;
        private string m_PackageName;
        /// <summary>
        /// 是否会锁住前面的界面，如果是，前面的界面会隐藏
        /// </summary>
        private bool m_IsLocked;

        private bool m_AutoRemovePackage;

        private bool m_IsClosed;

        /// <summary>
        /// Positive ids play on open; negative ids stop music on open and, except -1, play the
        /// absolute id on destroy, e.g. -5 stops the music, then plays 5 when the view closes.
        /// </summary>
        private int m_MusicId;

        protected GComponent View
        {
            get;private set;
        }

        public int ViewId => m_ViewId;
        public string ViewName => m_ViewName;
        public string GroupName => m_GroupName;
        public string PackageName => m_PackageName;
        public bool IsLocked => m_IsLocked;

        public bool AutoRemovePackage => m_AutoRemovePackage;

        protected bool IsClosed => m_IsClosed;

        public void Construction(GComponent view, int viewId, string viewName, string groupName,string packageName, bool isLocked,bool autoRemovePackage,int musicId)
        {
            View = view;
            View.fairyBatching = true;
            m_ViewId = viewId;
            m_ViewName = viewName;
            m_GroupName = groupName;
            m_PackageName = packageName;
            m_IsLocked = isLocked;
            m_AutoRemovePackage = autoRemovePackage;
            m_MusicId = musicId;
        }

        public virtual void show()
        {
            // Adds the view again only if its group has no child named ViewName.
            if (GRoot.inst.GetChild(m_GroupName).asCom.GetChild(ViewName)==null)
            {
                GRoot.inst.GetChild(m_GroupName).asCom.AddChild(View);
            }
        }

        public virtual void OnHide()
        {
            // Hiding closes without animation, so the view is disposed rather than only hidden.
            OnClose(false);
        }

        public virtual void OnInit(object userData)
        {

            // IsFullScreen defaults to true; WindowControllerBase clears it before calling this.
            if (IsFullScreen)
            {
                View.MakeFullScreen();
            }
            GRoot.inst.GetChild(m_GroupName).asCom.AddChild(View);

            m_IsClosed = false;

            if (m_MusicId > 0)
            {
                GameEntry.Sound.PlayBgMusic(m_MusicId);
            }
            else if (m_MusicId < 0)
            {
                GameEntry.Sound.StopBgMusic();
            }
        }

        public virtual void OnOpen(bool animated)
        {
            AddEventListener();
        }

        protected virtual void AddEventListener()
        {
        }

        protected virtual void RemoveEventListener()
        {
        }

        public virtual void OnClose(bool animated)
        {
            RemoveEventListener();
            OnDestroy();
        }

        public virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        public GComponent GetView()
        {
            return View;
        }

        /// <summary>
        /// 界面关闭的时候，释放资源
        /// </summary>
        public virtual void OnDestroy()
        {
            View.Dispose();
            if (m_AutoRemovePackage)
            {
                GameEntry.FairyGUI.UnloadPackageAssets(PackageName);
            }

            m_IsClosed = true;

            if (m_MusicId<0&&m_MusicId!=-1)
            {
                GameEntry.Sound.PlayBgMusic(System.Math.Abs(m_MusicId));
            }
        }


        public virtual void ShowView()
        {
            View.visible = true;
        }

        public virtual void HideView()
        {
            View.visible = false;
        }

        protected void Close()
        {
            // Closes through the FairyGUI component by id instead of calling OnClose directly.
            GameEntry.FairyGUI.CloseView(m_ViewId);
        }
     
        protected float BeginTouchTime { get; private set; }

        /// <summary>
        /// 设置开始点击时间
        /// </summary>
        protected void SetBeginTouchTime()
        {
             BeginTouchTime = Time.realtimeSinceStartup;
        }

        protected bool IsTouchHold
        {
            // True once more than 0.4 s of real time has passed since SetBeginTouchTime, e.g. a
            // touch at 10.0 s counts as a hold from 10.41 s.
            get { return Time.realtimeSinceStartup - BeginTouchTime > 0.4f; }
            private set { }
        }

        protected bool IsFullScreen=true;

    }
}
