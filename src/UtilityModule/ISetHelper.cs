/*
 * Declares a single method through which an implementer receives an IHelper.
 */
using GameFramework;
using UnityEngine;

namespace UtilityModule
{
    //一些公共方法
    public interface ISetHelper
    {
        void SetHelper(IHelper helper);
    }
}
