/*
 * Turns what a dedicated capture camera renders into JPEG video packets, and turns received
 * packets back into a texture. InitNetCam builds the 720×720 textures and points the capture
 * camera at them. While capture is on, each FixedUpdate call starts a coroutine that reads the
 * frame, JPEG-encodes it into a timestamped VideoPacket and passes the preview to the TestTexture
 * callback. GetVideoData serializes the latest packet with protobuf. DecodeVideoData deserializes
 * a packet and loads its JPEG into a reused texture.
 */
using GameFramework;
using ProtobufNet;
using System;
using System.Collections;
using UnityEngine;

namespace UtilityModule
{
    /// <summary>
    /// 网络摄像头模块(只用于传输视频，不是摄像头)
    /// </summary>
    internal class NetCamUtility : UtilityModule, INetCamUtility, IInternalNetCamUtility
    {
        /// <summary>
        /// 外部是否正在输出画面
        /// </summary>
        bool m_CamStarted;
        RenderTexture m_RenderTexture;
        Texture2D m_TextureRemote;

        /// <summary>
        /// 捕获摄像头画面
        /// </summary>
        GameObject m_CameraObj;
        Camera m_CaptureVideoCamera;

        DateTime m_epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Texture2D m_TextureLocal;
        RenderTexture m_RenderTextureLocal;
        byte[] m_textureBytes;
        float m_VideoRefreshTimer;
        /// <summary>
        /// JPEG quality passed to EncodeToJPG on every capture; SetVideoQuality changes it from the
        /// next capture on.
        /// </summary>
        int m_quality = (int)VideoQuality.High;
        /// <summary>
        /// Packet from the most recent finished capture; each capture replaces it with a new
        /// object.
        /// </summary>
        VideoPacket m_videoPacket;

        IModuleHelper m_moduleHelper;
        IWebCamUtility m_WebCamUtility;

        int m_WebCamWidth;
        int m_WebCamHeight;

        UtilityModuleAction<Texture2D> m_UtilityModuleAction;
        internal override void Start()
        {
            m_CamStarted = false;
        }

        internal override void Update()
        {

        }

        /// <summary>
        /// Destroying m_CameraObj also removes the capture camera component. Because the remote
        /// texture field is set back to null, a later DecodeVideoData builds a fresh texture.
        /// </summary>
        public override void Destroy()
        {
            m_CamStarted = false;
            UnityEngine.Object.Destroy(m_TextureRemote);
            UnityEngine.Object.Destroy(m_TextureLocal);
            UnityEngine.Object.Destroy(m_RenderTextureLocal);
            UnityEngine.Object.Destroy(m_CameraObj);
            m_TextureRemote = null;
        }

        /// <summary>
        /// 解码视频
        /// </summary>
        /// <param name="videoPacketData">encoded 视频byte[]</param>
        /// <returns></returns>
        public Texture2D DecodeVideoData(byte[] videoPacketData)
        {
            // Each call returns the same Texture2D instance, so a texture kept from an earlier
            // call shows the newest decoded frame.
            return UpdateTextureRemote(videoPacketData);
        }

        /// <summary>
        /// 更新解码视频
        /// </summary>
        /// <param name="videoPacketData"></param>
        Texture2D UpdateTextureRemote(byte[] videoPacketData)
        {
            var videoPacket = ToObjectVideoPacket(videoPacketData);
            // LoadImage resizes the texture to the dimensions of the encoded image; the one texture
            // is reused for every packet.
            if (m_TextureRemote == null)
            {
                m_TextureRemote = new Texture2D(2, 2, TextureFormat.RGB24, false);
            }
            m_TextureRemote.LoadImage(videoPacket.data);
            return m_TextureRemote;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="videoPacketData"></param>
        /// <returns></returns>
        VideoPacket ToObjectVideoPacket(byte[] videoPacketData)
        {
            return ProtobufCodec.DeSerialize<VideoPacket>(videoPacketData);
        }


        /// <summary>
        /// 获取编码后的视频数据
        /// </summary>
        /// <returns></returns>
        public byte[] GetVideoData()
        {
            // Serializes the packet from the latest capture, so calls made between two captures
            // return the same frame.
            return ToByteArray(m_videoPacket);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="videoPacket"></param>
        /// <returns></returns>
        byte[] ToByteArray(VideoPacket videoPacket)
        {
            return ProtobufCodec.Serialize(videoPacket);
        }

        /// <summary>
        /// FixedUpdate is not one of the UtilityModule hooks that UtilityManagerHelper calls, so
        /// the owner has to call it. SetHelper and InitNetCam must have run before capture is on,
        /// since the coroutine uses the helper, the render texture and the readback texture.
        /// </summary>
        public void FixedUpdate()
        {
            if (m_CamStarted == false)
                return;
            m_VideoRefreshTimer = Time.time;
            m_moduleHelper.Coroutine(UpdateTextureLocal());
        }

        /// <summary>
        /// 更新本地摄像头RenderTexture到TextureLocal
        /// </summary>
        /// <returns></returns>
        IEnumerator UpdateTextureLocal()
        {
            // Waiting for the end of the frame lets the capture camera finish rendering into the
            // render texture before it is read.
            yield return new WaitForEndOfFrame();
            // ReadPixels copies from the active render texture, so it is made active only for the
            // copy and reset right after.
            RenderTexture.active = m_RenderTextureLocal;
            m_TextureLocal.ReadPixels(new Rect(0, 0, m_RenderTextureLocal.width, m_RenderTextureLocal.height), 0, 0);
            RenderTexture.active = null;
            // ReadPixels fills the texture's CPU-side pixels, which is what EncodeToJPG reads, so
            // no Apply is needed before encoding.
            m_textureBytes = m_TextureLocal.EncodeToJPG(m_quality);
            m_videoPacket = new VideoPacket(m_TextureLocal.width, m_TextureLocal.height, m_textureBytes, CurrentTimestamp());
            // The local preview is decoded from the same encoded bytes that are sent, so it shows
            // what the receiver will see; it keeps to its own texture, apart from remote video.
            m_TextureLocal.LoadImage(m_videoPacket.data);
            if (m_UtilityModuleAction != null) { m_UtilityModuleAction(m_TextureLocal); }
            yield break;
        }


        /// <summary>
        /// Gets the current millisecond timestamp.
        /// </summary>
        /// <returns>The timestamp in milliseconds.</returns>
        double CurrentTimestamp()
        {
            // Milliseconds since the Unix epoch as a double; for example, 1.5 seconds after the
            // epoch gives 1500.
            return (DateTime.UtcNow - m_epochStart).TotalMilliseconds;
        }

        /// <summary>
        /// 设置视频清晰度
        /// </summary>
        /// <param name="videoQuality"></param>
        public void SetVideoQuality(VideoQuality videoQuality)
        {
            m_quality = (int)videoQuality;
        }



        public void SetHelper(IModuleHelper helper)
        {
            m_moduleHelper = helper;
        }

        /// <summary>
        /// The order matters: the render texture must exist before FindWebCamera makes it the
        /// camera's target. Capture starts at once if the webcam module already reports it is
        /// running.
        /// </summary>
        public void InitNetCam(IWebCamUtility webCamUtility, GameObject go)
        {
            m_CamStarted = webCamUtility.camStarted;
            m_WebCamUtility = webCamUtility;
            m_WebCamWidth = 720;
            m_WebCamHeight = 720;

            m_RenderTextureLocal = new RenderTexture(m_WebCamWidth, m_WebCamHeight, -1, RenderTextureFormat.ARGB32)
            {
                antiAliasing = 1
            };
            m_TextureRemote = new Texture2D(m_WebCamWidth, m_WebCamHeight, TextureFormat.RGB24, false);
            m_TextureLocal = new Texture2D(m_WebCamWidth, m_WebCamHeight, TextureFormat.RGB24, false);
            FindWebCamera();
            // Puts go on the WebCam layer, the only layer the capture camera's culling mask
            // renders.
            go.SetLayerRecursively(LayerMask.NameToLayer("WebCam"));
        }

        public void TestTexture(UtilityModuleAction<Texture2D> UtilityModuleAction)
        {
            m_UtilityModuleAction = UtilityModuleAction;
        }

        public void TestRT(UtilityModuleAction<RenderTexture> UtilityModuleAction)
        {
            // Invokes the callback at once with the current render texture, which is null before
            // InitNetCam.
            UtilityModuleAction.Invoke(m_RenderTextureLocal);
        }

        void FindWebCamera()
        {
            // Reuses any scene object named WebCam; GetOrAddComponent below covers a found object
            // that has no Camera.
            GameObject go = GameObject.Find("WebCam");
            if (go == null)
            {
                go = new GameObject("WebCam", typeof(Camera));
            }
            m_CameraObj = go;

            m_CaptureVideoCamera = go.GetOrAddComponent<Camera>();
            // Clearing only depth leaves colour from earlier frames in the target, and HDR and
            // MSAA are off to match the single-sample ARGB32 render texture.
            m_CaptureVideoCamera.depth = -1f;
            m_CaptureVideoCamera.orthographic = true;
            m_CaptureVideoCamera.useOcclusionCulling = false;
            m_CaptureVideoCamera.cullingMask = LayerMask.GetMask("WebCam");
            m_CaptureVideoCamera.allowHDR = false;
            m_CaptureVideoCamera.allowMSAA = false;
            m_CaptureVideoCamera.clearFlags = CameraClearFlags.Depth;
            m_CaptureVideoCamera.backgroundColor = Color.clear;
            m_CaptureVideoCamera.targetTexture = m_RenderTextureLocal;
        }

        public int width { get; }

        public int height { get; }

        public WebCamTexture webCam { get; }

        public bool camStarted { get; }

        public void InitWebCam(int width, int height, int fps, bool isFrontFacing)
        {
            m_WebCamWidth = width;
            m_WebCamHeight = height;
            m_WebCamUtility.InitWebCam(width, height, fps, isFrontFacing);
        }


        public void StartWebCam(UtilityModuleAction<WebCamTexture, string> nativeAssetCall)
        {
            m_CamStarted = true;
            // Capture is turned on even when the device is already running; in that case the
            // device is not restarted and nativeAssetCall is not invoked.
            if (m_WebCamUtility.camStarted) { return; }
            m_WebCamUtility.StartWebCam(nativeAssetCall);
        }

        public void ChangeWebCam(bool isFrontFacing, UtilityModuleAction<WebCamTexture, string> nativeAssetCall)
        {
            m_CamStarted = true;
            m_WebCamUtility.ChangeWebCam(isFrontFacing, nativeAssetCall);
        }

        public void StopWebCam()
        {
            // Clearing the flag stops FixedUpdate from starting new captures.
            m_CamStarted = false;
            m_WebCamUtility.StopWebCam();
        }
    }
}
