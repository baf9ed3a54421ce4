// Stand-in for FairyGUI's widgets: GButton, GLabel, text fields, GLoader, GImage, GGraph, GGroup, sliders and progress bars.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FairyGUI
{
    public enum ButtonMode
    {
        Common,
        Check,
        Radio
    }

    public static class UIConfig
    {
        public static string defaultFont = string.Empty;
        public static NAudioClip buttonSound;
    }

    public class TextFormat
    {
        public int size = 12;
    }

    public class GTextField : GObject
    {
        private static readonly Regex s_VarPattern = new Regex(@"\{(\w+)(=([^}]*))?\}");
        private string m_Text = string.Empty;
        private string m_Shown = string.Empty;
        private Dictionary<string, string> m_TemplateVars;

        public Color color = Color.black;
        public TextFormat textFormat = new TextFormat();
        // Non-stock: marks the text as a value rather than designer text.
        public bool isValue;

        public override string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                FlushVars();
            }
        }

        // The text as shown: template variables {name=default} replaced by their values.
        public string parsedText
        {
            get { return m_Shown; }
        }

        public GTextField SetVar(string varName, string value)
        {
            if (m_TemplateVars == null)
            {
                m_TemplateVars = new Dictionary<string, string>();
            }
            m_TemplateVars[varName] = value;
            return this;
        }

        public void FlushVars()
        {
            if (m_TemplateVars == null)
            {
                m_Shown = m_Text;
                return;
            }
            m_Shown = s_VarPattern.Replace(m_Text, m =>
            {
                string v;
                if (m_TemplateVars.TryGetValue(m.Groups[1].Value, out v))
                {
                    return v;
                }
                return m.Groups[3].Value;
            });
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            textFormat.size = (int)Num(xml, "fontSize", textFormat.size);
            text = Attr(xml, "text", text);
        }
    }

    public class GRichTextField : GTextField
    {
        private static readonly Regex s_LinkPattern = new Regex(@"\[url=([^\]]*)\]|<a\s+href=""([^""]*)""");

        public EventListener onClickLink
        {
            get { return GetListener("onClickLink"); }
        }

        // The targets of the links in the text, in order ([url=x]...[/url] or <a href="x">).
        public string[] links
        {
            get
            {
                List<string> found = new List<string>();
                foreach (Match m in s_LinkPattern.Matches(parsedText))
                {
                    found.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
                }
                return found.ToArray();
            }
        }

        public void ClickLink(string href)
        {
            onClickLink.BubbleCall(href);
        }

        // A tap on rich text lands on its first link, if it has one.
        public override void FireClick()
        {
            FireClick(0);
        }

        // A tap on link N (from 0) of the text, if it has that many.
        public void FireClick(int link)
        {
            base.FireClick();
            string[] all = links;
            if (touchable && link < all.Length)
            {
                ClickLink(all[link]);
            }
        }
    }

    public class GTextInput : GTextField
    {
        public string promptText = string.Empty;
        public int maxLength;
        public string restrict;
        public int keyboardType;

        public EventListener onChanged
        {
            get { return GetListener("onChanged"); }
        }

        public EventListener onFocusIn
        {
            get { return GetListener("onFocusIn"); }
        }

        public EventListener onFocusOut
        {
            get { return GetListener("onFocusOut"); }
        }

        public EventListener onSubmit
        {
            get { return GetListener("onSubmit"); }
        }

        // Typing as the keyboard would: focus, replace the text (restrict filters each character,
        // maxLength cuts), onChanged, then focus out.
        public void Type(string input)
        {
            if (!touchable)
            {
                return;
            }
            onFocusIn.Call();
            StringBuilder sb = new StringBuilder();
            foreach (char c in input ?? string.Empty)
            {
                if (string.IsNullOrEmpty(restrict) || Regex.IsMatch(c.ToString(), restrict))
                {
                    sb.Append(c);
                }
            }
            string typed = sb.ToString();
            if (maxLength > 0 && typed.Length > maxLength)
            {
                typed = typed.Substring(0, maxLength);
            }
            text = typed;
            onChanged.Call();
            onFocusOut.Call();
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            promptText = Attr(xml, "prompt", promptText);
            maxLength = (int)Num(xml, "maxLength", maxLength);
            restrict = Attr(xml, "restrict", restrict);
        }
    }

    public class GImage : GObject
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class GGraph : GObject
    {
        public Color color = Color.white;

        private GoWrapper m_NativeObject;

        public void DrawRect(float aWidth, float aHeight, int lineSize, Color lineColor, Color fillColor)
        {
            // Only the size and the fill colour are kept in this stub: lineSize and lineColor are
            // ignored and nothing is drawn, while FairyGUI's DrawRect draws the rectangle with
            // that outline.
            SetSize(aWidth, aHeight);
            color = fillColor;
        }

        public void SetNativeObject(GoWrapper obj)
        {
            m_NativeObject = obj;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (m_NativeObject != null)
            {
                m_NativeObject.Dispose();
            }
        }
    }

    // A group: hiding it hides its members (children of the same component that name it).
    public class GGroup : GObject
    {
    }

    public class GLoader : GObject
    {
        private string m_Url;
        private NTexture m_Texture;

        public Color color = Color.white;

        public string url
        {
            get { return m_Url; }
            set
            {
                m_Url = value;
                PackageItem item = UIPackage.GetItemByURL(value);
                // Only a package item whose asset is an NTexture gives a texture here, and any
                // other URL leaves it null; FairyGUI's GLoader also shows movie clips and
                // components from packages and hands other URLs to LoadExternal.
                m_Texture = item != null ? item.GetAsset() as NTexture : null;
            }
        }

        public override string icon
        {
            get { return m_Url; }
            set { url = value; }
        }

        public NTexture texture
        {
            get { return m_Texture; }
            set
            {
                m_Url = null;
                m_Texture = value;
            }
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            string u = Attr(xml, "url", null);
            if (u != null)
            {
                url = u;
            }
        }
    }

    public class GLabel : GComponent
    {
        private string m_Title = string.Empty;
        private string m_Icon;

        public string title
        {
            get
            {
                GObject t = GetChild("title");
                return t != null ? t.text : m_Title;
            }
            set
            {
                m_Title = value;
                GObject t = GetChild("title");
                if (t != null)
                {
                    t.text = value;
                }
            }
        }

        public override string text
        {
            get { return title; }
            set { title = value; }
        }

        public override string icon
        {
            get { return m_Icon; }
            set
            {
                m_Icon = value;
                GObject i = GetChild("icon");
                if (i != null)
                {
                    i.icon = value;
                }
            }
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            string t = Attr(xml, "title", Attr(xml, "text", null));
            if (t != null)
            {
                title = t;
            }
        }
    }

    public class GButton : GLabel
    {
        private bool m_Selected;

        public ButtonMode mode = ButtonMode.Common;
        // The parent's controller this button switches to relatedPageIndex when clicked (tab buttons).
        public Controller relatedController;
        public int relatedPageIndex;

        public GButton()
        {
            onClick.AddCapture(OnClickSelf);
        }

        public EventListener onChanged
        {
            get { return GetListener("onChanged"); }
        }

        public bool selected
        {
            get { return relatedController != null ? relatedController.selectedIndex == relatedPageIndex : m_Selected; }
            set
            {
                // This stub stores the state in every mode and never moves relatedController from
                // here; FairyGUI's setter does nothing for a Common button and, when a button
                // becomes selected, switches its related controller to that button's page.
                m_Selected = value;
                Controller c = GetController("button");
                if (c != null && c.pageCount > 1)
                {
                    c.SetSelectedIndex(value ? 1 : 0);
                }
            }
        }

        private void OnClickSelf(EventContext context)
        {
            if (context.initiator != this && context.initiator is GButton)
            {
                return;
            }
            if (mode != ButtonMode.Common && (mode == ButtonMode.Check || !m_Selected))
            {
                selected = !m_Selected;
                onChanged.Call();
            }
            if (relatedController != null)
            {
                relatedController.selectedIndex = relatedPageIndex;
            }
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            mode = (ButtonMode)Enum.Parse(typeof(ButtonMode), Attr(xml, "mode", mode.ToString()));
            selected = Flag(xml, "selected", m_Selected);
        }
    }

    public class GProgressBar : GComponent
    {
        private double m_Value;

        public double max = 100;

        public double value
        {
            get { return m_Value; }
            // The number is only stored in this stub; FairyGUI's setter also updates the bar and
            // title for the new value.
            set { m_Value = value; }
        }

        public GTweener TweenValue(double endValue, float duration)
        {
            return GTween.To((float)m_Value, (float)endValue, duration).SetTarget(this, TweenPropType.Progress);
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            max = Num(xml, "max", (float)max);
            m_Value = Num(xml, "value", (float)m_Value);
        }
    }

    public class GSlider : GProgressBar
    {
        public EventListener onChanged
        {
            get { return GetListener("onChanged"); }
        }

        public EventListener onGripTouchEnd
        {
            get { return GetListener("onGripTouchEnd"); }
        }

        // A drag of the grip to a value: the grip's touch begin and move, the value (kept within min..max),
        // onChanged, then the grip's touch end and onGripTouchEnd.
        public void SlideTo(double newValue)
        {
            if (!touchable)
            {
                return;
            }
            GObject grip = GetChild("grip") ?? this;
            grip.onTouchBegin.BubbleCall();
            grip.onTouchMove.BubbleCall();
            value = Math.Max(0, Math.Min(max, newValue));
            onChanged.Call();
            grip.onTouchEnd.BubbleCall();
            onGripTouchEnd.Call();
        }
    }

    public class NTexture
    {
        public NTexture(Texture texture)
        {
            nativeTexture = texture;
        }

        public Texture nativeTexture { get; private set; }

        public int width
        {
            get { return nativeTexture != null ? nativeTexture.width : 0; }
        }

        public int height
        {
            get { return nativeTexture != null ? nativeTexture.height : 0; }
        }

        // Non-stock: points the texture at a new native texture (camera and video frames).
        public void Reload(Texture texture)
        {
            nativeTexture = texture;
        }

        public void Reload(Texture texture, Texture alphaTexture)
        {
            // alphaTexture is ignored in this stub; FairyGUI's NTexture keeps it as its alpha
            // texture.
            nativeTexture = texture;
        }

        public void Dispose()
        {
            nativeTexture = null;
        }
    }

    public class NAudioClip
    {
        public NAudioClip(AudioClip clip)
        {
            nativeClip = clip;
        }

        public AudioClip nativeClip { get; private set; }
    }

    // Holds a GameObject shown inside a GGraph.
    public class GoWrapper
    {
        public GoWrapper(GameObject go)
        {
            wrapTarget = go;
        }

        public GameObject wrapTarget { get; set; }

        public void Dispose()
        {
            if (wrapTarget != null)
            {
                UnityEngine.Object.Destroy(wrapTarget);
                wrapTarget = null;
            }
        }
    }
}
