/*
 * Walks the user through a speaker, microphone and camera check. CheckNext advances m_CheckType
 * from None through Speak, Mic and Cam, and the DeviceCtr page follows the enum value at each
 * step. The sure and cancel buttons record a pass or fail for the current step in m_CheckTypeDic
 * before moving on, and leaving a step stops that step's detection on devicePro. After the Cam
 * answer, the recorded results pick a summary text and the Pass or NoPass page. A nonzero lesson
 * id from the window parameters puts the window in lesson mode, where finishing opens the welcome
 * view with the same parameters; otherwise finishing only closes the window.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;
using UtilityModule;

namespace melnera
{
    public class DeviceProWindowController : WindowControllerBase
    {
        /// <summary>
        /// Values double as DeviceCtr page indices, from None at 0 to Pass at 5. Speak, Mic and
        /// Cam, as 1, 2 and 3, are summed in CheckNext to name the failed devices.
        /// </summary>
        enum CheckType
        {
            None, Speak, Mic, Cam, NoPass, Pass
        }
        private GButton ui_AllBtn;
        private GButton ui_CloseBtn;
        private GButton ui_CheckBtn;
        private GButton ui_SureBtn;
        private GButton ui_CancelBtn;
        private GButton ui_SpeakBtn;
        private GLoader ui_WebCam;
        private GButton ui_ReTestBtn;
        private GButton ui_IgnoreBtn;
        private GButton ui_BeginBtn;
        private GButton ui_AgainBtn;
        private UIRadio ui_UIRadio;
        private GButton ReTestBtnNo;
        private GComponent ui_Device_Speak;
        private GComponent ui_Device_Mic;
        private GComponent ui_Device_Cam;
        private GComponent ui_Check_Speak;
        private GComponent ui_Check_Mic;
        private GComponent ui_Check_Cam;
        private Controller m_DeviceCtr;


        /// <summary>
        /// The step now shown; CheckNext reads it to decide which detection to stop and where to go
        /// next.
        /// </summary>
        private CheckType m_CheckType;
        /// <summary>
        /// Pass or fail per answered step, filled by OnSureBtn and OnCancelBtn; CheckNext reads the
        /// entries for all three devices once Cam is answered.
        /// </summary>
        private Dictionary<CheckType, bool> m_CheckTypeDic;
        /// <summary>
        /// Created from the first camera frame and reloaded with each later frame, so the loader
        /// keeps a single texture wrapper.
        /// </summary>
        private NTexture m_NTexture;
        private GTextField ui_SelectTxt;
        private GTextField textResult;
        private object m_userData;
        private int m_LessonId;
        private GButton ui_stopSpeakBtn;
        private Controller m_speakState;
        private Controller isShow;
        private bool m_IsSpeakerTesting;
        private GGraph SoundLeft;
        private GGraph SoundRight;
        private float Max;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            // userData must be a WindowParams whose Params is an object array starting with
            // CourseDetailsData. Without userData, m_LessonId stays 0 and the window opens in
            // check-only mode.
            if (userData != null)
            {
                WindowParams param = userData as WindowParams;
                object[] objects = param.Params as object[];
                CourseDetailsData courseDetailsData = objects[0] as CourseDetailsData;
                m_LessonId = courseDetailsData.lessonId;
                // The whole array is kept so it can be handed on to the welcome view.
                m_userData = objects;
            }
            SoundLeft = View.GetChildByPath("soundLeft.mask").asGraph;
            Max = SoundLeft.width;
            SoundRight = View.GetChildByPath("soundRight.mask").asGraph;
            isShow = View.GetController("isShow");
            ui_CloseBtn = View.GetChild("CloseBtn").asButton;
            ui_CheckBtn = View.GetChild("CheckBtn").asButton;
            ui_SureBtn = View.GetChild("SureBtn").asButton;
            ui_CancelBtn = View.GetChild("CancelBtn").asButton;
            ReTestBtnNo = View.GetChild("ReTestBtnNo").asButton;
            
            ui_SpeakBtn = View.GetChild("SpeakBtn").asButton;
            ui_AllBtn = View.GetChild("BtnAll").asButton;
            ui_WebCam = View.GetChild("WebCam").asLoader;
            ui_WebCam.SetPivot(0.5f, 0.5f);
            ui_UIRadio = View.GetChild("SelectBtn") as UIRadio;
            ui_ReTestBtn = View.GetChild("ReTestBtn").asButton;
            ui_IgnoreBtn = View.GetChild("IgnoreBtn").asButton;
            ui_BeginBtn = View.GetChild("BeginBtn").asButton;
            ui_AgainBtn = View.GetChild("AgainBtn").asButton;
            ui_SelectTxt= View.GetChild("n100").asTextField;
            textResult = View.GetChild("n91").asTextField;
            // Lesson mode shows isShow page 0 with lesson-start labels. Check-only mode shows page
            // 1, hides the radio and its text, and moves both retest buttons to fixed positions.
            if (m_LessonId != 0)
            {
                ui_IgnoreBtn.title = "无视问题，继续上课";
                ui_BeginBtn.title = "开始上课";
                isShow.selectedIndex = 0;
            }
            else
            {
                isShow.SetSelectedIndex(1);
                ui_UIRadio.visible = false;
                ui_SelectTxt.visible = false;
                ui_BeginBtn.title = "知道了";
                ui_ReTestBtn.SetXY(136, 399);
                ReTestBtnNo.SetXY(465, 399);
            }
            m_DeviceCtr = View.GetController("DeviceCtr");

            ui_stopSpeakBtn = View.GetChild("stopSpeakBtn").asButton;
            m_speakState = View.GetController("speakState");
            m_speakState.SetSelectedIndex(0);
            ui_Device_Speak = View.GetChild("Device_Speak").asCom;
            ui_Device_Mic = View.GetChild("Device_Mic").asCom;
            ui_Device_Cam = View.GetChild("Device_Cam").asCom;

            ui_Check_Speak = View.GetChild("Check_Speak").asCom;
            ui_Check_Mic = View.GetChild("Check_Mic").asCom;
            ui_Check_Cam = View.GetChild("Check_Cam").asCom;

            // Starts on page 0 (None); the first CheckBtn click moves to Speak.
            m_CheckType = CheckType.None;
            m_DeviceCtr.SetSelectedIndex((int)m_CheckType);

            // Empty until the first answer, so a fresh window carries no results from earlier
            // runs.
            m_CheckTypeDic = new Dictionary<CheckType, bool>();
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_AllBtn.onClick.Add(OnSpeakAllBtn);
            ui_CloseBtn.onClick.Add(OnCloseBtn);
            ui_CheckBtn.onClick.Add(OnCheckBtn);
            ui_CancelBtn.onClick.Add(OnCancelBtn);
            ui_SureBtn.onClick.Add(OnSureBtn);
            ui_SpeakBtn.onClick.Add(OnSpeakAllBtn);
            ui_stopSpeakBtn.onClick.Add(OnStopSpeakBtn);
            ui_ReTestBtn.onClick.Add(OnReTestBtn);
            // ReTestBtnNo acts like the ignore button, and AgainBtn like the retest button.
            ReTestBtnNo.onClick.Add(OnIgnoreBtn);
            ui_IgnoreBtn.onClick.Add(OnIgnoreBtn);
            ui_BeginBtn.onClick.Add(OnBeginBtn);
            ui_AgainBtn.onClick.Add(OnReTestBtn);
            ui_UIRadio.onClick.Add(OnSelectBtn);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            ui_AllBtn.onClick.Remove(OnSpeakAllBtn);
            ui_CloseBtn.onClick.Remove(OnCloseBtn);
            ui_CheckBtn.onClick.Remove(OnCheckBtn);
            ui_CancelBtn.onClick.Remove(OnCancelBtn);
            ui_SureBtn.onClick.Remove(OnSureBtn);
            ui_SpeakBtn.onClick.Remove(OnSpeakAllBtn);
            ui_stopSpeakBtn.onClick.Remove(OnStopSpeakBtn);
            ui_ReTestBtn.onClick.Remove(OnReTestBtn);
            ReTestBtnNo.onClick.Remove(OnIgnoreBtn);
            ui_IgnoreBtn.onClick.Remove(OnIgnoreBtn);
            ui_BeginBtn.onClick.Remove(OnBeginBtn);
            ui_AgainBtn.onClick.Remove(OnReTestBtn);
            ui_UIRadio.onClick.Remove(OnSelectBtn);
          
        }
        /// <summary>
        /// Both volume masks get a width of 1000 times the level, so 0.12 gives 120; the mic
        /// callback passes 0 for levels under 0.04.
        /// </summary>
        public void SetVolume(float num)
        {
            float countWidth = 1000 * num;
            SoundRight.width = SoundLeft.width = countWidth;
        }
        private void OnCloseBtn()
        {
            Close();
        }

        /// <summary>
        /// Restarts from None so CheckNext opens the Speak step; entries already in m_CheckTypeDic
        /// are overwritten as the steps are answered again.
        /// </summary>
        private void OnCheckBtn()
        {
            m_CheckType = CheckType.None;
            CheckNext();
        }

        /// <summary>
        /// Records a fail for the step now shown, then advances.
        /// </summary>
        private void OnCancelBtn()
        {
            m_CheckTypeDic[m_CheckType] = false;
            CheckNext();
        }

        /// <summary>
        /// Records a pass for the step now shown, then advances.
        /// </summary>
        private void OnSureBtn()
        {
            m_CheckTypeDic[m_CheckType] = true;
            CheckNext();
        }

        /// <summary>
        /// Called after every answer or restart. It first stops the detection of the step being
        /// left, then either finishes after Cam or moves on to the next step.
        /// </summary>
        private void CheckNext()
        {
            if (m_CheckType == CheckType.Speak)
            {
                GameEntry.devicePro.StopSpeakerDetection();
            }
            if (m_CheckType == CheckType.Mic)
            {
                GameEntry.devicePro.StopMicrophoneDetection();
            }
            if (m_CheckType == CheckType.Cam)
            {
                GameEntry.devicePro.StopWebCamDetection();
            }
            if (m_CheckType == CheckType.Cam)
            {
                bool allPassed = true;
                string resultText = "请家长检查{0},保证正常上课";
                int sum = 0;
                // Walks from Speak (1) up to the number of recorded answers, which is three once
                // every device has one, and adds the enum value of each failed device to sum.
                for (int checkType = (int)CheckType.Speak; checkType <= m_CheckTypeDic.Count; checkType++)
                {
                    if (!m_CheckTypeDic[(CheckType)checkType])
                    {
                        allPassed = false;
                        sum += checkType;
                    }
                }
                // Each sum names the failed set: 1 is the speaker, 2 the microphone, 4 speaker and
                // camera (1+3), 5 microphone and camera (2+3), and 6 all three. A sum of 3 is
                // either the camera alone or speaker plus microphone (1+2), told apart by the Cam
                // result.
                switch (sum)
                {
                    case 1:
                        resultText = string.Format(resultText, "扬声器");
                        break;
                    case 2:
                        resultText = string.Format(resultText, "麦克风");
                        break;
                    case 3:
                        if (m_CheckTypeDic[CheckType.Cam])
                            resultText = string.Format(resultText, "扬声器,麦克风");
                        else
                            resultText = string.Format(resultText, "摄像头");
                        break;
                    case 4:
                        resultText = string.Format(resultText, "扬声器,摄像头");
                        break;
                    case 5:
                        resultText = string.Format(resultText, "麦克风,摄像头");
                        break;
                    case 6:
                        resultText = string.Format(resultText, "扬声器,麦克风,摄像头");
                        break;
                    default:
                        break;
                }
                textResult.text = resultText;
                m_CheckType = allPassed ? CheckType.Pass : CheckType.NoPass;
                m_DeviceCtr.SetSelectedIndex((int)m_CheckType);
                // Every device row shows state 2 when all passed; otherwise 2 marks a pass and 1 a
                // fail.
                SetDeviceItem(ui_Device_Speak, m_CheckTypeDic[CheckType.Speak] || allPassed ? 2 : 1);
                SetDeviceItem(ui_Device_Mic, m_CheckTypeDic[CheckType.Mic] || allPassed ? 2 : 1);
                SetDeviceItem(ui_Device_Cam, m_CheckTypeDic[CheckType.Cam] || allPassed ? 2 : 1);
                return;
            }
            // Only None, Speak and Mic can advance; Cam is handled above, and the Pass and NoPass
            // steps go nowhere.
            if (m_CheckType + 1 <= CheckType.Cam)
            {
                m_CheckType = m_CheckType + 1;
                m_DeviceCtr.SetSelectedIndex((int)m_CheckType);
                // Status for each row on the step now shown: 0 for the current device, 1 for
                // devices still ahead, and 2 or 3 for earlier devices that passed or failed.
                int speak = 0, mic = 0, cam = 0;
                if (m_CheckType == CheckType.Speak)
                {
                    ui_SureBtn.title = "能听清";
                    ui_CancelBtn.title = "没声音";
                    speak = 0; mic = 1; cam = 1;
                }
                if (m_CheckType == CheckType.Mic)
                {
                    ui_SureBtn.title = "有变化";
                    ui_CancelBtn.title = "没变化";
                    //麦克风
                    GameEntry.devicePro.StartMicrophoneDetection();
                    // Levels under 0.04 draw as 0, so faint noise leaves both bars empty.
                    GameEntry.devicePro.UpdateFrameMicOutData((voice) =>
                    {
                        if (voice >= 0.04f)
                        {
                            SetVolume(voice);
                        }
                        else
                        {
                            SetVolume(0);
                        }
                    });
                    speak = m_CheckTypeDic[CheckType.Speak] ? 2 : 3;
                    mic = 0; cam = 1;
                }
                if (m_CheckType == CheckType.Cam)
                {
                    ui_SureBtn.title = "看得到";
                    ui_CancelBtn.title = "没画面";
                    // The camera is asked for the loader's current size with a refresh rate of 30.
                    int width = (int)ui_WebCam.width;
                    int height = (int)ui_WebCam.height;
                    int freshRate = 30;
                    GameEntry.devicePro.StartWebCamDetection(width, height, freshRate, true, (texture, deviceName) =>
                     {
                         if (m_NTexture == null)
                             m_NTexture = new NTexture(texture);
                         else
                             m_NTexture.Reload(texture);
                         ui_WebCam.texture = m_NTexture;
                     });
                    speak = m_CheckTypeDic[CheckType.Speak] ? 2 : 3;
                    mic = m_CheckTypeDic[CheckType.Mic] ? 2 : 3;
                    cam = 0;

                }

                SetCheckItem(ui_Check_Speak, speak);
                SetCheckItem(ui_Check_Mic, mic);
                SetCheckItem(ui_Check_Cam, cam);
            }


        }

        private void OnSpeakBtn()
        {
            if (m_CheckType == CheckType.Speak)
            {
                //扬声器
                m_speakState.SetSelectedIndex(1);
                GameEntry.devicePro.StartSpeakerDetection();
                Timers.inst.Add(8f, 1, (o) =>
                 {
                     m_speakState.SetSelectedIndex(0);
                 });
            }
        }
        private void OnSpeakAllBtn()
        {
            // m_IsSpeakerTesting toggles the speaker test; after 8 seconds the timer resets the state
            // and the flag.
            m_IsSpeakerTesting = !m_IsSpeakerTesting;
            if (m_IsSpeakerTesting)
            {
                // Outside the Speak step the flag still flips, but no test starts.
                if (m_CheckType == CheckType.Speak)
                {
                    //扬声器
                    m_speakState.SetSelectedIndex(1);
                    GameEntry.devicePro.StartSpeakerDetection();
                    // Fires once, after 8 seconds.
                    Timers.inst.Add(8f, 1, OnSpeakEnd);
                }
            }
            else
            {
              OnStopSpeakBtn();
            }
        }
        private void OnSpeakEnd(object o)
        {
            m_speakState.SetSelectedIndex(0); m_IsSpeakerTesting = false;
        }
        private void OnStopSpeakBtn()
        {
            // A stopped test's timer must not end the next one.
            Timers.inst.Remove(OnSpeakEnd);
            m_IsSpeakerTesting = false;
            if (m_CheckType == CheckType.Speak)
            {
                m_speakState.SetSelectedIndex(0);
                GameEntry.devicePro.StopSpeakerDetection();
            }
        }

        /// <summary>
        /// Restarts the check from the Speak step, as OnCheckBtn does.
        /// </summary>
        private void OnReTestBtn()
        {
            m_CheckType = CheckType.None;
            CheckNext();
        }

        /// <summary>
        /// In lesson mode, ignoring a failed check still leads to the welcome view with the
        /// original parameters.
        /// </summary>
        private void OnIgnoreBtn()
        {
            if (m_LessonId != 0)
            {
                GameEntry.FairyGUI.CloseWindow(UIView.DevicePro);
                GameEntry.FairyGUI.OpenView(UIView.BeInClassWelCome, m_userData);
            }
            else
            {
                GameEntry.FairyGUI.CloseWindow(UIView.DevicePro);
            }
        }

        /// <summary>
        /// Behaves like OnIgnoreBtn; only the button label differs between modes.
        /// </summary>
        private void OnBeginBtn()
        {
            if (m_LessonId != 0)
            {
                GameEntry.FairyGUI.CloseWindow(UIView.DevicePro);
                GameEntry.FairyGUI.OpenView(UIView.BeInClassWelCome, m_userData);
            }
            else
            {
                GameEntry.FairyGUI.CloseWindow(UIView.DevicePro);
            }
        }

        /// <summary>
        /// Stores the radio's current selection under DeviceProSwitch and saves the settings at
        /// once.
        /// </summary>
        private void OnSelectBtn()
        {
            GameEntry.Setting.SetBool("DeviceProSwitch", ui_UIRadio.Select);
            GameEntry.Setting.Save();
        }
        /// <summary>
        /// Sets the PassCtr page of a result row; CheckNext passes 2 for passed and 1 for failed.
        /// </summary>
        private void SetDeviceItem(GComponent gComponent, int select)
        {
            gComponent.GetController("PassCtr").SetSelectedIndex(select);
        }
        /// <summary>
        /// Sets the StatusCtr page of a step row with the 0 to 3 values chosen in CheckNext.
        /// </summary>
        private void SetCheckItem(GComponent gComponent, int select)
        {
            gComponent.GetController("StatusCtr").SetSelectedIndex(select);

        }
        private void SetCheckItem(GComponent gComponent)
        {
        }
        public override void OnDestroy()
        {
            // The window can close during any step, so every detection is stopped here.
            Timers.inst.Remove(OnSpeakEnd);
            GameEntry.devicePro.StopSpeakerDetection();
            GameEntry.devicePro.StopMicrophoneDetection();
            GameEntry.devicePro.StopWebCamDetection();
            base.OnDestroy();
        }

    }
}
