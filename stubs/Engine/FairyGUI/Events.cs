// Stand-in for FairyGUI's event system: EventDispatcher, EventListener and EventContext, with bubbling.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    public class EventContext
    {
        public EventDispatcher sender { get; internal set; }
        public object initiator { get; internal set; }
        public object data;
        internal bool m_Stopped;

        public bool isPropagationStopped
        {
            get { return m_Stopped; }
        }

        public void StopPropagation()
        {
            m_Stopped = true;
        }
    }

    public class EventListener
    {
        private readonly EventDispatcher m_Owner;
        private readonly string m_Type;
        // Capture callbacks belong to the object itself (button toggling, list item clicks); Set and Clear keep them.
        private readonly List<Delegate> m_Capture = new List<Delegate>();
        private readonly List<Delegate> m_Callbacks = new List<Delegate>();

        public EventListener(EventDispatcher owner, string type)
        {
            m_Owner = owner;
            m_Type = type;
        }

        public void Add(EventCallback0 callback)
        {
            AddTo(m_Callbacks, callback);
        }

        public void Add(EventCallback1 callback)
        {
            AddTo(m_Callbacks, callback);
        }

        public void Remove(EventCallback0 callback)
        {
            m_Callbacks.Remove(callback);
        }

        public void Remove(EventCallback1 callback)
        {
            m_Callbacks.Remove(callback);
        }

        public void Set(EventCallback0 callback)
        {
            m_Callbacks.Clear();
            Add(callback);
        }

        public void Set(EventCallback1 callback)
        {
            m_Callbacks.Clear();
            Add(callback);
        }

        public void Clear()
        {
            m_Callbacks.Clear();
        }

        internal void AddCapture(EventCallback1 callback)
        {
            AddTo(m_Capture, callback);
        }

        internal void RemoveCapture(EventCallback1 callback)
        {
            m_Capture.Remove(callback);
        }

        // Fires on the owner only.
        public bool Call()
        {
            return Call(null);
        }

        public bool Call(object data)
        {
            EventContext context = new EventContext();
            context.initiator = m_Owner;
            context.data = data;
            Invoke(context);
            return context.isPropagationStopped;
        }

        // Fires on the owner, then on each parent, until a callback stops propagation.
        public bool BubbleCall()
        {
            return BubbleCall(null);
        }

        public bool BubbleCall(object data)
        {
            return m_Owner.BubbleEvent(m_Type, data);
        }

        internal void Invoke(EventContext context)
        {
            if (m_Callbacks.Count == 0 && m_Capture.Count == 0)
            {
                return;
            }
            context.sender = m_Owner;
            // Each object's capture callbacks run just before its own ordinary callbacks as the
            // event bubbles up; in FairyGUI the capture callbacks of the whole chain run first,
            // from the root down to the initiator, before any bubble callback.
            List<Delegate> all = new List<Delegate>(m_Capture);
            all.AddRange(m_Callbacks);
            foreach (Delegate d in all)
            {
                EventCallback1 c1 = d as EventCallback1;
                if (c1 != null)
                {
                    c1(context);
                }
                else
                {
                    ((EventCallback0)d)();
                }
            }
        }

        private static void AddTo(List<Delegate> list, Delegate callback)
        {
            if (callback != null && !list.Contains(callback))
            {
                list.Add(callback);
            }
        }
    }

    public class EventDispatcher
    {
        private Dictionary<string, EventListener> m_Listeners;

        internal EventListener GetListener(string type)
        {
            if (m_Listeners == null)
            {
                m_Listeners = new Dictionary<string, EventListener>();
            }
            EventListener listener;
            if (!m_Listeners.TryGetValue(type, out listener))
            {
                listener = new EventListener(this, type);
                m_Listeners[type] = listener;
            }
            return listener;
        }

        internal virtual EventDispatcher bubbleParent
        {
            get { return null; }
        }

        internal bool BubbleEvent(string type, object data)
        {
            EventContext context = new EventContext();
            context.initiator = this;
            context.data = data;
            for (EventDispatcher d = this; d != null && !context.m_Stopped; d = d.bubbleParent)
            {
                if (d.m_Listeners != null && d.m_Listeners.ContainsKey(type))
                {
                    d.m_Listeners[type].Invoke(context);
                }
            }
            return context.m_Stopped;
        }

        public void RemoveEventListeners()
        {
            m_Listeners = null;
        }
    }
}
