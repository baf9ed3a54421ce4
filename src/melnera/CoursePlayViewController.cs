/*
 * Course play view whose init, listener and destroy overrides only forward to ViewControllerBase,
 * adding no behaviour of their own.
 */
using FairyGUI;

namespace melnera
{
    public class CoursePlayViewController : ViewControllerBase
    {
        public override void OnInit(System.Object userData)
        {
            base.OnInit(userData);
        }

        protected override void AddEventListener()
        {

            base.AddEventListener();
        }

        protected override void RemoveEventListener()
        {

            base.RemoveEventListener();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
