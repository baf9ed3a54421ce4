/*
 * Background view controller that keeps the base initialization unchanged.
 */
namespace melnera
{
    public class AppBgViewController : ViewControllerBase
    {
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
        }
    }
}
