// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Completion here is only the isDone flag that Complete sets. This stub has none of Unity's
    /// progress, priority, allowSceneActivation or completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        // Marks the operation done; always called on the main thread.
        internal void Complete()
        {
            m_IsDone = true;
        }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly IEnumerator m_Root;
        private object m_Wait;
        private float m_WaitUntil;
        private int m_LastFrame = -1;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || m_LastFrame == Time.frameCount)
            {
                return false;
            }
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= m_WaitUntil;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine c:
                    return c.m_Done;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            m_LastFrame = Time.frameCount;
            m_Wait = null;
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine c && c.m_Done)
                {
                    continue;
                }
                if (current is WaitForSeconds w)
                {
                    m_WaitUntil = Time.time + w.m_Seconds;
                }
                m_Wait = current;
                return;
            }
            Finish();
        }

        internal void Finish()
        {
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
        }
    }
}
