/*
 * Lets code outside MonoBehaviours run coroutines by starting them on this component.
 */
using UnityEngine;
using System.Collections;
using UtilityModule;

namespace UtilityModuleRuntime
{
    public class DefaultModuleHelper : MonoBehaviour, IModuleHelper
    {
        public void Coroutine(IEnumerator routine)
        {
            StartCoroutine(routine);
		}
    }
}
