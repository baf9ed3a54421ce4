/*
 * A Game Framework GUI group helper that creates each group as an empty FairyGUI GComponent under
 * GRoot, using the group name for both its name and its game object name.
 */
using UnityEngine;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using GameFramework.UI;
using UnityGameFramework.Runtime;

namespace melnera
{
    [AddComponentMenu("Game Framework/GUI Group")]
    public class DefaultGUIGroupHelper : GUIGroupHelperBase
    {
        public override void CreateGUIGroup(string name, int depth)
        {
            FairyGUI.GComponent component = new FairyGUI.GComponent();
            component.name = component.gameObjectName = name;
            FairyGUI.GRoot.inst.AddChild(component);
        }
    }
}
