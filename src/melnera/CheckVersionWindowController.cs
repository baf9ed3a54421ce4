/*
 * Runs the version-check prompt outside the window framework, as a lazily created singleton. Start
 * loads the UI package, builds a full-screen centred view on GRoot and hooks both buttons.
 * SetContent or InitPromp then fill the text, and the callbacks are stored. Either button runs its
 * callback, if any, and then calls Destroy. Destroy unhooks the buttons, disposes the view, clears
 * the singleton and unloads the package, so a later Instance call returns a new object that needs
 * Start again.
 */
using FairyGUI;
using GameFramework;
using UnityEngine;
using FrameworkGFileSystemComponent = UnityGameFramework.Runtime.FileSystemComponent;
using GameFramework.Download;
using UnityGameFramework.Runtime;
using GameFramework.Resource;

namespace melnera
{
    public class CheckVersionWindowController
    {
        /// <summary>
        /// Cleared by Destroy, so Instance only reuses an object while its prompt is still on
        /// screen.
        /// </summary>
        private static CheckVersionWindowController m_Instance;

        private GComponent View;

        private GTextField m_TitleTxt;
        private GTextField m_ContentTxt;
        private GButton m_CloseBtn;
        private GButton m_ReviseBtn;
        private GButton m_IgnoreBtn;
        private GameFramework.GameFrameworkAction m_CancelCallback;
        private GameFramework.GameFrameworkAction m_SureCallback;
        /// <summary>
        /// Must run before SetContent, InitPromp or SetCallbacks, since they use the fields filled here.
        /// </summary>
        public void Start()
        {

            UIPackage.AddPackage("CheckVersionPackage");
            // CreateObject needs the package added on the line above; Destroy later removes it by
            // the same name.
            View = UIPackage.CreateObject("CheckVersionPackage", "CheckVersion").asCom;
            View.fairyBatching = true;
            View.MakeFullScreen();
            GRoot.inst.AddChild(View);
            CommonUtility.SetViewPositionByAlign(View, EViewAlignType.MiddleCenter);
            m_TitleTxt = View.GetChild("TitleTxt").asTextField;
            // The body text lives in the "title" field inside the "Content" component, not
            // directly on the view.
            var content = View.GetChild("Content").asCom;
            m_ContentTxt = content.GetChild("title").asTextField;
            m_ReviseBtn = View.GetChild("ReviseBtn").asButton;
            m_IgnoreBtn = View.GetChild("IgnoreBtn").asButton;
            AddEventListener();
        }

        protected void AddEventListener()
        {
            m_ReviseBtn.onClick.Add(OnSureBtnClick);
            m_IgnoreBtn.onClick.Add(OnCancelBtnClick);
        }

        protected void RemoveEventListener()
        {
            m_ReviseBtn.onClick.Remove(OnSureBtnClick);
            m_IgnoreBtn.onClick.Remove(OnCancelBtnClick);
        }


        public void SetContent(string version, string text)
        {
            // Fills the "value" variable of the title template with the version string; the body
            // text replaces the content label whole.
            m_TitleTxt.SetVar("value", version).FlushVars();
            m_ContentTxt.text = text;
        }

        /// <summary>
        /// Both callbacks default to null, and a null callback is skipped when its button is
        /// pressed.
        /// </summary>
        public void SetCallbacks(GameFramework.GameFrameworkAction sureCallback = null, GameFramework.GameFrameworkAction cancelCallback = null)
        {
            m_SureCallback = sureCallback;
            m_CancelCallback = cancelCallback;
        }
        /// <summary>
        /// The revise button shows sureBtnName and runs the sure callback; the ignore button shows
        /// cancelBtnName and runs the cancel callback.
        /// </summary>
        public void InitPromp(PropmInfo promptInfo, GameFramework.GameFrameworkAction sureCallback = null, GameFramework.GameFrameworkAction cancelCallback = null)
        {
            // Overwrites the title and button labels as well as the body text. It also replaces
            // any callbacks set earlier by SetCallbacks.
            m_TitleTxt.text = promptInfo.titleName;
            m_ContentTxt.text = promptInfo.content;
            m_ReviseBtn.text = promptInfo.sureBtnName;
            m_IgnoreBtn.text = promptInfo.cancelBtnName;
            m_SureCallback = sureCallback;
            m_CancelCallback = cancelCallback;
        }

        public PropmInfo CreateInfo(string titleName, string content, string cancelBtnName, string sureBtnName)
        {
            return new PropmInfo()
            {
                titleName = titleName,
                content = content,
                cancelBtnName = cancelBtnName,
                sureBtnName = sureBtnName
            };
        }

        /// <summary>
        /// Each key goes through the localization table, so the prompt shows text in the current
        /// language.
        /// </summary>
        public PropmInfo CreateInfoByKey(string titleNameKey, string contentKey, string cancelBtnNameKey, string sureBtnNameKey)
        {
            return new PropmInfo()
            {
                titleName = GameEntry.Localization.GetString(titleNameKey),
                content = GameEntry.Localization.GetString(contentKey),
                cancelBtnName = GameEntry.Localization.GetString(cancelBtnNameKey),
                sureBtnName = GameEntry.Localization.GetString(sureBtnNameKey),
            };
        }

        public void Destroy()
        {
            // Listeners are removed before the view is disposed, and the package assets are
            // unloaded only after the view is gone.
            RemoveEventListener();
            View.Dispose();
            View = null;
            m_Instance = null;
            UIPackage.GetByName("CheckVersionPackage").UnloadAssets();
            UIPackage.RemovePackage("CheckVersionPackage");
        }

        private void OnSureBtnClick()
        {
            if (m_SureCallback != null)
            {
                // The callback runs before Destroy, so within it Instance still returns this
                // object and the view still exists.
                m_SureCallback();
            }
            Destroy();
        }

        private void OnCancelBtnClick()
        {
            if (m_CancelCallback != null)
            {
                m_CancelCallback();
            }
            Destroy();
        }
        public static CheckVersionWindowController Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new CheckVersionWindowController();
            }
            return m_Instance;
        }
    }
}
