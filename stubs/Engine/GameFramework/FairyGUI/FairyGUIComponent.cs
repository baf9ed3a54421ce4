// Stand-in for UnityGameFramework.Runtime.FairyGUIComponent: opens, stacks, updates and closes FairyGUI view controllers by view id.
using System.Collections.Generic;
using GameFramework.FairyGUI;
using GameFramework.UI;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class FairyGUIComponent : GameFrameworkComponent
    {
        private const string WindowGroupName = "Window";

        private readonly Dictionary<int, IViewController> m_Controllers = new Dictionary<int, IViewController>();
        private readonly List<IViewController> m_OpenOrder = new List<IViewController>();
        private readonly Dictionary<IViewController, IViewController> m_HiddenByLocked = new Dictionary<IViewController, IViewController>();
        private ViewControllerHelperBase m_ViewControllerHelper;
        private IGUIGroupHelper m_GUIGroupHelper;

        // Set by the host before the object is activated: helper type names and the groups, bottom first.
        public string ViewControllerHelperTypeName
        {
            get;
            set;
        }

        public string GUIGroupHelperTypeName
        {
            get;
            set;
        }

        public string[] GUIGroupNames
        {
            get;
            set;
        }

        protected override void Awake()
        {
            base.Awake();
            m_ViewControllerHelper = CreateHelper<ViewControllerHelperBase>(ViewControllerHelperTypeName);
            m_GUIGroupHelper = CreateHelper<GUIGroupHelperBase>(GUIGroupHelperTypeName);
            string[] groupNames = GUIGroupNames ?? new string[0];
            for (int i = 0; i < groupNames.Length; i++)
            {
                m_GUIGroupHelper.CreateGUIGroup(groupNames[i], i);
            }
        }

        private void Update()
        {
            foreach (IViewController viewController in m_OpenOrder.ToArray())
            {
                if (m_OpenOrder.Contains(viewController))
                {
                    viewController.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        // A second open of an open id only shows the existing view again; a locked view hides the top view of its group.
        public void OpenView(int viewId, object userData = null, bool animated = false)
        {
            IViewController viewController;
            if (m_Controllers.TryGetValue(viewId, out viewController))
            {
                m_ViewControllerHelper.ActivateViewController(viewController);
                return;
            }

            viewController = m_ViewControllerHelper.CreateViewController(viewId, userData);
            IViewController under = m_OpenOrder.FindLast(v => v.GroupName == viewController.GroupName);
            m_Controllers.Add(viewId, viewController);
            m_OpenOrder.Add(viewController);
            viewController.OnInit(userData);
            if (viewController.IsLocked && under != null && m_OpenOrder.Contains(under))
            {
                under.HideView();
                m_HiddenByLocked[viewController] = under;
            }
            viewController.OnOpen(animated);
        }

        public void CloseView(int viewId, bool animated = false)
        {
            IViewController viewController;
            if (!m_Controllers.TryGetValue(viewId, out viewController))
            {
                return;
            }

            IViewController revealed = Forget(viewId, viewController);
            viewController.OnClose(animated);
            if (revealed != null && m_OpenOrder.Contains(revealed))
            {
                revealed.ShowView();
            }
        }

        public void CloseAllViews()
        {
            CloseAll(false);
        }

        public void CloseAllWindows()
        {
            CloseAll(true);
        }

        public IViewController GetViewController(int viewId)
        {
            IViewController viewController;
            return m_Controllers.TryGetValue(viewId, out viewController) ? viewController : null;
        }

        public bool HasViewController(int viewId)
        {
            return m_Controllers.ContainsKey(viewId);
        }

        public void AddPackage(string packageName)
        {
            m_ViewControllerHelper.AddPackage(packageName);
        }

        public void RemovePackage(string packageName)
        {
            m_ViewControllerHelper.RemovePackage(packageName);
        }

        public void UnloadPackageAssets(string packageName)
        {
            m_ViewControllerHelper.UnloadPackageAssets(packageName);
        }

        // Closes, top first and without animation, every open window (Window group) or every open view (other groups).
        private void CloseAll(bool windows)
        {
            List<KeyValuePair<int, IViewController>> closing = new List<KeyValuePair<int, IViewController>>();
            foreach (KeyValuePair<int, IViewController> pair in m_Controllers)
            {
                if ((pair.Value.GroupName == WindowGroupName) == windows)
                {
                    closing.Add(pair);
                }
            }
            closing.Sort((a, b) => m_OpenOrder.IndexOf(b.Value).CompareTo(m_OpenOrder.IndexOf(a.Value)));
            foreach (KeyValuePair<int, IViewController> pair in closing)
            {
                if (m_Controllers.TryGetValue(pair.Key, out IViewController current) && current == pair.Value)
                {
                    Forget(pair.Key, pair.Value);
                    m_ViewControllerHelper.DeactivateViewController(pair.Value);
                }
            }
        }

        // Drops the controller and returns the view its closing reveals, if any; a locked view above it takes over what it hid.
        private IViewController Forget(int viewId, IViewController viewController)
        {
            m_Controllers.Remove(viewId);
            m_OpenOrder.Remove(viewController);
            IViewController hidden;
            m_HiddenByLocked.TryGetValue(viewController, out hidden);
            m_HiddenByLocked.Remove(viewController);
            foreach (KeyValuePair<IViewController, IViewController> pair in m_HiddenByLocked)
            {
                if (pair.Value == viewController)
                {
                    if (hidden != null)
                    {
                        m_HiddenByLocked[pair.Key] = hidden;
                    }
                    else
                    {
                        m_HiddenByLocked.Remove(pair.Key);
                    }
                    return null;
                }
            }
            return hidden;
        }
    }
}
