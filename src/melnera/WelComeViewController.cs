/*
 * Shows a welcome screen with a downloaded image for two seconds, then moves on to the in-class
 * main view. OnInit expects userData as an object array holding a CourseDetailsData and an int. It
 * requests the image URL, starts a one-shot two-second timer and, when the int is 0, posts a
 * start-lesson request for the logged-in student. Either the timer or the timer button ends the
 * screen through SplashEnd, which closes this view and the course details and home views and opens
 * BeInClassMain with the same userData.
 */
using FairyGUI;
using UnityEngine;
using UtilityModule;

namespace melnera
{
    public class WelComeViewController : ViewControllerBase
    {
        private GLoader loader;
        private GButton btnTimer;
        private object data;

        

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            data = userData;
           
            loader = View.GetChild("loader").asLoader;
            btnTimer = View.GetChild("timer").asButton;


            GameEntry.webRequest.Get(WebUrlDefine.WelCome, null);
            
            // userData is the timer's argument, so SplashEnd passes it on unchanged to
            // BeInClassMain.
            Timers.inst.Add(2f, 1, new TimerCallback(SplashEnd), userData);

           
            object[] param = userData as object[];
            CourseDetailsData courseDetailsData = param[0] as CourseDetailsData;
            if ((int)param[1] == 0) {
                int stuId = GameEntry.DataService.GetDataService<RoleDataService>().loginData.identityId;
                GameEntry.webRequest.PostJson(WebUrlDefine.StartLesson, new { stuId = stuId, lessonId = courseDetailsData.lessonId });
                GameEntry.webRequest.SignLoading(WebUrlDefine.StartLesson, UIView.BeInClassMain);
            }

            GameEntry.webRequest.Show4GNetTip("CarrierDataNetworkTip");
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();

            btnTimer.onClick.Add(() => {
                OnHide();
            });

       
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.WelCome, (bool isSuccess, ResponseInfo responseinfo,string str) => 
            {
                
                if (isSuccess)
                {
                    // The reply's data is used as the image address; the texture goes into the
                    // loader once downloaded.
                    GameEntry.webRequest.DownLoadTexture(responseinfo.data.ToString(), LoadTexture);
                    
                }
                
            });

        }


        private void LoadTexture(Texture2D texture)
        {
            loader.SetWebTexture(texture);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();

            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.WelCome);

            // The downloaded texture is unloaded before the loader is disposed.
            GameEntry.webRequest.UnLoadTexture(loader.GetWebTexture());
            loader.Dispose();
            loader = null;
            btnTimer.onClick.Clear();
        }


        private void SplashEnd(object o)
        {
            GameEntry.FairyGUI.CloseView(ViewId, true);
            GameEntry.FairyGUI.CloseView(UIView.CourseDetial, true);
            GameEntry.FairyGUI.CloseView(UIView.HomePage, true);
            GameEntry.FairyGUI.OpenView(UIView.BeInClassMain, o);
        }

        public override void OnHide()
        {
            SplashEnd(data);
            // The timer is removed after SplashEnd has run, so pressing the button does not lead
            // to a second call from the timer.
            Timers.inst.Remove(new TimerCallback(SplashEnd));
            base.OnHide();
        }
    }
}
