/*
 * PropmInfo carries the texts and layout type for a prompt. PrompWindowController applies them in
 * InitPromp, which must run after OnInit has looked up the text fields and buttons. The Type
 * controller, indexed by the prompt type, picks the layout. The stored callbacks run from the
 * buttons, and then the window closes itself by its own ViewId. OnDestroy drops the callbacks.
 */
using System;
using UnityEngine;
using FairyGUI;
using GameFramework;
using System.Collections.Generic;

namespace melnera
{

    /// <summary>
    /// 提示信息实体
    /// </summary>
    public class PropmInfo
    {
        /// <summary>
        /// 提示类型
        /// </summary>
        public enum PropmType
        {
            /// <summary>
            /// Default is 0 and Common is 1; InitPromp uses these as Type controller indices.
            /// </summary>
            Default,
            Common,
        }
        public string titleName;
        public string content;
        public string cancelBtnName;
        public string sureBtnName;
        /// <summary>
        /// Left at Default by both factory methods.
        /// </summary>
        public PropmType promptType;
    }

    /// <summary>
    /// 提示信息
    /// </summary>
    public partial class PrompWindowController : WindowControllerBase, IPromp
    {
        /// <summary>
        /// 标题
        /// </summary>
        private GTextField m_TitleTxt;
        /// <summary>
        /// 提示内容
        /// </summary>
        private GTextField m_ContentTxt;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private GButton m_CloseBtn;
        /// <summary>
        /// 取消按钮
        /// </summary>
        private GButton m_ReviseBtn;
        /// <summary>
        /// 确定按钮
        /// </summary>
        private GButton m_IgnoreBtn;

        //类型2
        /// <summary>
        /// 标题
        /// </summary>
        private GTextField m_CommonTitle;
        /// <summary>
        /// 取消按钮
        /// </summary>
        private GButton m_CancelBtn;
        /// <summary>
        /// 确定按钮
        /// </summary>
        private GButton m_SubmitBtn;
        /// <summary>
        /// 类型状态
        /// </summary>
        private Controller m_TypeCtr;
        /// <summary>
        /// 取消回调
        /// </summary>
        private GameFrameworkAction m_CancelCallback;
        /// <summary>
        /// 确定回调
        /// </summary>
        private GameFrameworkAction m_SureCallback;


        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            m_TitleTxt = View.GetChild("TitleTxt").asTextField;
            m_ContentTxt = View.GetChild("ContentTxt").asTextField;
            m_IgnoreBtn = View.GetChild("IgnoreBtn").asButton;

            m_CommonTitle = View.GetChild("CommonTitle").asTextField;
            m_CancelBtn = View.GetChild("cancel").asButton;
            m_SubmitBtn = View.GetChild("submit").asButton;
            m_TypeCtr = View.GetController("Type");
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();

            m_SubmitBtn.onClick.Add(OnSureBtnClick);
            m_IgnoreBtn.onClick.Add(OnCancelBtnClick);
            m_CancelBtn.onClick.Add(OnCancelBtnClick);
        }
        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();

            m_SubmitBtn.onClick.Remove(OnSureBtnClick);
            m_IgnoreBtn.onClick.Remove(OnCancelBtnClick);
            m_CancelBtn.onClick.Remove(OnCancelBtnClick);
        }

        /// <summary>
        /// 初始化弹窗
        /// </summary>
        public void InitPromp(PropmInfo promptInfo, GameFrameworkAction sureCallback = null, GameFrameworkAction cancelCallback = null)
        {
            // Both titles are filled because the Type controller decides which layout is shown.
            m_TitleTxt.text = promptInfo.titleName;
            m_CommonTitle.text = promptInfo.titleName;
            m_ContentTxt.text = promptInfo.content;
            m_CancelBtn.text = promptInfo.cancelBtnName;
            // sureBtnName labels IgnoreBtn, which runs the cancel callback. The sure callback runs
            // only from the submit button, whose label is not set here.
            m_TypeCtr.SetSelectedIndex((int)promptInfo.promptType);
            m_IgnoreBtn.text = promptInfo.sureBtnName;
            // Either callback may be null; the click handlers skip a null one and still close.
            m_SureCallback = sureCallback;
            m_CancelCallback = cancelCallback;
        }

        /// <summary>
        /// 创建弹窗信息
        /// </summary>
        /// <param name="titleName"></param>
        /// <param name="content"></param>
        /// <param name="cancelBtnName"></param>
        /// <param name="sureBtnName"></param>
        /// <returns></returns>
        public PropmInfo CreateInfo(string titleName, string content,
            string cancelBtnName, string sureBtnName)
        {
            return new PropmInfo()
            {
                titleName = titleName,
                content = content,
                cancelBtnName = cancelBtnName,
                sureBtnName = sureBtnName,
            };
        }

        /// <summary>
        /// 创建弹窗信息 (Key值)
        /// </summary>
        /// <param name="titleNameKey"></param>
        /// <param name="contentKey"></param>
        /// <param name="cancelBtnNameKey"></param>
        /// <param name="sureBtnNameKey"></param>
        /// <returns></returns>
        public PropmInfo CreateInfoByKey(string titleNameKey, string contentKey,
            string cancelBtnNameKey, string sureBtnNameKey)
        {
            // Each key is resolved through localization at creation time, so later language
            // changes do not update an existing info.
            return new PropmInfo()
            {
                titleName = GameEntry.Localization.GetString(titleNameKey),
                content = GameEntry.Localization.GetString(contentKey),
                cancelBtnName = GameEntry.Localization.GetString(cancelBtnNameKey),
                sureBtnName = GameEntry.Localization.GetString(sureBtnNameKey),
            };
        }

        /// <summary>
        /// Exposes the base ViewId through the IPromp interface.
        /// </summary>
        public int viewId
        {
            get { return ViewId; } 
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void OnSureBtnClick()
        {
            // The callback runs before closing; if it throws, the window stays open.
            m_SureCallback?.Invoke();
            GameEntry.FairyGUI.CloseView(ViewId, true);
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void OnCancelBtnClick()
        {
            m_CancelCallback?.Invoke();
            GameEntry.FairyGUI.CloseView(ViewId, true);
        }

        public override void OnDestroy()
        {
            // Dropping the callbacks releases whatever they captured once the window is destroyed.
            m_SureCallback = null;
            m_CancelCallback = null;
            base.OnDestroy();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

    }
}
