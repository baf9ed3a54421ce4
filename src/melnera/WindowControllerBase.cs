/*
 * Window variant of the view controller, driven by a WindowParams object passed as userData.
 * OnInit creates the optional modal layer, places and pivots the view, wires close buttons and
 * then lets the base add the view, so the layer sits just below the window in its group. Open and
 * close animations come from WindowParams, and IsTweenComplete tracks whether the current tween
 * has finished; OnDestroy disposes the view and layer, runs CloseCallback with CallbackParams and
 * clears the references.
 */
using FairyGUI;
using GameFramework.FairyGUI;

namespace melnera
{
    public abstract class WindowControllerBase : ViewControllerBase
    {
        private EViewAnimationType m_CloseAnimation;

        protected object[] CallbackParams;
        protected GButton CloseBtn;

        protected bool IsTweenComplete;
        private EViewAnimationType m_OpenAnimation;
        protected GGraph ModalLayer;
        protected WindowParams WindowParams;

        public override void OnInit(object userData)
        {
            IsFullScreen = false;
            // userData has to be a non-null WindowParams, which OpenWindow guarantees.
            WindowParams = (WindowParams)userData;

            //是否创建模态背景图层
            if (WindowParams.IsModal)
            {
                // The layer is added to the group before base.OnInit adds the view, which puts the
                // view above it.
                CreateModalLayer();
            }

            IsTweenComplete = false;
            m_OpenAnimation = WindowParams.OpenAnimation;
            m_CloseAnimation = WindowParams.CloseAnimation;
            CommonUtility.SetViewPositionByAlign(View, WindowParams.Align, WindowParams.Offset);
            // A centered pivot makes the scale animations grow and shrink around the window's
            // middle.
            View.SetPivot(0.5f, 0.5f);
            var frameObj = View.GetChild("Frame");
            if (frameObj != null)
            {
                var button = frameObj.asLabel.GetChild("ButtonClose");
                if (button != null)
                {
                    CloseBtn = button.asButton;
                    CloseBtn.onClick.Set(() =>
                    {
                        GameEntry.FairyGUI.CloseWindow(ViewId);
                    });
                }
            }
            // When both a Frame close button and a direct ButtonClose exist, both close the window
            // and CloseBtn ends up holding the direct one.
            var btn=View.GetChild("ButtonClose");
            if (btn!=null)
            {
                CloseBtn = btn.asButton;
                CloseBtn.onClick.Set(() =>
                {
                    GameEntry.FairyGUI.CloseWindow(ViewId);
                });
            }
            base.OnInit(userData);
        }

        public override void OnOpen(bool animated)
        {
            base.OnOpen(animated);

            // Without animation the window counts as finished at once.
            if (!animated)
            {
                IsTweenComplete = true;
                return;
            }

            if (m_OpenAnimation != EViewAnimationType.None)
            {
                CommonUtility.CreateAnimation(View, m_OpenAnimation, () => { IsTweenComplete = true; });
            }
            else
            {
                IsTweenComplete = true;
            }
        }

        public override void OnClose(bool animated)
        {
            if (!animated)
            {
                base.OnClose(animated);
            }
            else
            {
                // Listeners are removed right away, while the view stays until the close tween
                // ends and calls OnDestroy.
                RemoveEventListener();

                if (m_CloseAnimation != EViewAnimationType.None)
                {
                    IsTweenComplete = false;
                    CommonUtility.CreateAnimation(View, m_CloseAnimation, () =>
                    {
                        IsTweenComplete = true;
                        OnDestroy();
                    });
                }
                else
                {
                    OnDestroy();

                }
            }
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        public override void OnDestroy()
        {
            // The base disposes the view first, then the modal layer goes and CloseCallback runs
            // with CallbackParams before both are cleared.
            base.OnDestroy();

            if (ModalLayer != null)
            {
                DestroyModalLayer();
            }

            // 执行关闭界面的回调方法
            if (WindowParams.CloseCallback != null)
            {
                WindowParams.CloseCallback(CallbackParams);
            }

            if (CloseBtn != null)
            {
                CloseBtn.onClick.Clear();
                CloseBtn = null;
            }

            CallbackParams = null;
            WindowParams = null;
        }

        private void CreateModalLayer()
        {
            ModalLayer = new GGraph();
            ModalLayer.alpha = 0.6f;
            ModalLayer.name = ModalLayer.gameObjectName = "Modal Layer";
            // A black rectangle at 60 % opacity covering the stage size at creation time, with no
            // border.
            ModalLayer.DrawRect(GRoot.inst.width, GRoot.inst.height, 0, UnityEngine.Color.white, UnityEngine.Color.black);
            GRoot.inst.GetChild(GroupName).asCom.AddChild(ModalLayer);
        }

        private void DestroyModalLayer()
        {
            ModalLayer.onClick.Clear();
            ModalLayer.Dispose();
        }

        public void SetModelCloseImageTipsVisible(bool isVisible)
        {
            var tipsObj = View.GetChild("ModelCloseImageTips");
            if (tipsObj!=null)
            {
                tipsObj.visible = isVisible;
            }
        }

        public GObject GetModalLayer()
        {
            return ModalLayer;
        }
    }
}
