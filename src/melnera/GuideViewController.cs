/*
 * Shows a splash view that closes itself after two seconds unless it is hidden first. At init it
 * requests the welcome URL; the data of a successful response is used as a texture address,
 * downloaded and shown in the loader. The timer button hides the view, and hiding cancels the
 * pending close.
 */
using UtilityModule;
using FairyGUI;
using System;

namespace melnera
{
    public class GuideViewController : ViewControllerBase
    {
        GLoader loader;
        GButton btnTimer;
        public override void OnInit(System.Object userData)
        {
            base.OnInit(userData);
            loader = View.GetChild("loader").asLoader;
            btnTimer = View.GetChild("timer").asButton;
            GameEntry.webRequest.Get(WebUrlDefine.WelCome, null);
            // Fires once, after 2 seconds.
            Timers.inst.Add(2, 1, SplashEnd);
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            btnTimer.onClick.Add(() =>
            {
                OnHide();
            });
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.WelCome, (success, responseInfo, responseId) =>
             {
                 if (success)
                 {
                     GameEntry.webRequest.DownLoadTexture(responseInfo.data.ToString(), LoadTexture);
                 }
             });
        }
        private void LoadTexture(UnityEngine.Texture2D texture)
        {
            loader.SetWebTexture(texture);
        }
        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.WelCome);
            // The downloaded texture is read from the loader, so it is released before the loader
            // is disposed.
            GameEntry.webRequest.UnLoadTexture(loader.GetWebTexture());
            loader.Dispose();
            loader = null;
            // Clear is used because the click handler is a lambda with no reference kept for
            // Remove.
            btnTimer.onClick.Clear();
        }

        private void SplashEnd(object o)
        {
            GameEntry.FairyGUI.CloseView(ViewId);
        }

        public override void OnHide()
        {
            Timers.inst.Remove(SplashEnd);
            base.OnHide();
        }
    }
}
