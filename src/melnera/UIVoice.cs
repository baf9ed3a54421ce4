/*
 * Voice recording widget. A fill image tracks elapsed time, two mirrored sound bars follow the
 * microphone level, and looping transitions animate the bars. StartRecording starts microphone
 * detection, a fill tween and a one-shot timer that fetches the recorded bytes. The byte callback
 * sets m_MicEnd, and the next OnUpdate stops detection and resets speaker output. Dispose sets
 * m_IsClose, so later timer and level callbacks do nothing.
 */
using GameFramework.DataTable;
using UnityEngine;
using UtilityModule;
using GameFramework;
using FairyGUI;
using GameFramework.Event;
using System;
namespace melnera
{
    public class UIVoice : GComponent
    {
        public const string URL = "ui://BeInClassMainPackage/Voice";
        GImage imgTime;
        GGraph SoundLeft;
        GGraph SoundRight;
        float Max;
        Transition leftTransition;
        Transition rightTransition;
        bool m_IsClose;

        public override void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
            base.ConstructFromXML(xml);
            imgTime = GetChild("n3").asImage;
            SoundLeft = GetChildByPath("soundLeft.mask").asGraph;
            // Max keeps the mask's designed width, read before the width is set to zero.
            Max = SoundLeft.width;
            SoundRight = GetChildByPath("soundRight.mask").asGraph;


            leftTransition = GetChild("soundLeft").asCom.GetTransition("t0");
            rightTransition = GetChild("soundRight").asCom.GetTransition("t1");

            SoundLeft.width = 0f;
            SoundRight.width = 0f;
            m_IsClose = false;
        }

        public void PlayVoiceAnimation()
        {
            leftTransition.Play();
            rightTransition.Play();
            // Repeats every 1.75 s until the view is disposed; a second call restarts it.
            Timers.inst.Add(1.75f, -1, OnVoiceRepeat);
        }

        private void OnVoiceRepeat(object o)
        {
            // Hides the seven bar pieces on both sides before replaying, so each loop starts from
            // empty.
            clearVoice();
            leftTransition.Play();
            rightTransition.Play();
        }

        //计算进度条是宽度
        public void SetVolume(float num)
        {
            // The width is the level times a fixed 236 px, so a level of 0.5 gives 118 px on both
            // bars.
            float nowWidth = 236f * num;
            SoundRight.width = SoundLeft.width = nowWidth;
        }

        public void clearVoice()
        {
            GetChildByPath("soundLeft.n14").visible = false;
            GetChildByPath("soundLeft.n13").visible = false;
            GetChildByPath("soundLeft.n9").visible = false;
            GetChildByPath("soundLeft.n10").visible = false;
            GetChildByPath("soundLeft.n11").visible = false;
            GetChildByPath("soundLeft.n12").visible = false;
            GetChildByPath("soundLeft.n8").visible = false;

            GetChildByPath("soundRight.n14").visible = false;
            GetChildByPath("soundRight.n13").visible = false;
            GetChildByPath("soundRight.n9").visible = false;
            GetChildByPath("soundRight.n10").visible = false;
            GetChildByPath("soundRight.n11").visible = false;
            GetChildByPath("soundRight.n12").visible = false;
            GetChildByPath("soundRight.n8").visible = false;

        }

        bool m_MicEnd;
        

        /// <summary>
        /// Records for the given seconds; action gets the bytes once, unless the view was disposed first.
        /// </summary>
        public void StartRecording(int seconds, Action<byte[]> action)
        {

            // The fill goes from 0 to 1 over the recording time, so a 10 s recording is half full
            // at 5 s.
            GTween.To(0, 1, seconds).SetTarget(imgTime, TweenPropType.FillAmout);

            GameEntry.devicePro.StartMicrophoneDetection(seconds);

            m_MicEnd = false;

            // Fires once after the given seconds and asks for the recorded bytes only if the view
            // is still open.
            Timers.inst.Add(seconds, 1, (o)=> {
                if (!m_IsClose)
                {
                    GameEntry.devicePro.GetMicrophoneData(
                        (bytes) => {
                            action(bytes);
                            m_MicEnd = true;
                        });
                }

            });

            GameEntry.devicePro.UpdateFrameMicOutData((voice) =>
            {
                if (!m_IsClose)
                {
                    // Levels under 0.05 draw empty bars, and a level of 0.3 gives about 71 px.
                    if (voice >= 0.05f)
                    {
                        SetVolume(voice);

                    }
                    else
                    {
                        SetVolume(0);
                    }
                }
            });
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // The byte callback only sets the flag; detection is stopped here on the next frame
            // update.
            if (m_MicEnd == true)
            {
                GameEntry.devicePro.StopMicrophoneDetection();
                GameEntry.youMe.SetOutputToSpeaker(false);
                GameEntry.youMe.SetOutputToSpeaker(true);
                m_MicEnd = false;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            Timers.inst.Remove(OnVoiceRepeat);
           
            // Set after base.Dispose; callbacks that fire later check it and skip their work on
            // the disposed view.
            m_IsClose = true;
        }
    }

}
