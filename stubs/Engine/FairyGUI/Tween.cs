// Stand-in for FairyGUI's Timers and GTween/GTweener: timed callbacks and value tweens ticked by the stage.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void TimerCallback(object param);
    public delegate void GTweenCallback();
    public delegate void GTweenCallback1(GTweener tweener);

    /// <summary>
    /// Only Add, Exists and Remove are offered here, while FairyGUI's Timers also has CallLater and
    /// AddUpdate.
    /// </summary>
    public class Timers
    {
        private class Entry
        {
            public float interval;
            public int repeat;
            public TimerCallback callback;
            public object param;
            public float elapsed;
            public bool removed;
        }

        private static Timers s_Inst;
        private readonly List<Entry> m_Items = new List<Entry>();

        public static Timers inst
        {
            get
            {
                if (s_Inst == null)
                {
                    s_Inst = new Timers();
                    _ = Stage.inst;
                }
                return s_Inst;
            }
        }

        // repeat 0 means forever; adding a callback that is already there updates it.
        public void Add(float interval, int repeat, TimerCallback callback)
        {
            Add(interval, repeat, callback, null);
        }

        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam)
        {
            Entry e = Find(callback);
            if (e == null)
            {
                e = new Entry();
                e.callback = callback;
                m_Items.Add(e);
            }
            e.interval = interval;
            e.repeat = repeat;
            e.param = callbackParam;
            e.elapsed = 0f;
        }

        public bool Exists(TimerCallback callback)
        {
            return Find(callback) != null;
        }

        public void Remove(TimerCallback callback)
        {
            Entry e = Find(callback);
            if (e != null)
            {
                e.removed = true;
                m_Items.Remove(e);
            }
        }

        private Entry Find(TimerCallback callback)
        {
            return m_Items.Find(e => e.callback == callback);
        }

        internal void Update(float deltaTime)
        {
            foreach (Entry e in m_Items.ToArray())
            {
                if (e.removed)
                {
                    continue;
                }
                e.elapsed += deltaTime;
                if (e.elapsed < e.interval)
                {
                    continue;
                }
                e.elapsed -= e.interval;
                if (e.elapsed > e.interval)
                {
                    e.elapsed = e.interval;
                }
                if (e.repeat > 0 && --e.repeat == 0)
                {
                    Remove(e.callback);
                }
                e.callback(e.param);
            }
        }
    }

    /// <summary>
    /// Only Linear, Sine, Quad, Cubic, Expo and Back are present, while FairyGUI's EaseType also
    /// has Quart, Quint, Circ, Elastic, Bounce and Custom, so the integer values differ from
    /// FairyGUI's after CubicInOut.
    /// </summary>
    public enum EaseType
    {
        Linear,
        SineIn, SineOut, SineInOut,
        QuadIn, QuadOut, QuadInOut,
        CubicIn, CubicOut, CubicInOut,
        ExpoIn, ExpoOut, ExpoInOut,
        BackIn, BackOut, BackInOut
    }

    public enum TweenPropType
    {
        None, X, Y, XY, Position, Width, Height, Size, Scale, Rotation, Alpha, Progress, FillAmout
    }

    /// <summary>
    /// This tweener has no repeat, yoyo, pause or OnStart, all of which FairyGUI's GTweener offers.
    /// </summary>
    public class GTweener
    {
        private Vector4 m_Start;
        private Vector4 m_End;
        private float m_Duration;
        private float m_Delay;
        private float m_Elapsed;
        private EaseType m_Ease = EaseType.QuadOut;
        private object m_Target;
        private TweenPropType m_PropType;
        private GTweenCallback m_OnComplete0;
        private GTweenCallback1 m_OnComplete1;
        private GTweenCallback1 m_OnUpdate;

        private bool m_Completed;
        internal bool m_Killed;

        internal GTweener(Vector4 start, Vector4 end, float duration)
        {
            m_Start = start;
            m_End = end;
            m_Duration = duration;
        }

        // Seconds played so far, not counting the delay (non-stock).
        public float GetElapsedTime()
        {
            return Math.Max(0f, Math.Min(m_Elapsed - m_Delay, m_Duration));
        }

        public GTweener SetDelay(float seconds)
        {
            m_Delay = seconds;
            return this;
        }

        public GTweener SetEase(EaseType ease)
        {
            m_Ease = ease;
            return this;
        }

        public GTweener SetTarget(object tweenTarget)
        {
            return SetTarget(tweenTarget, TweenPropType.None);
        }

        public GTweener SetTarget(object tweenTarget, TweenPropType propType)
        {
            m_Target = tweenTarget;
            m_PropType = propType;
            return this;
        }

        public GTweener OnUpdate(GTweenCallback1 callback)
        {
            m_OnUpdate = callback;
            return this;
        }

        public GTweener OnComplete(GTweenCallback callback)
        {
            m_OnComplete0 = callback;
            return this;
        }

        public GTweener OnComplete(GTweenCallback1 callback)
        {
            m_OnComplete1 = callback;
            return this;
        }

        public void Kill()
        {
            Kill(false);
        }

        public void Kill(bool complete)
        {
            if (m_Killed)
            {
                return;
            }
            if (complete && !m_Completed)
            {
                m_Elapsed = m_Delay + m_Duration;
                Apply(1f);
                Finish();
            }
            m_Killed = true;
        }

        internal void Update(float deltaTime)
        {
            m_Elapsed += deltaTime;
            if (m_Elapsed < m_Delay)
            {
                return;
            }
            float t = m_Duration <= 0f ? 1f : Math.Min(1f, (m_Elapsed - m_Delay) / m_Duration);
            Apply(Ease(m_Ease, t));
            if (m_OnUpdate != null)
            {
                m_OnUpdate(this);
            }
            if (t >= 1f && !m_Killed)
            {
                Finish();
                m_Killed = true;
            }
        }

        private void Finish()
        {
            m_Completed = true;
            if (m_OnComplete0 != null)
            {
                m_OnComplete0();
            }
            if (m_OnComplete1 != null)
            {
                m_OnComplete1(this);
            }
        }

        private void Apply(float k)
        {
            Vector4 v = m_Start + (m_End - m_Start) * k;
            GObject obj = m_Target as GObject;
            if (obj == null || obj.isDisposed)
            {
                return;
            }
            switch (m_PropType)
            {
                case TweenPropType.X: obj.x = v.x; break;
                case TweenPropType.Y: obj.y = v.x; break;
                case TweenPropType.XY:
                case TweenPropType.Position: obj.SetXY(v.x, v.y); break;
                case TweenPropType.Width: obj.width = v.x; break;
                case TweenPropType.Height: obj.height = v.x; break;
                case TweenPropType.Size: obj.SetSize(v.x, v.y); break;
                case TweenPropType.Scale: obj.SetScale(v.x, v.y); break;
                case TweenPropType.Rotation: obj.rotation = v.x; break;
                case TweenPropType.Alpha: obj.alpha = v.x; break;
                case TweenPropType.Progress: ((GProgressBar)obj).value = v.x; break;
                case TweenPropType.FillAmout: ((GImage)obj).fillAmount = v.x; break;
            }
        }

        private static float Ease(EaseType ease, float t)
        {
            if (ease == EaseType.Linear)
            {
                return t;
            }
            int kind = ((int)ease - 1) / 3;
            int mode = ((int)ease - 1) % 3;
            if (mode == 0)
            {
                return EaseIn(kind, t);
            }
            if (mode == 1)
            {
                return 1f - EaseIn(kind, 1f - t);
            }
            return t < 0.5f ? EaseIn(kind, t * 2f) / 2f : 1f - EaseIn(kind, (1f - t) * 2f) / 2f;
        }

        private static float EaseIn(int kind, float t)
        {
            switch (kind)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                default: return t * t * (2.70158f * t - 1.70158f);
            }
        }
    }

    public static class GTween
    {
        private static readonly List<GTweener> s_Tweens = new List<GTweener>();

        public static GTweener To(float startValue, float endValue, float duration)
        {
            return Add(new Vector4(startValue, 0, 0, 0), new Vector4(endValue, 0, 0, 0), duration);
        }

        public static GTweener To(Vector2 startValue, Vector2 endValue, float duration)
        {
            return Add(new Vector4(startValue.x, startValue.y, 0, 0), new Vector4(endValue.x, endValue.y, 0, 0), duration);
        }

        private static GTweener Add(Vector4 start, Vector4 end, float duration)
        {
            _ = Stage.inst;
            GTweener tweener = new GTweener(start, end, duration);
            s_Tweens.Add(tweener);
            return tweener;
        }

        internal static void Update(float deltaTime)
        {
            foreach (GTweener t in s_Tweens.ToArray())
            {
                if (!t.m_Killed)
                {
                    t.Update(deltaTime);
                }
            }
            s_Tweens.RemoveAll(t => t.m_Killed);
        }
    }
}
