/*
 * Options for opening a window; the defaults give a centered, modal window with scale-in and
 * scale-out animations and no offset.
 */
using GameFramework;
using UnityEngine;

namespace melnera
{
    
    public class WindowParams
    {
        public EViewAlignType Align = EViewAlignType.MiddleCenter;
        public GameFrameworkAction<object[]> CloseCallback;
        public EViewAnimationType CloseAnimation = EViewAnimationType.ScaleOut;
        public bool IsClickSpaceClose = true;
        public bool IsModal = true;
        public bool IsShowCloseTips = true;
        public Vector2 Offset = Vector2.zero;
        public EViewAnimationType OpenAnimation = EViewAnimationType.ScaleIn;
        public object Params;
    }
}
