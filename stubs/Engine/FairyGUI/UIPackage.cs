// Stand-in for FairyGUI.UIPackage, PackageItem, UIObjectFactory and FairyGUI.Utils.XML: packages read from a plain XML description.
//
// Package description ({Package}_fui.bytes, loaded through the package's load function as a TextAsset):
//   <package id="pk01" name="CommonPackage">
//     <image id="i0" name="newhead" file="newhead.png"/>      image item; file loads as "{Package}_newhead", ".png"
//     <sound id="s0" name="ButtonSound" file="click.wav"/>     sound item (NAudioClip)
//     <component id="c0" name="Head" extends="Label" width="120" height="120">   extends: Button, Label, ProgressBar, Slider
//       <controller name="button" pages="up,down" selected="0"/>                  pages: names, or a count ("3")
//       <transition name="t0" duration="0.5" autoPlay="true"/>
//       <loader name="Head" url="ui://pk01i0"/>
//     </component>
//   </package>
// An item's URL is ui://{package id}{item id}; ui://{package name}/{item name} is accepted too.
// Children of a component (or of any child element, inline) are elements named by kind: component, button,
// label, text, richtext, input, image, loader, graph, group, list, slider, progressbar. Attributes: name,
// x, y, width, height, visible, touchable, grayed, data (custom data), text (fields) or title (labels/buttons), src (the ui:// URL
// of the component item it is made from), url (loader), mode/selected (button: Common, Check, Radio),
// controller/page (a button that switches the parent's controller to that page), value/max (progress, slider),
// prompt/maxLength/restrict (input), defaultItem/layout ("row" or "column")/gap (list; child elements are items),
// group (name of a sibling group that hides it), gear ("Ctrl:0,2": shown only on those pages of the parent's
// controller Ctrl), footer (list: ui:// URL of its scroll pane footer), fontSize (text). The same attributes on a
// component item apply to every object made from it; on a child element they override the item's.
// Extensions registered with UIObjectFactory replace the class; ConstructFromXML runs once the children are built.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI.Utils
{
    // A component's element of the package description, handed to ConstructFromXML.
    public class XML
    {
        internal XML(XElement element)
        {
            this.element = element;
        }

        internal XElement element { get; private set; }

    }
}

namespace FairyGUI
{
    public enum DestroyMethod
    {
        Destroy,
        Unload,
        None,
        ReleaseTemp,
        Custom
    }

    internal enum PackageItemType
    {
        Image,
        Sound,
        Component
    }

    internal class PackageItem
    {
        internal XElement m_Xml;
        private object m_Asset;

        public UIPackage owner { get; internal set; }
        public PackageItemType type { get; internal set; }
        public string id { get; internal set; }
        public string name { get; internal set; }
        public string file { get; internal set; }

        public string url
        {
            get { return "ui://" + owner.id + id; }
        }

        internal object GetAsset()
        {
            if (m_Asset == null && type != PackageItemType.Component)
            {
                object native = null;
                if (!string.IsNullOrEmpty(file))
                {
                    DestroyMethod dm;
                    Type t = type == PackageItemType.Image ? typeof(Texture) : typeof(AudioClip);
                    native = owner.m_LoadFunc(owner.m_AssetPath + "_" + System.IO.Path.GetFileNameWithoutExtension(file), System.IO.Path.GetExtension(file), t, out dm);
                }
                if (type == PackageItemType.Image)
                {
                    m_Asset = new NTexture(native as Texture);
                }
                else
                {
                    m_Asset = new NAudioClip(native as AudioClip);
                }
            }
            return m_Asset;
        }

        internal void Unload()
        {
            m_Asset = null;
        }
    }

    public class UIPackage
    {
        public delegate object LoadResource(string name, string extension, Type type, out DestroyMethod destroyMethod);

        private static readonly List<UIPackage> s_Packages = new List<UIPackage>();
        private readonly List<PackageItem> m_Items = new List<PackageItem>();
        internal LoadResource m_LoadFunc;
        internal string m_AssetPath;

        public string id { get; private set; }
        public string name { get; private set; }

        public static UIPackage AddPackage(string assetPath)
        {
            return AddPackage(assetPath, (string n, string e, Type t, out DestroyMethod dm) =>
            {
                dm = DestroyMethod.Unload;
                return Resources.Load(n, t);
            });
        }

        public static UIPackage AddPackage(string assetPath, LoadResource loadFunc)
        {
            foreach (UIPackage p in s_Packages)
            {
                if (p.m_AssetPath == assetPath)
                {
                    return p;
                }
            }
            DestroyMethod dm;
            TextAsset asset = loadFunc(assetPath + "_fui", ".bytes", typeof(TextAsset), out dm) as TextAsset;
            if (asset == null)
            {
                throw new Exception("FairyGUI: cannot load package description " + assetPath + "_fui");
            }
            XElement root = XDocument.Parse(asset.text).Root;
            UIPackage pkg = new UIPackage();
            pkg.m_LoadFunc = loadFunc;
            pkg.m_AssetPath = assetPath;
            pkg.id = root.Attribute("id").Value;
            pkg.name = root.Attribute("name").Value;
            foreach (XElement e in root.Elements())
            {
                PackageItem item = new PackageItem();
                item.owner = pkg;
                item.type = (PackageItemType)Enum.Parse(typeof(PackageItemType), e.Name.LocalName, true);
                item.id = e.Attribute("id").Value;
                item.name = e.Attribute("name").Value;
                item.file = GObject.Attr(e, "file", null);
                item.m_Xml = e;
                pkg.m_Items.Add(item);
            }
            s_Packages.Add(pkg);
            return pkg;
        }

        public static void RemovePackage(string packageIdOrName)
        {
            UIPackage pkg = GetByName(packageIdOrName) ?? s_Packages.Find(p => p.id == packageIdOrName);
            if (pkg == null)
            {
                throw new Exception("FairyGUI: unknown package " + packageIdOrName);
            }
            pkg.UnloadAssets();
            s_Packages.Remove(pkg);
        }

        public static UIPackage GetByName(string packageName)
        {
            return s_Packages.Find(p => p.name == packageName);
        }

        public static string GetItemURL(string packageName, string resName)
        {
            UIPackage pkg = GetByName(packageName);
            PackageItem item = pkg != null ? pkg.GetItemByName(resName) : null;
            return item != null ? item.url : null;
        }

        internal static PackageItem GetItemByURL(string url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("ui://", StringComparison.Ordinal))
            {
                return null;
            }
            string rest = url.Substring(5);
            int slash = rest.IndexOf('/');
            if (slash >= 0)
            {
                UIPackage pkg = GetByName(rest.Substring(0, slash));
                return pkg != null ? pkg.GetItemByName(rest.Substring(slash + 1)) : null;
            }
            foreach (UIPackage pkg in s_Packages)
            {
                if (rest.StartsWith(pkg.id, StringComparison.Ordinal))
                {
                    PackageItem item = pkg.m_Items.Find(i => i.id == rest.Substring(pkg.id.Length));
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public static object GetItemAssetByURL(string url)
        {
            PackageItem item = GetItemByURL(url);
            return item != null ? item.GetAsset() : null;
        }

        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg = GetByName(pkgName);
            if (pkg == null)
            {
                throw new Exception("FairyGUI: package not added: " + pkgName);
            }
            PackageItem item = pkg.GetItemByName(resName);
            return item != null ? UIObjectFactory.NewObject(item) : null;
        }

        public static GObject CreateObjectFromURL(string url)
        {
            PackageItem item = GetItemByURL(url);
            if (item == null)
            {
                throw new Exception("FairyGUI: no package item for " + url);
            }
            return UIObjectFactory.NewObject(item);
        }

        internal PackageItem GetItemByName(string itemName)
        {
            return m_Items.Find(i => i.name == itemName);
        }

        public void LoadAllAssets()
        {
            foreach (PackageItem item in m_Items)
            {
                item.GetAsset();
            }
        }

        public void UnloadAssets()
        {
            foreach (PackageItem item in m_Items)
            {
                item.Unload();
            }
        }

        public void ReloadAssets()
        {
            UnloadAssets();
            LoadAllAssets();
        }
    }

    public static class UIObjectFactory
    {
        private static readonly Dictionary<string, Type> s_Extensions = new Dictionary<string, Type>();

        // The url may name the item either way (ui://{id}{id} or ui://{package}/{item}); the package need not be added yet.
        public static void SetPackageItemExtension(string url, Type type)
        {
            s_Extensions[url] = type;
        }

        internal static GObject NewObject(PackageItem item)
        {
            switch (item.type)
            {
                case PackageItemType.Image:
                    GImage image = new GImage();
                    image.packageItem = item;
                    image.Setup(item.m_Xml);
                    return image;
                case PackageItemType.Component:
                    break;
                default:
                    return null;
            }
            Type type;
            GComponent com;
            if (s_Extensions.TryGetValue(item.url, out type) || s_Extensions.TryGetValue("ui://" + item.owner.name + "/" + item.name, out type))
            {
                com = (GComponent)Activator.CreateInstance(type);
            }
            else
            {
                com = (GComponent)NewByKind(GObject.Attr(item.m_Xml, "extends", "component"));
            }
            com.packageItem = item;
            Build(com, item.m_Xml);
            com.Setup(item.m_Xml);
            com.sourceHeight = com.height;
            com.ConstructFromXML(new FairyGUI.Utils.XML(item.m_Xml));
            return com;
        }

        private static GObject NewByKind(string kind)
        {
            switch (kind.ToLowerInvariant())
            {
                case "component": return new GComponent();
                case "button": return new GButton();
                case "label": return new GLabel();
                case "text": return new GTextField();
                case "richtext": return new GRichTextField();
                case "input": return new GTextInput();
                case "image": return new GImage();
                case "loader": return new GLoader();
                case "graph": return new GGraph();
                case "group": return new GGroup();
                case "list": return new GList();
                case "slider": return new GSlider();
                case "progressbar": return new GProgressBar();
                default: throw new Exception("FairyGUI: unknown object kind " + kind);
            }
        }

        // Adds the controllers, transitions and children that the element lists to the component.
        private static void Build(GComponent com, XElement xml)
        {
            List<KeyValuePair<GObject, XElement>> made = new List<KeyValuePair<GObject, XElement>>();
            foreach (XElement e in xml.Elements())
            {
                string kind = e.Name.LocalName;
                if (kind == "controller")
                {
                    string pages = GObject.Attr(e, "pages", "2");
                    int count;
                    string[] names = int.TryParse(pages, out count) ? new string[count] : pages.Split(',');
                    for (int i = 0; i < names.Length; i++)
                    {
                        names[i] = names[i] ?? i.ToString(CultureInfo.InvariantCulture);
                    }
                    com.AddController(new Controller(e.Attribute("name").Value, names, names.Length > 0 ? (int)GObject.Num(e, "selected", 0) : -1));
                    continue;
                }
                if (kind == "transition")
                {
                    com.AddTransition(new Transition(e.Attribute("name").Value, GObject.Num(e, "duration", 0)));
                    continue;
                }
                GObject child;
                string src = GObject.Attr(e, "src", null);
                if (src != null)
                {
                    child = UIPackage.CreateObjectFromURL(src);
                }
                else
                {
                    child = NewByKind(kind);
                }
                GComponent childCom = child as GComponent;
                if (childCom != null && e.HasElements)
                {
                    Build(childCom, e);
                }
                child.Setup(e);
                com.AddChild(child);
                made.Add(new KeyValuePair<GObject, XElement>(child, e));
            }
            foreach (KeyValuePair<GObject, XElement> pair in made)
            {
                Relate(com, pair.Key, pair.Value);
            }
            foreach (XElement e in xml.Elements("transition"))
            {
                if (GObject.Attr(e, "autoPlay", "false") == "true")
                {
                    com.GetTransition(e.Attribute("name").Value).Play();
                }
            }
        }

        // Group membership, display gears and tab buttons refer to siblings and controllers of the parent.
        private static void Relate(GComponent com, GObject child, XElement e)
        {
            string groupName = GObject.Attr(e, "group", null);
            if (groupName != null)
            {
                child.group = com.GetChild(groupName) as GGroup;
            }
            string gear = GObject.Attr(e, "gear", null);
            if (gear != null)
            {
                string[] parts = gear.Split(':');
                child.m_GearController = com.GetController(parts[0]);
                child.m_GearPages = Array.ConvertAll(parts[1].Split(','), int.Parse);
            }
            string ctrl = GObject.Attr(e, "controller", null);
            GButton button = child as GButton;
            if (ctrl != null && button != null)
            {
                button.relatedController = com.GetController(ctrl);
                button.relatedPageIndex = (int)GObject.Num(e, "page", 0);
            }
        }
    }
}
