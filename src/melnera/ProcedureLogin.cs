/*
 * The login procedure. On entry with no saved Token it opens the Login view; otherwise it posts a
 * phone login for the saved PhoneNumber as a student identity. A successful login stores LoginData
 * in RoleDataService and requests cards info for its identityId, while a failed one opens the
 * Login view. Cards info with at least one entry opens SelectCourse with that list. An empty list
 * or a failed request switches orientation, and once that is done it closes views and windows and
 * opens HomePage.
 */
using UtilityModule;

namespace melnera
{
    public class ProcedureLogin : ProcedureBase
    {
        protected override void OnEnter(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            if (string.IsNullOrEmpty(GameEntry.Setting.GetString("Token")))
            {
                GameEntry.FairyGUI.OpenView(UIView.Login);
            }
            else
            {
                string phone = GameEntry.Setting.GetString("PhoneNumber");
                GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.PhoneLogin, PhoneLogin);
                GameEntry.webRequest.PostJson(WebUrlDefine.PhoneLogin, UtilityExtension.Pack(phone, (int)CSIdentifier.IdentifierStudent));
            }
            // Registered in both branches, so the cards info handler is in place before any Get
            // for it is issued.
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.GetCardsInfo, OnGetCardsInfo);
        }

        protected override void OnLeave(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner, bool isShutdown)
        {
            // Both handlers are removed on leave, so no response reaches this procedure after it
            // ends.
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.PhoneLogin);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.GetCardsInfo);
            base.OnLeave(procedureOwner, isShutdown);
        }

        private void OnGetCardsInfo(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                var cardsInfos = responseInfo.ToData<System.Collections.Generic.List<CardsInfo>>();
                if (cardsInfos.Count > 0)
                {
                    GameEntry.FairyGUI.CloseAllViews();
                    GameEntry.FairyGUI.CloseAllWindows();
                    GameEntry.FairyGUI.OpenView(UIView.SelectCourse, cardsInfos);
                    return;
                }
            }

            // The views are swapped inside the callback, which runs after the orientation switch
            // with false has finished.
            GameEntry.orientation.SwitchOrientation(false, () => {
                GameEntry.FairyGUI.CloseAllViews();
                GameEntry.FairyGUI.CloseAllWindows();
                GameEntry.FairyGUI.CloseView(UIView.Loading); // 销毁登录FairyGUI缓存
                GameEntry.FairyGUI.OpenView(UIView.HomePage); // 打开选课界面
            });
        }

        private void PhoneLogin(bool success, ResponseInfo respData, string url)
        {
            if (success)
            {
                RoleDataService roleDataService =  GameEntry.DataService.GetDataService<RoleDataService>();
                LoginData result = respData.ToData<LoginData>();
                roleDataService.SetLoginData(result);
                // The cards info request chains from a successful login and uses the identityId
                // just stored.
                GameEntry.webRequest.Get(WebUrlDefine.GetCardsInfo, UtilityExtension.Pack(result.identityId));
            }
            else
            {
                GameEntry.FairyGUI.OpenView(UIView.Login);
            }
        }
    }
}
