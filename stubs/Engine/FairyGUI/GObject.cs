// Stand-in for FairyGUI.GObject: the base of every UI object (geometry, visibility, events, casts, tweens).
using System;
using UnityEngine;

namespace FairyGUI
{
    public class GObject : EventDispatcher
    {
        private static int s_NextId;

        public string name = string.Empty;
        public object data;
        public string gameObjectName;

        private float m_X;
        private float m_Y;
        private float m_Width;
        private float m_Height;
        private float m_ScaleX = 1f;
        private float m_ScaleY = 1f;
        private float m_Alpha = 1f;
        private bool m_Visible = true;
        private bool m_Grayed;
        private bool m_Touchable = true;
        private GGroup m_Group;
        internal Controller m_GearController;
        internal int[] m_GearPages;

        public GObject()
        {
            id = "_n" + (s_NextId++);
        }

        public string id { get; private set; }
        public GComponent parent { get; internal set; }
        internal PackageItem packageItem { get; set; }
        public bool isDisposed { get; private set; }
        /// <summary>
        /// The rotation is only stored and nothing in this stub reads it, whereas FairyGUI rotates
        /// the display object.
        /// </summary>
        public float rotation { get; set; }
        public Vector2 pivot { get; private set; }
        public bool pivotAsAnchor { get; private set; }
        public float sourceHeight { get; internal set; }

        internal string resourceURL
        {
            get { return packageItem != null ? packageItem.url : null; }
        }

        internal override EventDispatcher bubbleParent
        {
            get { return parent; }
        }

        public float x
        {
            get { return m_X; }
            set { SetXY(value, m_Y); }
        }

        public float y
        {
            get { return m_Y; }
            set { SetXY(m_X, value); }
        }

        public Vector2 xy
        {
            get { return new Vector2(m_X, m_Y); }
            set { SetXY(value.x, value.y); }
        }

        public Vector3 position
        {
            get { return new Vector3(m_X, m_Y, 0f); }
            set { SetXY(value.x, value.y); }
        }

        /// <summary>
        /// This only stores the coordinates, while FairyGUI's SetXY also moves the display object,
        /// updates relations and gears and dispatches onPositionChanged.
        /// </summary>
        public void SetXY(float xv, float yv)
        {
            m_X = xv;
            m_Y = yv;
        }

        public float width
        {
            get { return m_Width; }
            set { SetSize(value, m_Height); }
        }

        public float height
        {
            get { return m_Height; }
            set { SetSize(m_Width, value); }
        }

        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
            set { SetSize(value.x, value.y); }
        }

        /// <summary>
        /// This only stores the size, with none of the min/max limits, relation updates or
        /// onSizeChanged event that FairyGUI's SetSize applies.
        /// </summary>
        public virtual void SetSize(float wv, float hv)
        {
            m_Width = wv;
            m_Height = hv;
        }

        public void SetPivot(float xv, float yv)
        {
            SetPivot(xv, yv, false);
        }

        public void SetPivot(float xv, float yv, bool asAnchor)
        {
            pivot = new Vector2(xv, yv);
            pivotAsAnchor = asAnchor;
        }

        public Vector2 scale
        {
            get { return new Vector2(m_ScaleX, m_ScaleY); }
            set { SetScale(value.x, value.y); }
        }

        public void SetScale(float sx, float sy)
        {
            m_ScaleX = sx;
            m_ScaleY = sy;
        }

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        public virtual bool grayed
        {
            get { return m_Grayed; }
            set { m_Grayed = value; }
        }

        public bool touchable
        {
            get { return m_Touchable; }
            set { m_Touchable = value; }
        }

        public bool enabled
        {
            get { return !m_Grayed && m_Touchable; }
            set
            {
                grayed = !value;
                m_Touchable = value;
            }
        }

        public GGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        // Shown in its parent: visible itself, its group shown, and its display gear (if any) on a listed page.
        public bool internalVisible
        {
            get
            {
                if (!m_Visible || (m_Group != null && !m_Group.internalVisible))
                {
                    return false;
                }
                return m_GearController == null || Array.IndexOf(m_GearPages, m_GearController.selectedIndex) >= 0;
            }
        }

        public bool onStage
        {
            get
            {
                GObject o = this;
                while (o.parent != null)
                {
                    o = o.parent;
                }
                return o is GRoot;
            }
        }

        public virtual string text
        {
            get { return null; }
            set { }
        }

        public virtual string icon
        {
            get { return null; }
            set { }
        }

        public EventListener onClick
        {
            get { return GetListener("onClick"); }
        }

        public EventListener onTouchBegin
        {
            get { return GetListener("onTouchBegin"); }
        }

        public EventListener onTouchMove
        {
            get { return GetListener("onTouchMove"); }
        }

        public EventListener onTouchEnd
        {
            get { return GetListener("onTouchEnd"); }
        }

        public EventListener onRollOver
        {
            get { return GetListener("onRollOver"); }
        }

        public EventListener onRollOut
        {
            get { return GetListener("onRollOut"); }
        }

        // A tap on this object, as the touch panel would give it: the finger rolls over the object and its
        // parents, touch begin, touch end and click bubble up, then the finger rolls out.
        public virtual void FireClick()
        {
            for (GObject o = this; o != null; o = o.parent)
            {
                if (!o.touchable)
                {
                    return;
                }
            }
            RollCall("onRollOver");
            onTouchBegin.BubbleCall();
            onTouchEnd.BubbleCall();
            onClick.BubbleCall();
            RollCall("onRollOut");
        }

        private void RollCall(string type)
        {
            for (GObject o = this; o != null; o = o.parent)
            {
                o.GetListener(type).Call();
            }
        }

        public GComponent asCom { get { return this as GComponent; } }
        public GButton asButton { get { return this as GButton; } }
        public GLabel asLabel { get { return this as GLabel; } }
        public GProgressBar asProgress { get { return this as GProgressBar; } }
        public GSlider asSlider { get { return this as GSlider; } }
        public GTextField asTextField { get { return this as GTextField; } }
        public GRichTextField asRichTextField { get { return this as GRichTextField; } }
        public GTextInput asTextInput { get { return this as GTextInput; } }
        public GLoader asLoader { get { return this as GLoader; } }
        public GList asList { get { return this as GList; } }
        public GGraph asGraph { get { return this as GGraph; } }
        public GGroup asGroup { get { return this as GGroup; } }
        public GImage asImage { get { return this as GImage; } }

        public void RemoveFromParent()
        {
            if (parent != null)
            {
                parent.RemoveChild(this);
            }
        }

        public void MakeFullScreen()
        {
            SetSize(GRoot.inst.width, GRoot.inst.height);
        }

        // Positions follow x/y and scale up the parent chain (the pivot is not modelled).
        public Vector2 LocalToGlobal(Vector2 pt)
        {
            // Rotation is left out of the conversion as well, whereas FairyGUI converts through
            // the display object's full transform and gives stage coordinates.
            Vector2 p = new Vector2(m_X + pt.x * m_ScaleX, m_Y + pt.y * m_ScaleY);
            return parent != null ? parent.LocalToGlobal(p) : p;
        }

        public Vector2 GlobalToLocal(Vector2 pt)
        {
            Vector2 p = parent != null ? parent.GlobalToLocal(pt) : pt;
            return new Vector2((p.x - m_X) / m_ScaleX, (p.y - m_Y) / m_ScaleY);
        }

        public virtual void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            RemoveFromParent();
            RemoveEventListeners();
        }

        public GTweener TweenMove(Vector2 endValue, float duration)
        {
            return GTween.To(xy, endValue, duration).SetTarget(this, TweenPropType.XY);
        }

        public GTweener TweenMoveX(float endValue, float duration)
        {
            return GTween.To(m_X, endValue, duration).SetTarget(this, TweenPropType.X);
        }

        public GTweener TweenMoveY(float endValue, float duration)
        {
            return GTween.To(m_Y, endValue, duration).SetTarget(this, TweenPropType.Y);
        }

        public GTweener TweenScale(Vector2 endValue, float duration)
        {
            return GTween.To(scale, endValue, duration).SetTarget(this, TweenPropType.Scale);
        }

        public GTweener TweenFade(float endValue, float duration)
        {
            return GTween.To(m_Alpha, endValue, duration).SetTarget(this, TweenPropType.Alpha);
        }

        // Reads the common attributes of the object's element in a package description.
        internal virtual void Setup(System.Xml.Linq.XElement xml)
        {
            name = Attr(xml, "name", name);
            gameObjectName = name;
            SetXY(Num(xml, "x", m_X), Num(xml, "y", m_Y));
            SetSize(Num(xml, "width", m_Width), Num(xml, "height", m_Height));
            m_Visible = Flag(xml, "visible", m_Visible);
            m_Touchable = Flag(xml, "touchable", m_Touchable);
            m_Grayed = Flag(xml, "grayed", m_Grayed);
            data = Attr(xml, "data", null) ?? data;
        }

        internal static bool Flag(System.Xml.Linq.XElement xml, string attrName, bool def)
        {
            return Attr(xml, attrName, def ? "true" : "false") == "true";
        }

        internal static string Attr(System.Xml.Linq.XElement xml, string attrName, string def)
        {
            System.Xml.Linq.XAttribute a = xml.Attribute(attrName);
            return a != null ? a.Value : def;
        }

        internal static float Num(System.Xml.Linq.XElement xml, string attrName, float def)
        {
            System.Xml.Linq.XAttribute a = xml.Attribute(attrName);
            return a != null ? float.Parse(a.Value, System.Globalization.CultureInfo.InvariantCulture) : def;
        }
    }
}
