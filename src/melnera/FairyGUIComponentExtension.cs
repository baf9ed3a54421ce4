/*
 * Extension methods on the FairyGUI component for the app's UI: registering custom component
 * classes, opening and closing windows, ordering windows, aligning and animating views, floating
 * system messages, prompts, the loading view and textures from web requests. Windows are opened
 * through OpenView with a WindowParams object, which WindowControllerBase reads during its
 * initialization. Messages share a static list of texts currently on screen, filled when a message
 * is shown and emptied through each message's messageEnd event, so identical text is not stacked.
 * Lookups of open views go through GameEntry.FairyGUI.
 */
using FairyGUI;
using GameFramework;
using GameFramework.FairyGUI;
using System.Collections.Generic;
using UnityEngine;
using UtilityModule;


namespace melnera
{
    public static class FairyGUIComponentExtension
    {
        
    #region 自定义组件的创建
        
        /// <summary>
        /// Binds package item URLs to custom component classes, so objects FairyGUI creates from
        /// those URLs afterwards are built as these classes.
        /// </summary>
        public static void ConfigCustomUI(this UnityGameFramework.Runtime.FairyGUIComponent component)
        {
            UIObjectFactory.SetPackageItemExtension("ui://CommonPackage/LabelSysMessage", typeof(UISystemMessage)); 
            UIObjectFactory.SetPackageItemExtension(UIHead.URL, typeof(UIHead));
            UIObjectFactory.SetPackageItemExtension("ui://HomePagePackage/TopItem", typeof(UITopItem));
            UIObjectFactory.SetPackageItemExtension(UICourseItem.URL, typeof(UICourseItem));
            UIObjectFactory.SetPackageItemExtension("ui://CommonPackage/RadioBtn", typeof(UIRadio));
            UIObjectFactory.SetPackageItemExtension("ui://CommonPackage/InputText", typeof(UITextInput));
            UIObjectFactory.SetPackageItemExtension("ui://CommonPackage/LiveStreaming", typeof(UILiveStream));
            UIObjectFactory.SetPackageItemExtension("ui://BeInClassMainPackage/Voice",typeof(UIVoice));
            UIObjectFactory.SetPackageItemExtension(UIListRefresh.URL,typeof(UIListRefresh));


        }
        #endregion
        
        #region Windows界面相关api

        public static void OpenWindow(this UnityGameFramework.Runtime.FairyGUIComponent component, int viewId, WindowParams winParams = null, bool animated = true)
        {
            // A null winParams becomes the defaults (centered, modal, scale in and out), because
            // WindowControllerBase.OnInit casts userData to WindowParams and reads it.
            if (winParams == null)
            {
                winParams = new WindowParams();
            }
            component.OpenView(viewId, winParams, animated);
        }

        public static void CloseWindow(this UnityGameFramework.Runtime.FairyGUIComponent component, int viewId, bool animated = true)
        {
            component.CloseView(viewId, animated);
        }

        /// <summary>
        /// Moves a window and its modal layer within the Window group; index -1 means the top. The
        /// view ends up directly above its modal layer.
        /// </summary>
        public static void SetWindowIndex(this UnityGameFramework.Runtime.FairyGUIComponent component, WindowControllerBase windowController, int index = -1)
        {
            var window = GRoot.inst.GetChild(EGroupName.Window.ToString());
            // Does nothing unless the window's view is a direct child of the Window group.
            if (window != null && window.asCom.GetChildIndex(windowController.GetView()) >= 0)
            {
                if (index >= 0)
                {
                    window.asCom.SetChildIndex(windowController.GetView(), index);
                    if (windowController.GetModalLayer() != null)
                    {
                        // Placed before the view, whether it comes from below it or from above.
                        window.asCom.SetChildIndexBefore(windowController.GetModalLayer(), window.asCom.GetChildIndex(windowController.GetView()));
                    }
                }
                else
                {
                    // Moving the modal layer to the top first and the view after it leaves the
                    // view last and its layer just below: children [A, M, V, B] become [A, V, B,
                    // M], then [A, B, M, V].
                    if (windowController.GetModalLayer() != null)
                    {
                        window.asCom.SetChildIndex(windowController.GetModalLayer(), window.asCom.numChildren - 1);
                    }
                    window.asCom.SetChildIndex(windowController.GetView(), window.asCom.numChildren - 1);
                }
            }
        }
        #endregion

        #region UI相关api
        public static void SetViewPositionByAlign(this UnityGameFramework.Runtime.FairyGUIComponent component, GComponent view, EViewAlignType align, Vector2 offset = default)
        {
            float stageWidth = GRoot.inst.width;
            float stageHeight = GRoot.inst.height;
            // Positions start at (0, 0), so an align value not handled below places the view at
            // the top left plus the offset.
            float positionX = 0;
            float positionY = 0;
            // Example: stage 1334 x 750 and a view 400 x 300 with MiddleCenter give
            // ((1334-400)*0.5, (750-300)*0.5) = (467, 225) before the offset is added.
            switch (align)
            {
                case EViewAlignType.TopLeft:
                    positionX = 0;
                    positionY = 0;
                    break;
                case EViewAlignType.TopCenter:
                    positionX = (stageWidth - view.width) * 0.5f;
                    positionY = 0;
                    break;
                case EViewAlignType.TopRight:
                    positionX = stageWidth - view.width;
                    positionY = 0;
                    break;
                case EViewAlignType.MiddelLeft:
                    positionX = 0;
                    positionY = (stageHeight - view.height) * 0.5f;
                    break;
                case EViewAlignType.MiddleCenter:
                    positionX = (stageWidth - view.width) * 0.5f;
                    positionY = (stageHeight - view.height) * 0.5f;
                    break;
                case EViewAlignType.MiddleRight:
                    positionX = stageWidth - view.width;
                    positionY = (stageHeight - view.height) * 0.5f;
                    break;
                case EViewAlignType.BottomLeft:
                    positionX = 0;
                    positionY = stageHeight - view.height;
                    break;
                case EViewAlignType.BottomCenter:
                    positionX = (stageWidth - view.width) * 0.5f;
                    positionY = stageHeight - view.height;
                    break;
                case EViewAlignType.BottomRight:
                    positionX = stageWidth - view.width;
                    positionY = stageHeight - view.height;
                    break;
            }
            view.SetXY(positionX + offset.x, positionY + offset.y);
            // For BottomCenter offset.y moves the view's bottom edge from the bottom of the stage.
            if (align == EViewAlignType.BottomCenter)
            {
                view.SetXY(positionX + offset.x, stageHeight + offset.y - view.height);
            }
        }
        


        public static void CreateAnimation(this UnityGameFramework.Runtime.FairyGUIComponent component, GComponent view, EViewAnimationType type, GTweenCallback callback)
        {
            // callback runs once the tween completes, or at once for None and unhandled types;
            // WindowControllerBase uses it to mark the animation finished or to destroy the view.
            switch (type)
            {
                case EViewAnimationType.None:
                    //正常创建，无动画效果
                    callback();
                    break;
                case EViewAnimationType.FadeIn:
                    //淡入效果
                    view.alpha = 0;
                    view.TweenFade(1, 0.5f).OnComplete(callback);
                    break;
                case EViewAnimationType.FadeOut:
                    //淡出效果
                    view.alpha = 1;
                    view.TweenFade(0, 0.5f).OnComplete(callback);
                    break;
                case EViewAnimationType.ScaleIn:
                    //缩放进入
                    view.scale = new Vector2(0.8f, 0.8f);
                    // Scales from 0.8 up to 1 over 0.2 s with a slight overshoot (BackOut);
                    // scaling is around the view's pivot, which WindowControllerBase centers.
                    view.TweenScale(new Vector2(1, 1), 0.2f).SetEase(EaseType.BackOut).OnComplete(callback);
                    break;
                case EViewAnimationType.ScaleOut:
                    //缩放退出
                    view.TweenScale(new Vector2(0.8f, 0.8f), 0.2f).SetEase(EaseType.BackIn).OnComplete(callback);
                    break;
                case EViewAnimationType.PushIn:
                    //由右向左移动进入
                    view.x = GRoot.inst.width;
                    view.TweenMoveX(0, 0.5f).SetEase(EaseType.ExpoOut).OnComplete(callback);
                    break;
                case EViewAnimationType.PushOut:
                    //退出的时候向左移走
                    view.TweenMoveX(-GRoot.inst.width, 0.5f).SetEase(EaseType.ExpoOut).OnComplete(callback);
                    break;
                default:
                    callback();
                    break;
            }
        }



        #endregion

        #region 消息界面api

        /// <summary>
        /// Texts of system messages currently shown; a text is added when shown and removed when
        /// its messageEnd fires, and CanShowMessage rejects texts still in the list.
        /// </summary>
        private static List<string> m_MessageLst = new List<string>();

        public static void ShowTextMessage(this UnityGameFramework.Runtime.FairyGUIComponent component, string message)
        {
            if (!CanShowMessage(message))
            {
                return;
            }
            m_MessageLst.Add(message);

            UISystemMessage item = UISystemMessage.CreateInstance();
            item.SetMessage(message);
            // MessageEnd removes the text again, letting the same message be shown once more.
            item.messageEnd += MessageEnd;

            // Messages are added to the System group, which has to exist under GRoot.
            GRoot.inst.GetChild(EGroupName.System.ToString()).asCom.AddChild(item);
        }

        private static void MessageEnd(string message)
        {
            // Removes a single occurrence of the text, which the check in CanShowMessage keeps to
            // at most one.
            if (m_MessageLst.Contains(message))
            {
                m_MessageLst.Remove(message);
            }
        }

        private static bool CanShowMessage(string message)
        {
            if (m_MessageLst.Contains(message))
            {
                return false;
            }

            // While the loading view is open and showing, no message is shown and none is queued.
            if (GameEntry.FairyGUI.HasViewController(UIView.Loading))
            {
                var loadingView = GetView<LoadingViewController>(GameEntry.FairyGUI, UIView.Loading);
                if (loadingView.IsShow())
                {
                    return false;
                }
            }

            return true;
        }

        public static void ShowMessage(this UnityGameFramework.Runtime.FairyGUIComponent component,string key, params object[] args)
        {
            // Duplicates are judged on the localized text, so the same key with different args
            // gives different messages that can appear together.
            string messageStr = GameEntry.Localization.GetString(key, args);
            if (!CanShowMessage(messageStr))
            {
                return;
            }
            m_MessageLst.Add(messageStr);

            UISystemMessage item = UISystemMessage.CreateInstance();
            item.SetMessage(messageStr);
            item.messageEnd += MessageEnd;

            GRoot.inst.GetChild(EGroupName.System.ToString()).asCom.AddChild(item);
        }

        #endregion

        #region 自定义组件界面的打开、UI功能实现
        /// <summary>
        /// 提示框
        /// </summary>
        public static IPromp OpenPromp(this UnityGameFramework.Runtime.FairyGUIComponent component, int viewId = UIView.Promp, PropmInfo promptInfo = null,
            GameFrameworkAction sureCallback = null, GameFrameworkAction cancelCallback = null)
        {
            // The window opens with default WindowParams, since none are passed here.
            GameEntry.FairyGUI.OpenWindow(viewId);
            // promp is null when the view's controller doesn't implement IPromp.
            IPromp promp = GameEntry.FairyGUI.GetViewController(viewId) as IPromp;
            // Without promptInfo, sureCallback and cancelCallback are not used.
            if (promptInfo != null)
            {
                promp.InitPromp(promptInfo, sureCallback, cancelCallback);
            }
            return promp;
        }

        public static T GetView<T>(this UnityGameFramework.Runtime.FairyGUIComponent component,int viewId) where T:ViewControllerBase
        {
            // Looks up through GameEntry.FairyGUI rather than the component argument; the result
            // is null when the controller isn't a T.
            return GameEntry.FairyGUI.GetViewController(viewId) as T;
        }

        /// <summary>
        /// 显示加载界面：没有打开时先打开，再显示（开始超时计时）。
        /// </summary>
        public static void ShowLoading(this UnityGameFramework.Runtime.FairyGUIComponent component)
        {
            if (!component.HasViewController(UIView.Loading))
            {
                component.OpenView(UIView.Loading);
            }
            component.ShowView(UIView.Loading);
        }

        /// <summary>
        /// 重新显示被隐藏的界面；界面没有打开时什么也不做。
        /// </summary>
        public static void ShowView(this UnityGameFramework.Runtime.FairyGUIComponent component, int viewId)
        {
            // The as-cast yields null for a controller that isn't a ViewControllerBase, which is
            // skipped like a missing one.
            ViewControllerBase viewController = component.GetViewController(viewId) as ViewControllerBase;
            if (viewController != null)
            {
                viewController.ShowView();
            }
        }
    #endregion
    #region 网络图片加载
        
        public static Texture2D GetWebTexture(this GLoader gLoader)
        {
            // Returns null when the loader has no texture or its native texture is not a
            // Texture2D.
            Texture2D texture2D = null;
            if (gLoader.texture != null)
            {
                texture2D = gLoader.texture.nativeTexture as Texture2D;
            }

            return texture2D;
        }

        public static void SetWebTexture(this GLoader gLoader,Texture2D texture2D)
        {
            // When the loader is gone or disposed the texture has no user, so it is handed back to
            // the web request component to unload.
            if (gLoader!=null && !gLoader.isDisposed)
            {
                gLoader.texture = new NTexture(texture2D);
            }
            else
            {
                GameEntry.webRequest.UnLoadTexture(texture2D);
            }
        }
    #endregion
    }
}
