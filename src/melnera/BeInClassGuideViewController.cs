/*
 * Guide overlay whose only control, the "know" button, closes the view. Its click handler is added
 * in AddEventListener and removed in RemoveEventListener. OnDestroy drops the button reference
 * before the base cleanup runs.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using FairyGUI;
using UtilityModule;
using GameFramework.Event;

namespace melnera
{
    public class BeInClassGuideViewController : ViewControllerBase
    {
        GButton ui_CloseBtn;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            ui_CloseBtn = View.GetChild("know").asButton;
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_CloseBtn.onClick.Add(Close);
        }

        protected override void RemoveEventListener()
        {
           base.RemoveEventListener();
            ui_CloseBtn.onClick.Remove(Close);
        }

        public override void OnDestroy()
        {
            ui_CloseBtn = null;
            base.OnDestroy();

        }
    }
}
