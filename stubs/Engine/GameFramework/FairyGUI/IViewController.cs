// Stand-in for GameFramework.FairyGUI.IViewController: what the view layer calls on an open view controller.
namespace GameFramework.FairyGUI
{
    public interface IViewController
    {
        string GroupName
        {
            get;
        }

        bool IsLocked
        {
            get;
        }

        void OnInit(object userData);

        void OnOpen(bool animated);

        void OnClose(bool animated);

        void OnUpdate(float elapseSeconds, float realElapseSeconds);

        void ShowView();

        void HideView();
    }
}
