/*
 * Owns the device WebCamTexture. InitWebCam stores size, fps and facing. StartWebCam and
 * ChangeWebCam run a coroutine through the module helper, so SetHelper must come first. The
 * coroutine waits for camera permission, stops and destroys the previous texture, and plays a new
 * one on the first device with the wanted facing. camStarted is set when a start is requested,
 * before the coroutine finishes, and stays set even if permission is refused or no device matches.
 */
using System.Collections;
using UnityEngine;

namespace UtilityModule
{
    internal class WebCamUtility : UtilityModule, IWebCamUtility, IInternalWebCamUtility
    {
        #region 
        bool m_camStarted;

        int m_width;
        int m_height;
        int m_fps;
        bool m_isFrontFacing;

        WebCamTexture m_WebCamTexture;
        IModuleHelper m_moduleHelper;


        #endregion
        internal override void Start()
        {


        }
        internal override void Update()
        {

        }
        public override void Destroy()
        {
            m_camStarted = false;
            if (m_WebCamTexture != null)
            {
                m_WebCamTexture.Stop();
                Object.Destroy(m_WebCamTexture);
                m_WebCamTexture = null;
            }
        }
        public void SetHelper(IModuleHelper helper)
        {
            m_moduleHelper = helper;
        }

        public int width => m_width;

        public int height => m_height;

        public WebCamTexture webCam => m_WebCamTexture;

        public bool camStarted => m_camStarted;

        public void InitWebCam(int width, int height, int fps, bool isFrontFacing)
        {
            // Only stores settings and clears the flag; a running texture is not stopped, and the
            // new values take effect on the next start.
            m_camStarted = false;
            m_width = width;
            m_height = height;
            m_fps = fps;
            m_isFrontFacing = isFrontFacing;
        }

        public void StartWebCam(UtilityModuleAction<WebCamTexture, string> nativeAssetCall)
        {
            m_camStarted = true;
            m_moduleHelper.Coroutine(StartWebCam(m_width, m_height, m_fps, m_isFrontFacing, nativeAssetCall));
        }
        public void StopWebCam()
        {
            // The texture is stopped but kept, so webCam still returns it.
            m_camStarted = false;
            if (m_WebCamTexture != null)
            {
                m_WebCamTexture.Stop();
            }
        }

        /// <summary>
        /// Restarts with the new facing but keeps the stored size and fps. It leaves m_camStarted
        /// unchanged.
        /// </summary>
        public void ChangeWebCam(bool isFrontFacing, UtilityModuleAction<WebCamTexture, string> nativeAssetCall)
        {
            m_isFrontFacing = isFrontFacing;
            m_moduleHelper.Coroutine(StartWebCam(m_width, m_height, m_fps, m_isFrontFacing, nativeAssetCall));
        }

        IEnumerator StartWebCam(int width, int height, int fps, bool isFrontFacing, UtilityModuleAction<WebCamTexture, string> nativeAssetCall)
        {
            // Waits for the permission prompt to finish. The old texture is then stopped and
            // destroyed before any replacement is made.
            yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
            if (m_WebCamTexture != null)
            {
                m_WebCamTexture.Stop();
                Object.Destroy(m_WebCamTexture);
            }
            if (Application.HasUserAuthorization(UserAuthorization.WebCam))
            {
                // Devices are checked in list order and the first with the wanted facing wins;
                // break keeps it to one texture.
                WebCamDevice[] devices = WebCamTexture.devices;
                if (devices != null)
                {
                    for (int i = 0; i < devices.Length; i++)
                    {
                        if (devices[i].isFrontFacing == isFrontFacing)
                        {
                            // The requested width, height and fps are hints, and the device may
                            // pick the closest mode it supports.
                            m_WebCamTexture = new WebCamTexture(devices[i].name, width, height, fps);
                            m_WebCamTexture.Play();
                            // The callback is reached only when a matching device is found; when
                            // permission is refused or nothing matches, it is never called.
                            nativeAssetCall?.Invoke(m_WebCamTexture, devices[i].name);
                            break;
                        }
                    }
                }
            }
        }
    }
}
