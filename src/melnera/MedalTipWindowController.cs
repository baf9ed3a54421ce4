/*
 * Shows a medal's icon in a tip window. The window's parameter must be a WindowParams whose Params
 * is a MedalInfo, as MedalViewController sends for locked medals. Both buttons close it.
 */
namespace melnera
{
    using FairyGUI;

    /// <summary>
    /// 解锁勋章
    /// </summary>
    public partial class MedalTipWindowController : WindowControllerBase
    {
        private GButton ui_IgnoreBtn;
        private GButton ui_CloseBtn;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            // A parameter of another type, or a missing MedalInfo, makes info null and throws on
            // the next line.
            var info = (userData as WindowParams).Params as MedalInfo;
            // The icon name is resolved inside HomePagePackage.
            View.icon = UIPackage.GetItemURL("HomePagePackage", info.icon);

            ui_IgnoreBtn = View.GetChild("IgnoreBtn").asButton;
            ui_CloseBtn = View.GetChild("CloseBtn").asButton;
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_IgnoreBtn.onClick.Add(Close);
            ui_CloseBtn.onClick.Add(Close);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            ui_IgnoreBtn.onClick.Remove(Close);
            ui_CloseBtn.onClick.Remove(Close);
        }
    }
}
