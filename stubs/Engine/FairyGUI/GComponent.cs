// Stand-in for FairyGUI.GComponent, GRoot, Stage, Controller and Transition: the UI tree and its state machines.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public class GComponent : GObject
    {
        private readonly List<GObject> m_Children = new List<GObject>();
        private readonly List<Controller> m_Controllers = new List<Controller>();
        private readonly List<Transition> m_Transitions = new List<Transition>();

        public bool fairyBatching;
        public ScrollPane scrollPane { get; internal set; }

        public int numChildren
        {
            get { return m_Children.Count; }
        }

        public List<Controller> Controllers
        {
            get { return m_Controllers; }
        }

        public GObject AddChild(GObject child)
        {
            return AddChildAt(child, m_Children.Count);
        }

        public virtual GObject AddChildAt(GObject child, int index)
        {
            if (child.parent == this)
            {
                SetChildIndex(child, index);
                return child;
            }
            child.RemoveFromParent();
            child.parent = this;
            // An index past the end appends the child in this stub; FairyGUI's AddChildAt throws
            // for an index outside 0..numChildren.
            m_Children.Insert(Math.Min(index, m_Children.Count), child);
            return child;
        }

        public GObject RemoveChild(GObject child)
        {
            return RemoveChild(child, false);
        }

        public GObject RemoveChild(GObject child, bool dispose)
        {
            int i = m_Children.IndexOf(child);
            if (i >= 0)
            {
                RemoveChildAt(i, dispose);
            }
            return child;
        }

        public virtual GObject RemoveChildAt(int index, bool dispose)
        {
            GObject child = m_Children[index];
            m_Children.RemoveAt(index);
            child.parent = null;
            if (dispose)
            {
                child.Dispose();
            }
            return child;
        }

        public GObject GetChildAt(int index)
        {
            return m_Children[index];
        }

        public GObject GetChild(string childName)
        {
            foreach (GObject child in m_Children)
            {
                if (child.name == childName)
                {
                    return child;
                }
            }
            return null;
        }

        // A path of child names joined by dots, e.g. "Teacher.head.Head".
        public GObject GetChildByPath(string path)
        {
            GObject obj = this;
            foreach (string part in path.Split('.'))
            {
                GComponent com = obj as GComponent;
                obj = com != null ? com.GetChild(part) : null;
                if (obj == null)
                {
                    return null;
                }
            }
            return obj;
        }

        public int GetChildIndex(GObject child)
        {
            return m_Children.IndexOf(child);
        }

        public void SetChildIndex(GObject child, int index)
        {
            int old = m_Children.IndexOf(child);
            if (old < 0)
            {
                throw new ArgumentException("Not a child of this container");
            }
            m_Children.RemoveAt(old);
            m_Children.Insert(Math.Max(0, Math.Min(index, m_Children.Count)), child);
        }

        // Puts the child just before the one now at index, from whichever side it comes.
        public void SetChildIndexBefore(GObject child, int index)
        {
            SetChildIndex(child, m_Children.IndexOf(child) < index ? index - 1 : index);
        }

        public Controller GetController(string controllerName)
        {
            return m_Controllers.Find(c => c.name == controllerName);
        }

        public Controller GetControllerAt(int index)
        {
            return m_Controllers[index];
        }

        internal void AddController(Controller controller)
        {
            controller.parent = this;
            m_Controllers.Add(controller);
        }

        public Transition GetTransition(string transitionName)
        {
            return m_Transitions.Find(t => t.name == transitionName);
        }

        public Transition GetTransitionAt(int index)
        {
            return m_Transitions[index];
        }

        internal void AddTransition(Transition transition)
        {
            m_Transitions.Add(transition);
        }

        // Called once the children, controllers and transitions of a package component are built.
        public virtual void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
        }

        // Called every frame while the component is on the stage.
        protected virtual void OnUpdate()
        {
        }

        internal void UpdateTree()
        {
            OnUpdate();
            foreach (GObject child in m_Children.ToArray())
            {
                GComponent com = child as GComponent;
                if (com != null && com.parent == this)
                {
                    com.UpdateTree();
                }
            }
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            foreach (Transition t in m_Transitions)
            {
                t.Stop();
            }
            base.Dispose();
            foreach (GObject child in m_Children.ToArray())
            {
                child.Dispose();
            }
        }
    }

    public class GRoot : GComponent
    {
        private static GRoot s_Inst;

        public float soundVolume = 1f;

        public static GRoot inst
        {
            get
            {
                if (s_Inst == null)
                {
                    s_Inst = new GRoot();
                    s_Inst.name = "GRoot";
                    s_Inst.SetSize(Screen.width, Screen.height);
                    _ = Stage.inst;
                }
                return s_Inst;
            }
        }
    }

    // The stage: its GameObject carries the engine that ticks timers, tweens and component updates.
    public class Stage
    {
        private static Stage s_Inst;

        public GameObject gameObject { get; private set; }

        public static Stage inst
        {
            get
            {
                if (s_Inst == null)
                {
                    s_Inst = new Stage();
                    s_Inst.gameObject = new GameObject("Stage");
                    s_Inst.gameObject.AddComponent<StageEngine>();
                }
                return s_Inst;
            }
        }
    }

    internal class StageEngine : MonoBehaviour
    {
        private void Update()
        {
            GRoot root = GRoot.inst;
            if (root.width != Screen.width || root.height != Screen.height)
            {
                root.SetSize(Screen.width, Screen.height);
            }
            Timers.inst.Update(Time.deltaTime);
            GTween.Update(Time.deltaTime);
            root.UpdateTree();
        }
    }

    public class Controller : EventDispatcher
    {
        private int m_SelectedIndex;
        private readonly List<string> m_PageNames = new List<string>();

        public string name;

        public GComponent parent { get; internal set; }

        internal Controller(string controllerName, string[] pageNames, int selected)
        {
            name = controllerName;
            m_PageNames.AddRange(pageNames);
            m_SelectedIndex = selected;
        }

        public EventListener onChanged
        {
            get { return GetListener("onChanged"); }
        }

        public int pageCount
        {
            get { return m_PageNames.Count; }
        }

        public int selectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                if (m_SelectedIndex != value)
                {
                    // Only the index is stored and onChanged fired in this stub; FairyGUI's
                    // Controller also applies the new page to the gears and controller actions of
                    // its parent component.
                    SetSelectedIndex(value);
                    onChanged.Call();
                }
            }
        }

        // Like selectedIndex but without onChanged.
        public void SetSelectedIndex(int value)
        {
            if (value < -1 || value >= m_PageNames.Count)
            {
                throw new IndexOutOfRangeException("Controller " + name + " has no page " + value);
            }
            m_SelectedIndex = value;
        }

        public string selectedPage
        {
            get { return m_SelectedIndex >= 0 ? m_PageNames[m_SelectedIndex] : null; }
            set { selectedIndex = Math.Max(0, m_PageNames.IndexOf(value)); }
        }

    }

    public delegate void PlayCompleteCallback();

    // A transition plays for its description's duration (times repeat it; -1 loops) and then calls back.
    public class Transition
    {
        private PlayCompleteCallback m_OnComplete;
        private GTweener m_Clock;

        public string name { get; private set; }
        public float duration { get; private set; }
        public bool playing { get; private set; }

        internal Transition(string transitionName, float durationSeconds)
        {
            name = transitionName;
            duration = durationSeconds;
        }

        public void Play()
        {
            Play(1, 0, null);
        }

        public void Play(PlayCompleteCallback onComplete)
        {
            Play(1, 0, onComplete);
        }

        public void Play(int times, float delay, PlayCompleteCallback onComplete)
        {
            Stop();
            playing = true;
            m_OnComplete = onComplete;
            // Only a timer runs here and no child property moves, while FairyGUI's Transition
            // tweens the items of its description over that time.
            float total = times < 0 ? float.PositiveInfinity : duration * Math.Max(times, 1);
            m_Clock = GTween.To(0f, 1f, total).SetDelay(delay).OnComplete(Complete);
        }

        public void Stop()
        {
            Stop(true, false);
        }

        /// <summary>
        /// setToComplete is ignored in this stub; in FairyGUI it sets the items of a stopped
        /// transition to their end values.
        /// </summary>
        public void Stop(bool setToComplete, bool processCallback)
        {
            if (!playing)
            {
                return;
            }
            m_Clock.Kill();
            if (processCallback)
            {
                Complete();
            }
            else
            {
                playing = false;
                m_OnComplete = null;
            }
        }

        private void Complete()
        {
            playing = false;
            PlayCompleteCallback callback = m_OnComplete;
            m_OnComplete = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
