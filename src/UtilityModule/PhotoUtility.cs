/*
 * Holds at most one image texture, filled from a screenshot or from the device gallery, and can
 * save it to the gallery through NativeGallery. Screenshots run as a coroutine started through the
 * module helper, so SetHelper must come first. Each callback gets the held texture and a string:
 * empty for a screenshot, the file path for save and pick. The module keeps ownership of the
 * texture and destroys it when the next screenshot or pick replaces it.
 */
using System.Collections;
using UnityEngine;

namespace UtilityModule
{
    internal class PhotoUtility : UtilityModule, IPhotoUtility, IInternalPhotoUtility
    {
        Texture2D m_Texture2D;
        IModuleHelper m_moduleHelper;
        internal override void Start()
        {
        }
        internal override void Update()
        {

        }
        public override void Destroy()
        {
            if (m_Texture2D != null)
            {
                Object.Destroy(m_Texture2D);
                m_Texture2D = null;
            }
        }

        public void SetHelper(IModuleHelper helper)
        {
            m_moduleHelper = helper;
        }

        public void StartTakeScreenshot(UtilityModuleAction<Texture2D, string> callBack)
        {
            m_moduleHelper.Coroutine(TakeScreenshot(callBack));
        }

        IEnumerator TakeScreenshot(UtilityModuleAction<Texture2D, string> callBack)
        {
            yield return new WaitForEndOfFrame();
            // Destroy only frees the held texture here; the module stays usable.
            if (m_Texture2D != null) { Destroy(); }
            m_Texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            m_Texture2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            m_Texture2D.Apply();
            callBack?.Invoke(m_Texture2D, string.Empty);
        }

        public void StartSaveImage(UtilityModuleAction<Texture2D, string> callBack)
        {
            if (m_Texture2D == null)
                return;
            // Nulling callBack after the first call means it runs at most once.
            NativeGallery.SaveImageToGallery(m_Texture2D, "melnera", "My img {0}.png", (path) =>
            {
                if (callBack != null)
                {
                    callBack(m_Texture2D, path);
                    callBack = null;
                }
            });
        }

        public void StartPickImage(bool clip, UtilityModuleAction<Texture2D, string> callBack, int maxSize = -1)
        {
            // A pick made while the picker is busy returns without calling back.
            if (NativeGallery.IsMediaPickerBusy())
                return;
            // The old image is freed before the user chooses, so a cancelled pick leaves nothing
            // held.
            if (m_Texture2D != null) { Destroy(); }
            NativeGallery.GetImageFromGallery((path) =>
            {
                if (path == null)
                {
                    return;
                }
                // Passing false keeps the loaded texture readable.
                m_Texture2D = NativeGallery.LoadImageAtPath(path, maxSize, false);
                if (m_Texture2D == null)
                {
                    return;
                }
                if (callBack != null)
                {
                    callBack(m_Texture2D, path);
                    callBack = null;
                }
            }, "Select a PNG image", "image/*", clip);
        }
    }
}
