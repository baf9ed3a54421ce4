// Stand-in for UnityGameFramework.Runtime.EventComponent: handlers by event id, Fire queued to the next Update, FireNow at once.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> m_Events = new Queue<KeyValuePair<object, GameEventArgs>>();

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            List<EventHandler<GameEventArgs>> handlers;
            if (!m_Handlers.TryGetValue(id, out handlers))
            {
                handlers = new List<EventHandler<GameEventArgs>>();
                m_Handlers.Add(id, handlers);
            }
            else if (handlers.Contains(handler))
            {
                throw new GameFrameworkException(Utility.Text.Format("Event '{0}' not allow duplicate handler.", id));
            }

            handlers.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            List<EventHandler<GameEventArgs>> handlers;
            if (!m_Handlers.TryGetValue(id, out handlers) || !handlers.Remove(handler))
            {
                throw new GameFrameworkException(Utility.Text.Format("Event '{0}' not exists specified handler.", id));
            }
        }

        // Queued: the handlers run in the next Update of this component.
        public void Fire(object sender, GameEventArgs e)
        {
            // GameFramework's Fire locks the event queue so other threads may call it; this stub's
            // queue has no lock.
            m_Events.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            List<EventHandler<GameEventArgs>> handlers;
            if (m_Handlers.TryGetValue(e.Id, out handlers))
            {
                foreach (EventHandler<GameEventArgs> handler in handlers.ToArray())
                {
                    // A handler unsubscribed by an earlier one is skipped.
                    if (handlers.Contains(handler))
                    {
                        handler(sender, e);
                    }
                }
            }
        }

        private void Update()
        {
            // Events fired while dispatching wait for the next frame.
            int count = m_Events.Count;
            for (int i = 0; i < count; i++)
            {
                KeyValuePair<object, GameEventArgs> pending = m_Events.Dequeue();
                // GameFramework returns each handled event's args to its reference pool afterward,
                // which this stub never does, so Clear is never called on them.
                FireNow(pending.Key, pending.Value);
            }
        }
    }
}
