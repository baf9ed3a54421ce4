// Stand-in for GameFramework.UI.IGUIGroupHelper and UnityGameFramework.Runtime.GUIGroupHelperBase: the project hook that creates one UI group per group name.
using UnityEngine;

namespace GameFramework.UI
{
    public interface IGUIGroupHelper
    {
        void CreateGUIGroup(string name, int depth);
    }
}

namespace UnityGameFramework.Runtime
{
    public abstract class GUIGroupHelperBase : MonoBehaviour, GameFramework.UI.IGUIGroupHelper
    {
        public abstract void CreateGUIGroup(string name, int depth);
    }
}
