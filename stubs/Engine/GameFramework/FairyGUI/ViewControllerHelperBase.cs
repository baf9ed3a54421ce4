// Stand-in for UnityGameFramework.Runtime.ViewControllerHelperBase: the project hook that builds view controllers and manages UI packages.
using GameFramework.FairyGUI;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class ViewControllerHelperBase : MonoBehaviour
    {
        public abstract IViewController CreateViewController(int viewId, object userData);

        public abstract void ActivateViewController(IViewController viewController);

        public abstract void DeactivateViewController(IViewController viewController);

        public abstract string GetGroupName(int viewId);

        public abstract string GetViewName(int viewId);

        public abstract void AddPackage(string packageName);

        public abstract void RemovePackage(string packageName);

        public abstract void UnloadPackageAssets(string packageName);
    }
}
