// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: the object model, its life cycle and the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId = 1;
        internal bool m_Destroyed;
        private string m_Name = string.Empty;
        private int m_InstanceId = s_NextId++;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !EngineHost.s_PendingDestroy.Contains(obj))
            {
                EngineHost.s_PendingDestroy.Add(obj);
            }
        }

        public static void Destroy(Object obj, float t)
        {
            if (t <= 0f)
            {
                Destroy(obj);
                return;
            }
            float at = Time.time + t;
            Action poll = null;
            poll = () =>
            {
                if (Time.time >= at)
                {
                    EngineHost.s_MainThreadPolls.Remove(poll);
                    Destroy(obj);
                }
            };
            EngineHost.s_MainThreadPolls.Add(poll);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree(true);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // to destroy a Transform and logs an error instead.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                c.DestroyComponent();
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.OnObjectDestroyed();
                obj.m_Destroyed = true;
            }
        }

        internal virtual void OnObjectDestroyed()
        {
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original);
        }

        private static Object Clone(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This is a shallow copy, so list, array and other reference fields stay shared
                // with the original. Unity's Instantiate copies the serialized data, so those
                // fields get their own copies there.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_InstanceId = s_NextId++;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = source.CloneTree(map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component c && !(c is Transform))
                {
                    CopyFields((Component)pair.Key, c, map);
                }
            }
            root.transform.localPosition = source.transform.localPosition;
            root.transform.localRotation = source.transform.localRotation;
            root.transform.localScale = source.transform.localScale;
            root.SetActive(source.activeSelf);
            return map[original];
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                // This copies every instance field, public or private, serialized or not,
                // remapping references into the cloned tree. Unity's Instantiate copies only
                // serialized fields, and other fields keep their default values in the clone.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    field.SetValue(to, value);
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).m_Enabled = b.m_Enabled;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_DontDestroyOnLoad;
        private bool m_ActiveSelf;
        private readonly Transform m_Transform;

        /// <summary>
        /// This is a plain field, so any int is kept. Unity's layer property accepts only values
        /// from 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineHost.s_GameObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                ActivateTree();
            }
            else if (was && !now)
            {
                DeactivateTree();
            }
        }

        internal void ActivateTree()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!c.m_Destroyed && activeInHierarchy)
                {
                    c.OnHierarchyActive();
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.ActivateTree();
                }
            }
        }

        internal void DeactivateTree()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!c.m_Destroyed)
                {
                    c.OnHierarchyInactive();
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.DeactivateTree();
                }
            }
        }

        internal void DestroyTree(bool detach)
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                DeactivateTree();
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.DestroyTree(false);
            }
            foreach (Component c in m_Components.ToArray())
            {
                c.DestroyComponent();
            }
            if (detach && m_Transform.m_Parent != null)
            {
                m_Transform.m_Parent.m_Children.Remove(m_Transform);
            }
            m_Destroyed = true;
            EngineHost.s_GameObjects.Remove(this);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(name, false);
            clone.layer = layer;
            map[this] = clone;
            map[m_Transform] = clone.m_Transform;
            foreach (Component c in m_Components)
            {
                if (!(c is Transform))
                {
                    map[c] = clone.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                GameObject childClone = child.gameObject.CloneTree(map);
                childClone.m_Transform.SetParent(clone.m_Transform, false);
                childClone.m_Transform.localPosition = child.localPosition;
                childClone.m_Transform.localRotation = child.localRotation;
                childClone.m_Transform.localScale = child.localScale;
                childClone.m_ActiveSelf = child.gameObject.m_ActiveSelf;
            }
            return clone;
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineHost.s_Behaviours.Add(b);
            }
            if (activeInHierarchy)
            {
                c.OnHierarchyActive();
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        // Finds an active object by name, or by a path of names joined with '/' from a root object.
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/', 1);
            if (slash > 0)
            {
                // The first path segment is matched against any active object of that name, at any
                // depth. In Unity, a path that starts with '/' is searched from root objects only.
                GameObject root = Find(name.Substring(0, slash).TrimStart('/'));
                Transform found = root != null ? root.transform.Find(name.Substring(slash + 1)) : null;
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            foreach (GameObject go in EngineHost.s_GameObjects.ToArray())
            {
                if (go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        // Calls the named method (public or not) with the value on every MonoBehaviour of the object.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Destroyed)
                {
                    received |= b.CallMessage(methodName, value, true);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        internal virtual void OnHierarchyActive()
        {
        }

        internal virtual void OnHierarchyInactive()
        {
        }

        internal virtual void DestroyComponent()
        {
            m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                OnEnabledChanged();
            }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal bool m_Awoken;
        internal bool m_Started;
        private bool m_Live;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal bool IsRunnable
        {
            get { return m_Awoken && m_Live && !m_Destroyed; }
        }

        internal override void OnHierarchyActive()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                CallMessage("Awake");
            }
            if (m_Enabled && !m_Live && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_Live = true;
                CallMessage("OnEnable");
            }
        }

        internal override void OnHierarchyInactive()
        {
            StopAllCoroutines();
            if (m_Live)
            {
                m_Live = false;
                CallMessage("OnDisable");
            }
        }

        internal override void OnEnabledChanged()
        {
            if (!m_Awoken || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (m_Enabled && !m_Live)
            {
                m_Live = true;
                CallMessage("OnEnable");
            }
            else if (!m_Enabled && m_Live)
            {
                m_Live = false;
                CallMessage("OnDisable");
            }
        }

        internal override void DestroyComponent()
        {
            if (m_Destroyed)
            {
                return;
            }
            StopAllCoroutines();
            if (m_Live)
            {
                m_Live = false;
                CallMessage("OnDisable");
            }
            if (m_Awoken)
            {
                CallMessage("OnDestroy");
            }
            m_Destroyed = true;
            EngineHost.s_Behaviours.Remove(this);
        }

        internal bool CallMessage(string methodName, object value = null, bool withArgument = false)
        {
            MethodInfo method = FindMethod(GetType(), methodName, withArgument && value != null ? value.GetType() : null, withArgument);
            if (method == null)
            {
                return false;
            }
            try
            {
                object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
                object result = method.Invoke(this, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName, Type argType, bool withArgument)
        {
            string key = type.FullName + ":" + methodName + ":" + withArgument + ":" + argType;
            if (s_Methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (withArgument && ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))))
                    {
                        found = m;
                        if (ps.Length == 1 || !withArgument)
                        {
                            break;
                        }
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && m_Coroutines.Remove(routine))
            {
                routine.Finish();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_Root == routine)
                {
                    StopCoroutine(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                StopCoroutine(c);
            }
        }

        internal void StepCoroutines(bool endOfFrame)
        {
            if (m_Destroyed || m_Coroutines.Count == 0 || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (!c.m_Done && c.IsReady(endOfFrame))
                {
                    c.Advance();
                }
            }
        }
    }
}
