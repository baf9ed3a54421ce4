/*
 * Entity logic for effects whose init, show and hide steps only call the base EntityLogic versions
 * and add no behaviour of their own.
 */
using GameFramework;
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class EffectLogic : EntityLogic
    {
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
        }
    }
}
