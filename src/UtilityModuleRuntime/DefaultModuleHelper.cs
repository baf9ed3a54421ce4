using UnityEngine;
using System.Collections;
using UtilityModule;

namespace UtilityModuleRuntime
{
    public class DefaultModuleHelper : MonoBehaviour, IModuleHelper
    {
        public void Coroutine(IEnumerator aciton)
        {
            // These coroutines stop if this component's GameObject is disabled or destroyed.
            StartCoroutine(aciton);
		}
    }
}
