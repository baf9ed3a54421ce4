/*
 * Tile that shows one user's live video, either the local user or another member, and lets the
 * viewer mute that user's voice or hide their video. ConstructFromXML wires the buttons and starts
 * a one-second timer that hides the control bar when idle. InitLiveStream binds the user id to
 * youMe callbacks for member presence and incoming video frames, and joins the channel first when
 * the tile is the local user. The click handlers and those callbacks both read and write Bvoice,
 * Bvideo, m_LiveSwitchIndex, m_LiveVoiceIndex and the LiveCtr page. Dispose frees both textures,
 * removes the timer and calls StopCapture, which unbinds the callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using UtilityModule;
using UnityEngine.UI;
namespace melnera
{
    public class UILiveStream : GComponent
    {
        /// <summary>
        /// The numeric order matters: SetLiveStatus writes the enum value straight into LiveCtr as
        /// its page index.
        /// </summary>
        public enum LiveStaus {OffLine,Live,Masking,NoPicture }

        public enum Self { Self,Other}

        public const string URL = "ui://CommonPackage/LiveStreaming";

        /// <summary>
        /// ui_WebCam shows frames received through youMe, and ui_NativeCam shows the local camera
        /// preview from StartWebCam.
        /// </summary>
        GLoader ui_WebCam, ui_NativeCam;

        GTextField ui_StarNum;

        /// <summary>
        /// On m_isShow, page 1 shows the control bar and page 0 hides it.
        /// </summary>
        Controller m_LiveCtr ,m_SelfCtr,m_RankCtr,m_isShow,m_isMe;

        GButton m_voiceBtn, m_vidioBtn, m_openBtn;

        public string userId
        { get { return this.m_userId; } }

        string m_userId;
        string m_roomId;

        int m_buffer;

        /// <summary>
        /// 1 while the video-off path has paused rendering, and frames from BindVideoTexture are
        /// not drawn unless this is 0.
        /// </summary>
        int m_LiveSwitchIndex;

        /// <summary>
        /// 1 when the voice is muted by either button. A member-join event reapplies the listening
        /// choice and sets NoPicture only while this is 0.
        /// </summary>
        int m_LiveVoiceIndex;

        LiveStaus m_LiveStatus;

        Self m_Self;

        Dictionary<string, Self> dictionary = new Dictionary<string, Self>();

        Rect m_webCamRect;

        /// <summary>
        /// m_NTexture wraps frames from youMe and m_NativeTexture wraps the local camera. Each is
        /// created on its first frame, reloaded on later frames and disposed in Dispose.
        /// </summary>
        NTexture m_NTexture;
        NTexture m_NativeTexture;

        public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
        {
            base.ConstructFromXML(cxml);
            // A dotted path reaches a child inside the named sub-component.
            this.ui_WebCam = GetChildByPath("WebCam.WebCam").asLoader;
            this.ui_NativeCam = GetChildByPath("NativeCam.NativeCam").asLoader;
            this.ui_StarNum = GetChild("StarNum").asTextField;
            m_voiceBtn = GetChild("voiceBtn").asButton;
            m_vidioBtn = GetChild("vidioBtn").asButton;
            m_openBtn = GetChild("openBtn").asButton;
            m_isMe = GetController("isMe");
            m_isShow = GetController("isSow");
            m_RankCtr = GetController("RankCtr");
            m_LiveCtr = GetController("LiveCtr");
            m_SelfCtr = GetController("Self");
            m_LiveSwitchIndex = 0;
            m_LiveVoiceIndex = 0;
            m_LiveStatus = LiveStaus.OffLine;
            this.ui_WebCam.SetPivot(0.5f, 0.5f);
            this.ui_NativeCam.SetPivot(0.5f, 0.5f);
            this.m_webCamRect = new Rect(0f, 0f, this.ui_WebCam.width, this.ui_WebCam.height);
            // An empty m_userId marks the tile as unbound, and InitLiveStream binds only while it
            // is empty.
            this.m_userId = string.Empty;
            this.SetStar(0, 0);
            // NotSet means neither button has chosen yet, so join events and first-frame events
            // leave listening untouched.
            m_CurListenOtherVoice  = ListenOtherVoice.NotSet;

            // Resetting m_IdleSeconds restarts the auto-hide countdown kept by OnTimeRepeat.
            m_openBtn.onClick.Add(() =>
            {
                m_IdleSeconds = 0;
                m_isShow.selectedIndex = 1;
            });

            m_voiceBtn.onClick.Add(() =>
            {
                m_IdleSeconds = 0;
                // Each click flips between muted and listening; LiveVoiceIndex 1 marks the
                // classmate as muted so a member-join event will not overwrite the listening
                // state.
                Bvoice = !Bvoice;

                if (Bvoice)
                {
                    m_CurListenOtherVoice = ListenOtherVoice.NotListen;
                    GameEntry.youMe.SetListenOtherVoice(m_userId, false);
                    m_voiceBtn.asCom.GetController("c1").selectedIndex = 1;
                    m_voiceBtn.asCom.GetController("content").selectedIndex = 1;
                    m_LiveVoiceIndex = 1;
                }
                else
                {
                    m_CurListenOtherVoice = ListenOtherVoice.Listen;
                    GameEntry.youMe.SetListenOtherVoice(m_userId, true);
                    m_voiceBtn.asCom.GetController("c1").selectedIndex = 0;
                    m_voiceBtn.asCom.GetController("content").selectedIndex = 0;
                    m_LiveVoiceIndex = 0;
                }
                
                m_isShow.selectedIndex = 0;
            });

            m_vidioBtn.onClick.Add(() =>
            {
                m_IdleSeconds = 0;
                // Only the turning-off path is handled here; turning back on is done by the n31
                // button, which flips Bvideo again.
                Bvideo = !Bvideo;
                if (Bvideo)
                {
                    GameEntry.youMe.SetListenOtherVoice(m_userId, false);//不监听声音
                    m_voiceBtn.asCom.GetController("c1").selectedIndex = 1;
                    m_voiceBtn.asCom.GetController("content").selectedIndex = 1;
                    m_LiveSwitchIndex = 1;
                    m_LiveVoiceIndex = 1;

                    this.SetLiveStatus(LiveStaus.Masking);
                    GetController("isVidio").selectedIndex = 1;
                    m_SelfCtr.SetSelectedIndex(0);

                    GameEntry.youMe.PauseVideoRender(m_userId, m_Self == Self.Self);

                }
                m_isShow.selectedIndex = 0;
            });

            GetChild("n31").asButton.onClick.Add(() =>
            {
                // The voice comes back only if the voice button had not muted it.
                GameEntry.youMe.SetListenOtherVoice(m_userId, !Bvoice);
                m_voiceBtn.asCom.GetController("c1").selectedIndex = Bvoice ? 1 : 0;
                m_voiceBtn.asCom.GetController("content").selectedIndex = Bvoice ? 1 : 0;
                m_LiveSwitchIndex = 0;
                m_LiveVoiceIndex = Bvoice ? 1 : 0;
                // Flips rather than clears Bvideo, so it stays in step only if this button is
                // reached after the video-off path.
                Bvideo = !Bvideo;
                m_SelfCtr.SetSelectedIndex(1);
                this.SetLiveStatus(LiveStaus.Live);
                GameEntry.youMe.ResumeVideoRender(m_userId, m_Self == Self.Self);
                GetController("isVidio").selectedIndex = 0;
            });

            // Ticks every second. A repeat count of 0 keeps the timer running until Dispose
            // removes it.
            Timers.inst.Add(1, 0, OnTimeRepeat);

            // Registered here and unregistered in StopCapture with the same method, so the pair
            // matches.
            GameEntry.youMe.BindApplicationPause(OnApplicationPause);
            
        }

        void OnTimeRepeat(object o)
        {
            // Counts whole seconds since the last button click. Clicks reset it to 0, and the
            // fourth tick without a click makes it 4, which is over 3, so the bar hides after
            // about four seconds.
            m_IdleSeconds++;
            if (m_IdleSeconds > 3)
            {
                m_isShow.selectedIndex = 0;
            }
        }

        public void SetRotation(float f)
        {
            // InitLiveStream passes 90 for the local user; in landscape this becomes -90.
            this.ui_WebCam.rotation = GameEntry.orientation.isPortrait ? f : -f;
        }

        public void SetStar(int starNum, int rank)
        {
            // rank selects the RankCtr page directly, so it must be a valid page index.
            // ConstructFromXML calls this with 0, 0.
            this.ui_StarNum.text = starNum.ToString();
            m_RankCtr.SetSelectedIndex(rank);
        }

        bool isShow;

        public void StartWebCam()
        {
            int width = (int)this.ui_WebCam.width;
            int height = (int)this.ui_WebCam.height;
            int iFps = 30;
            GameEntry.webCam.InitWebCam(width, height, iFps, true);
            // Runs for each camera frame. The first frame switches the tile to Live and creates
            // the texture, and later frames reload the same NTexture.
            GameEntry.webCam.StartWebCam(delegate (WebCamTexture texture, string deviceName)
            {
                isShow = true;
                if (m_LiveStatus != LiveStaus.Live)
                {
                    SetLiveStatus(LiveStaus.Live);
                }

                if (this.m_NativeTexture == null)
                {
                    this.m_NativeTexture = new NTexture(texture);
                }
                else
                {
                    this.m_NativeTexture.Reload(texture);
                }
                this.ui_NativeCam.texture = this.m_NativeTexture;
            });
        }

        public void StopWebCam()
        {
            GameEntry.webCam.StopWebCam();
        }

        public void InitLiveStream(string userId, string roomId, Self self)
        {
            // A tile already bound to a user ignores further calls. Only Dispose clears m_userId,
            // which allows binding again.
            if (!string.IsNullOrEmpty(m_userId))
            {
                return;
            }

            this.m_userId = userId;

            this.m_roomId = roomId;

            // Frees the local preview texture only when it was live; the next preview frame makes a
            // new one.
            bool isLive = (this.m_LiveStatus == LiveStaus.Live) && (this.m_NativeTexture != null);
            if (isLive)
            {
                this.m_NativeTexture.Dispose();
                this.m_NativeTexture = null;
            }

            m_Self = self;

            // Only the local user joins the channel here, through JoinRoom with fixed video and
            // audio limits.
            bool isSelf = self == Self.Self;
            if (isSelf)
            {
                m_isMe.selectedIndex = 1;
                JoinRoom(userId, roomId);
                SetRotation(90f);
            }
            else
            {
                SetRotation(-90f);
            }

            // When b is true the user is present: unless the voice is muted, the saved listening
            // choice is reapplied and the tile shows NoPicture until a frame arrives. When b is
            // false every toggle, index and controller returns to its offline value, so a
            // returning user starts fresh.
            GameEntry.youMe.ReceiveMemberChange(this.m_userId, delegate (bool b)
            {
                if (b)
                {
                    if(m_LiveVoiceIndex == 0)
                    {
                        if (m_CurListenOtherVoice == ListenOtherVoice.Listen)
                        {
                            GameEntry.youMe.SetListenOtherVoice(m_userId, true);
                        }
                        else if(m_CurListenOtherVoice == ListenOtherVoice.NotListen)
                        {
                            GameEntry.youMe.SetListenOtherVoice(m_userId, false);
                        }
                        this.SetLiveStatus(LiveStaus.NoPicture);
                    }
                }
                else
                {
                    this.SetLiveStatus(LiveStaus.OffLine);
                    m_isShow.selectedIndex = 0;
                    GetController("isVidio").selectedIndex = 0;
                    m_SelfCtr.SetSelectedIndex(0);
                    Bself = false;
                    Bvideo = false;
                    m_LiveSwitchIndex = 0;
                    m_LiveVoiceIndex = 0;
                    m_voiceBtn.asCom.GetController("c1").selectedIndex = 0;
                    m_voiceBtn.asCom.GetController("content").selectedIndex = 0;
                }
            });

            // The first frame sets the Self page to 0 for the local user and 1 for anyone else.
            // Bself stops later frames from changing it, and the member-leave handler clears Bself
            // again.
            GameEntry.youMe.BindVideoTexture(this.m_userId, delegate (Texture2D texture2D)
            {
                if (!Bself)
                {
                    m_SelfCtr.SetSelectedIndex(isSelf ? 0 : 1);
                }
                Bself = true;

                //需要判断当前是否是摄像头模式
                if (m_LiveSwitchIndex == 0)
                {
                    if (this.m_NTexture == null)
                    {
                        this.m_NTexture = new NTexture(texture2D);
                    }
                    else
                    {
                        this.m_NTexture.Reload(texture2D);
                    }
                    this.ui_WebCam.texture = this.m_NTexture;
                    // The first drawn frame after any other status turns the tile Live and
                    // reapplies the saved listening choice.
                    if (this.m_LiveStatus != LiveStaus.Live)
                    {
                        this.SetLiveStatus(LiveStaus.Live);
                        if(m_CurListenOtherVoice == ListenOtherVoice.Listen)
                        {
                            GameEntry.youMe.SetListenOtherVoice(m_userId, true);
                        }
                        else if (m_CurListenOtherVoice == ListenOtherVoice.NotListen)
                        {
                            GameEntry.youMe.SetListenOtherVoice(m_userId, false);
                        }
                    }
                }
            });
        }

        bool Bself = false;
        bool Bvideo = false;
        bool Bvoice = false;
        int m_IdleSeconds = 0;

        private void JoinRoom(string userId, string roomId)
        {
            int maxVideo = 240;
            int maxAudio = 320;
            GameEntry.youMe.JoinChannel(userId, roomId, maxVideo, maxAudio);
        }

        void SetLiveStatus(LiveStaus liveStatus)
        {
            this.m_LiveStatus = liveStatus;
            this.m_LiveCtr.SetSelectedIndex((int)liveStatus);
        }

        void OnLiveSwitchChange()
        {
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

        }

        public override void Dispose()
        {
            base.Dispose();
            if (this.m_NTexture != null)
            {
                this.m_NTexture.Dispose();
                this.m_NTexture = null;
            }
            if (this.m_NativeTexture != null)
            {
                this.m_NativeTexture.Dispose();
                this.m_NativeTexture = null;
            }

            Timers.inst.Remove(OnTimeRepeat);

            // StopCapture runs before m_userId is cleared, because it needs the id to unbind the
            // youMe callbacks.
            StopCapture();
            m_userId = string.Empty;
        }

        /// <summary>
        /// Returns every controller to page 0 and unbinds the callbacks. When this is called
        /// without Dispose, m_userId stays set, so a later InitLiveStream returns early.
        /// </summary>
        public void StopCapture()
        {
            SetLiveStatus(LiveStaus.OffLine);
            m_SelfCtr.SetSelectedIndex(0);
            GetController("isVidio").selectedIndex = 0;
            m_isShow.selectedIndex = 0;
            m_isMe.selectedIndex = 0;
            if (!string.IsNullOrEmpty(m_userId))
            {
                GameEntry.youMe.UnBindVideoTexture(m_userId);
                GameEntry.youMe.UnReceiveMemberChange(this.m_userId);
            }

            GameEntry.youMe.UnBindApplicationPause(this.OnApplicationPause);
        }

        private void OnApplicationPause(bool pause)
        {
        }

        public static UILiveStream CreateInstance()
        {
            // The as cast gives null when the created object is not a UILiveStream.
            return UIPackage.CreateObject("CommonPackage", "LiveStreaming") as UILiveStream;
        }
        /// <summary>
        /// Stays NotSet until a voice button is clicked. Listen and NotListen then record the last
        /// choice for later join events and frame events.
        /// </summary>
        enum ListenOtherVoice
        {
            NotSet,
            Listen,
            NotListen
        }

        ListenOtherVoice m_CurListenOtherVoice;
    }
}
