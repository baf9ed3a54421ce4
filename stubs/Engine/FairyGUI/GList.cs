// Stand-in for FairyGUI.GList and ScrollPane: item pool, renderer, selection, click-item events and scroll position.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    public class ScrollPane : EventDispatcher
    {
        // The footer shown past the last item (from the list's footer URL); a pull past it and release fires onPullUpRelease.
        public GComponent footer { get; internal set; }
        public float footerLockedSize { get; private set; }
        public bool touchEffect = true;
        public float posX;
        public float posY;

        public EventListener onPullUpRelease
        {
            get { return GetListener("onPullUpRelease"); }
        }

        // The touch panel's pull-up gesture on this pane.
        public void PullUp()
        {
            if (touchEffect)
            {
                onPullUpRelease.Call();
            }
        }

        public void LockFooter(float size)
        {
            footerLockedSize = size;
        }

        public float scrollingPosX
        {
            get { return posX; }
        }
    }

    // Items are laid out in a column (or a row with layout="row" in the description); a virtual list
    // keeps every item as a child, so child index and item index agree.
    public class GList : GComponent
    {
        private int m_SelectedIndex = -1;
        private readonly Dictionary<string, Stack<GObject>> m_Pool = new Dictionary<string, Stack<GObject>>();
        private bool m_Horizontal;
        private float m_Gap;
        private bool m_Loop;

        public string defaultItem;
        public ListItemRenderer itemRenderer;

        public GList()
        {
            // Every list gets a scroll pane here, while in FairyGUI scrollPane stays null unless
            // the list's overflow is set to scroll.
            scrollPane = new ScrollPane();
        }

        public EventListener onClickItem
        {
            get { return GetListener("onClickItem"); }
        }

        // Every item stays a child, so a virtual list behaves like a plain one.
        public void SetVirtual()
        {
        }

        // A looping list wraps ScrollToView indexes around its items.
        public void SetVirtualAndLoop()
        {
            m_Loop = true;
        }

        public int numItems
        {
            get { return numChildren; }
            set
            {
                while (numChildren < value)
                {
                    AddItemFromPool();
                }
                while (numChildren > value)
                {
                    RemoveChildToPoolAt(numChildren - 1);
                }
                if (m_SelectedIndex >= value)
                {
                    m_SelectedIndex = -1;
                }
                float pos = 0;
                for (int i = 0; i < value; i++)
                {
                    GObject item = GetChildAt(i);
                    if (itemRenderer != null)
                    {
                        itemRenderer(i, item);
                    }
                    item.SetXY(m_Horizontal ? pos : 0, m_Horizontal ? 0 : pos);
                    pos += (m_Horizontal ? item.width : item.height) + m_Gap;
                }
            }
        }

        private GObject GetFromPool(string url)
        {
            url = string.IsNullOrEmpty(url) ? defaultItem : url;
            Stack<GObject> stack;
            if (url != null && m_Pool.TryGetValue(url, out stack) && stack.Count > 0)
            {
                return stack.Pop();
            }
            return UIPackage.CreateObjectFromURL(url);
        }

        public GObject AddItemFromPool()
        {
            return AddChild(GetFromPool(null));
        }

        public GObject AddItemFromPool(string url)
        {
            return AddChild(GetFromPool(url));
        }

        private void ReturnToPool(GObject obj)
        {
            string url = obj.resourceURL ?? string.Empty;
            if (!m_Pool.ContainsKey(url))
            {
                m_Pool[url] = new Stack<GObject>();
            }
            m_Pool[url].Push(obj);
        }

        public void RemoveChildToPool(GObject child)
        {
            RemoveChildToPoolAt(GetChildIndex(child));
        }

        public void RemoveChildToPoolAt(int index)
        {
            ReturnToPool(RemoveChildAt(index, false));
        }

        public void RemoveChildrenToPool()
        {
            while (numChildren > 0)
            {
                RemoveChildToPoolAt(numChildren - 1);
            }
            m_SelectedIndex = -1;
        }

        public override GObject AddChildAt(GObject child, int index)
        {
            base.AddChildAt(child, index);
            child.onClick.AddCapture(OnClickItem);
            GButton button = child as GButton;
            if (button != null)
            {
                button.selected = false;
            }
            return child;
        }

        public override GObject RemoveChildAt(int index, bool dispose)
        {
            GObject child = GetChildAt(index);
            child.onClick.RemoveCapture(OnClickItem);
            if (index == m_SelectedIndex)
            {
                m_SelectedIndex = -1;
            }
            else if (index < m_SelectedIndex)
            {
                m_SelectedIndex--;
            }
            return base.RemoveChildAt(index, dispose);
        }

        /// <summary>
        /// No selection mode is modelled, so a click always makes the clicked item the only
        /// selection; FairyGUI's GList instead follows its selectionMode, which may be single,
        /// multiple or none.
        /// </summary>
        private void OnClickItem(EventContext context)
        {
            GObject item = (GObject)context.sender;
            if (item.parent != this)
            {
                return;
            }
            SetSelect(item);
            onClickItem.Call(item);
        }

        public int selectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                if (value < 0)
                {
                    ClearSelect();
                }
                else
                {
                    SetSelect(value);
                }
            }
        }

        public void SetSelect(GObject item)
        {
            SetSelect(GetChildIndex(item));
        }

        // Non-stock: selects one item (list items that are buttons show it as their selected state).
        public void SetSelect(int index)
        {
            m_SelectedIndex = index;
            for (int i = 0; i < numChildren; i++)
            {
                GButton button = GetChildAt(i) as GButton;
                if (button != null)
                {
                    button.selected = i == index;
                }
            }
        }

        public void ClearSelect()
        {
            SetSelect(-1);
        }

        public int CurSelecteIndex
        {
            get { return m_SelectedIndex; }
        }

        // Non-stock: a greyed item is shown grey and takes no touches.
        public void SetGray(int index, bool gray)
        {
            GObject item = GetChildAt(index);
            item.grayed = gray;
            item.touchable = !gray;
        }

        public void ClearGray()
        {
            for (int i = 0; i < numChildren; i++)
            {
                SetGray(i, false);
            }
        }

        public void ScrollToView(int index)
        {
            ScrollToView(index, false, false);
        }

        /// <summary>
        /// This sets the pane position to the item's own x or y with no clamping and no animation,
        /// and it ignores ani and setFirst; FairyGUI can animate the scroll and, without setFirst,
        /// scrolls only as far as needed to bring the item into view.
        /// </summary>
        public void ScrollToView(int index, bool ani, bool setFirst)
        {
            if (numChildren == 0)
            {
                return;
            }
            if (m_Loop)
            {
                index %= numChildren;
            }
            GObject item = GetChildAt(index);
            if (m_Horizontal)
            {
                scrollPane.posX = item.x;
            }
            else
            {
                scrollPane.posY = item.y;
            }
        }

        internal override void Setup(System.Xml.Linq.XElement xml)
        {
            base.Setup(xml);
            defaultItem = Attr(xml, "defaultItem", defaultItem);
            m_Horizontal = Attr(xml, "layout", m_Horizontal ? "row" : "column") == "row";
            m_Gap = Num(xml, "gap", m_Gap);
            string footerUrl = Attr(xml, "footer", null);
            if (footerUrl != null)
            {
                scrollPane.footer = (GComponent)UIPackage.CreateObjectFromURL(footerUrl);
            }
        }
    }
}
