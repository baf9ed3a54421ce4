/*
 * Runs a loading screen made of two half-screen door panels, a center piece and a progress bar.
 * OnInit sizes the panels to the root, starts them closed, and chooses controller pages from the
 * LoadingType passed as user data; if the state page is 0 afterwards, it shows a random tip from a
 * data-table row. Callers then feed progress and play ShowCloseDoorEffect or ShowOpenDoorEffect.
 * The open effect closes the view itself when its tween ends.
 */
using FairyGUI;
using GameFramework;
using System;

namespace melnera
{
    public class SceneLoadingViewController : ViewControllerBase
    {
        #region Fields
        GSlider ui_LoadingPG;
        GComponent ui_TopImg;
        GComponent ui_BottomImg;
        Controller ui_StateCtrl;
        GComponent ui_CenterComp;

        #endregion

        #region Methods

        public override void OnInit(object userData)
        {
            base.OnInit(userData);

            GComponent defaultComp = View.GetChild("Comp_Default").asCom;
            ui_LoadingPG = defaultComp.GetChild("PB_Loading").asSlider;
            // With max 1, the double overload takes a fraction; for example, 0.25 fills a quarter.
            ui_LoadingPG.max = 1;
            ui_LoadingPG.value = 0;
            ui_StateCtrl = View.GetController("Ctrl_State");

            ui_TopImg = View.GetChild("Comp_Top").asCom;
            ui_TopImg.width = GRoot.inst.width;
            ui_TopImg.height = GRoot.inst.height / 2;
            ui_BottomImg = View.GetChild("Comp_Bottom").asCom;
            ui_BottomImg.width = GRoot.inst.width;
            ui_BottomImg.height = GRoot.inst.height / 2;
            // The top panel covers y 0 to half height and the bottom panel covers half height to
            // the bottom, so the screen starts fully covered.
            ui_TopImg.y = 0;
            ui_BottomImg.y = GRoot.inst.height / 2;
            ui_CenterComp = View.GetChild("Comp_Center").asCom;
            ui_CenterComp.visible = true;


            // With null user data no page is changed here.
            if (userData != null)
            {
                FairyGUI.Controller SceneCtrl = defaultComp.GetController("Ctrl_Scene");
                switch ((LoadingType)userData)
                {
                    case LoadingType.phoneLogin:
                        SceneCtrl.SetSelectedIndex(3);
                        break;
                    case LoadingType.usetTypeChoose:
                        SceneCtrl.SetSelectedIndex(5);
                        break;
                    case LoadingType.goOutStore:
                        SceneCtrl.SetSelectedIndex(4);
                        break;
                    // These two types pick a state page and leave the scene page unchanged.
                    case LoadingType.unity:
                    case LoadingType.secondChoose:
                        ui_StateCtrl.SetSelectedIndex(1);
                        break;
                    case LoadingType.gotoBuild:
                        SceneCtrl.SetSelectedIndex(1);
                        break;
                    case LoadingType.turnFirst:
                        ui_StateCtrl.SetSelectedIndex(2);
                        break;
                    default:
                        ui_StateCtrl.SetSelectedIndex(0);
                        SceneCtrl.SetSelectedIndex(0);
                        break;
                }
            }
            if (ui_StateCtrl.selectedIndex == 0)
            {
                DRRichText dRConfig = GameEntry.DataTable.GetDataTable<DRRichText>().GetDataRow(50115001);
                // The content is split on '|'; for example, "a|b|c" gives three tips, and a random
                // index from 0 to the count minus one picks one.
                string[] strs = dRConfig.Content.Split('|');
                int index = Utility.Random.GetRandom(strs.Length);
                defaultComp.GetChild("TF_Tips").asTextField.text = strs[index];
            }
        }

        public void RefreshProgress(double value)
        {
            ui_LoadingPG.value = value;
        }

        public void RefreshProgress(int value, int total)
        {
            // Replaces the max of 1; for example, 3 of 12 fills a quarter, and later calls to the
            // double overload then measure against 12.
            ui_LoadingPG.max = total;
            ui_LoadingPG.value = value;
        }

        public override void OnDestroy()
        {
            ui_LoadingPG = null;
            ui_TopImg = null;
            ui_BottomImg = null;
            ui_StateCtrl = null;
            ui_CenterComp = null;
            base.OnDestroy();
        }

        public void ShowCloseDoorEffect( FairyGUI.GTweenCallback completeCallback = null)
        {
            ui_StateCtrl.SetSelectedIndex(1);
            // Each panel slides back to its closed position over one second. Only the bottom tween
            // carries the callback, and the center piece reappears after the callback returns.
            ui_TopImg.TweenMoveY(0, 1).SetEase(EaseType.SineOut);
            ui_BottomImg.TweenMoveY(GRoot.inst.height / 2, 1).SetEase(EaseType.SineOut).OnComplete(()=> {
				if (completeCallback != null)
                {
                    completeCallback();
                }
				ui_CenterComp.visible = true;
            });
        }

        public void ShowOpenDoorEffect(FairyGUI.GTweenCallback completeCallback = null)
        {
            ui_StateCtrl.SetSelectedIndex(1);
            ui_CenterComp.visible = false;
            // The top panel moves up by its own height and the bottom panel moves to the screen
            // height, which puts both off screen.
            ui_TopImg.TweenMoveY(-ui_TopImg.height, 1).SetEase(EaseType.SineOut);
            ui_BottomImg.TweenMoveY(GRoot.inst.height, 1).SetEase(EaseType.SineOut).OnComplete(()=>
            {
                if (completeCallback != null)
                {
                    completeCallback();
                }
                GameEntry.FairyGUI.CloseView(UIView.SceneLoading, true);
            });

        }
        #endregion
    }

}
