/*
 * Home page item that shows a single text. ConstructFromXML finds the title field and ShowValue
 * replaces its text. CreateInstance builds the item from HomePagePackage and returns null if the
 * object is not a UITopItem.
 */
using GameFramework.DataTable;
using UnityEngine;
using UtilityModule;
using GameFramework;
using FairyGUI;
using GameFramework.Event;

namespace melnera
{
    public class UITopItem : GComponent
    {
        public const string URL = "ui://HomePagePackage/TopItem";
        GTextField ui_Text;

        public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
        {
            base.ConstructFromXML(cxml);
            ui_Text = GetChild("title").asTextField;
        }

        public void ShowValue(string value)
        {
            ui_Text.text = value;
        }

        public static UITopItem CreateInstance()
        {
            return UIPackage.CreateObject("HomePagePackage", "TopItem") as UITopItem;
        }
    }
}
