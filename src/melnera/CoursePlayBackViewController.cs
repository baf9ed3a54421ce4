/*
 * Drives a four-slot video view. On init the slot controls Live_0 to Live_3 are collected, and
 * InitYoume hooks four text fields Test0 to Test3 to them and fills each slot's star count and
 * rank from generated entries. When the StartLesson request answers, slot 0 is bound to the
 * logged-in user and the next slots to the other students in the response. The slot and text-field
 * arrays are static, so InitYoume can be pointed at another view's controls, and the static OnSub
 * handlers then act on whichever arrays it set last. Closing leaves all channels and reopens the
 * login view after an orientation switch.
 */
using UtilityModule;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// 上课视频回放
    /// </summary>
    public class CoursePlayBackViewController : ViewControllerBase
    {
        /// <summary>
        /// Shared by every instance and by any InitYoume caller; index i holds the control named
        /// Live_i.
        /// </summary>
        static UILiveStream[] uILiveStreams;

        private string m_userId;
        private GButton ui_CloseBtn;
        
        static GTextInput[] uITextInputs;
        public override void OnInit(System.Object userData)
        {
            base.OnInit(userData);
            // The login identity id as text; OnRequest compares it with each entry's stuId text to
            // find the user's own entry.
            m_userId = GameEntry.DataService.GetDataService<RoleDataService>().loginData.identityId.ToString();
            ui_CloseBtn= View.GetChild("ClloseBtn").asButton;
            // Exactly four slots; InitYoume, OnRequest and the OnSub handlers all index into this
            // array.
            uILiveStreams = new UILiveStream[4];
            for (int i = 0; i < 4; i++)
            {
                uILiveStreams[i] = View.GetChild("Live_" + i) as UILiveStream;
            }
            InitYoume(uILiveStreams, View);
            GameEntry.youMe.SetMicrophoneMute(false);
        }
        /// <summary>
        /// Requires View to hold children Test0 to Test3; each is made visible and touchable and
        /// gets its OnSub handler. Star data comes from four generated entries with stuId 0 to 3.
        /// Entry 0 is marked self, and stars come from the int overload of Random.Range(10,20), so
        /// they fall between 10 and 19.
        /// </summary>
        public static void InitYoume(UILiveStream[] _uILiveStreams ,GComponent View)
        {
            uITextInputs = new GTextInput[4];
            uILiveStreams = _uILiveStreams;
            for (int i = 0; i < 4; i++)
            {
                uITextInputs[i] = View.GetChild("Test" + i).asTextInput;
                uITextInputs[i].visible = true;
                uITextInputs[i].touchable = true;
            }
            uITextInputs[0].onChanged.Add(OnSub0);
            uITextInputs[1].onChanged.Add(OnSub1);
            uITextInputs[2].onChanged.Add(OnSub2);
            uITextInputs[3].onChanged.Add(OnSub3);
            List<StuVideoDTOListItem> videoDTOs = new List<StuVideoDTOListItem>();
            for (int i = 0; i < 4; i++)
            {
                videoDTOs.Add(new StuVideoDTOListItem { stuId = i, self = (i == 0 ? 1 : 0), stars = UnityEngine.Random.Range(10,20) });
            }
            if (videoDTOs != null)
            {
                // Sorts descending by self, so the self entry lands at index 0 and fills slot 0;
                // List.Sort is not stable, so entries with equal self may come out in any order.
                videoDTOs.Sort((aa, bb) => { return aa.self < bb.self ? 1 : (aa.self > bb.self ? -1 : 0); });
                int sLen = videoDTOs.Count;
                // A rank is the 1-based position of the same stuId in a star-descending copy. For
                // stars 12, 18, 15, 10 on stuId 0 to 3, stuId 0 gets rank 3 and stuId 1 gets rank
                // 1.
                List<StuVideoDTOListItem> sortByStarRankList = SortByStarRank(videoDTOs);
                int sortedListLen = sortByStarRankList.Count;
                for (int i2 = 0; i2 < sLen; i2++)
                {
                    // Entries beyond the slot count get no stars.
                    if (i2 <= uILiveStreams.Length - 1)
                    {
                        int stuId = videoDTOs[i2].stuId;
                        // Stays 0 only if the stuId is absent from the sorted copy; here the copy
                        // holds the same entries.
                        int rank = 0;
                        for (int j = 0; j < sortedListLen; j++)
                        {
                            if (sortByStarRankList[j].stuId == stuId)
                            {
                                rank = j + 1;
                                break;
                            }
                        }
                        uILiveStreams[i2].SetStar(videoDTOs[i2].stars, rank);
                    }
                }
            }
        }
        /// <summary>
        /// Returns a new list so the caller's self-first order is left untouched; entries with
        /// equal stars keep no defined order.
        /// </summary>
        private static List<StuVideoDTOListItem> SortByStarRank(List<StuVideoDTOListItem> videoDTOs)
        {
            List<StuVideoDTOListItem> list = new List<StuVideoDTOListItem>(videoDTOs.Count);
            list.AddRange(videoDTOs);
            list.Sort((aa, bb) => { return aa.stars < bb.stars ? 1 : (aa.stars > bb.stars ? -1 : 0); });
            return list;
        }

        protected override void AddEventListener()
        {
            uITextInputs[0].onChanged.Add(OnSub0);
            uITextInputs[1].onChanged.Add(OnSub1);
            uITextInputs[2].onChanged.Add(OnSub2);
            uITextInputs[3].onChanged.Add(OnSub3);

            // OnRequest runs whenever a StartLesson response arrives; RemoveEventListener
            // unregisters it by the same URL key.
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.StartLesson, OnRequest);
            ui_CloseBtn.onClick.Add(Close);

            base.AddEventListener();
        }

        private void OnRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                StartLessonData responseData = responseInfo.ToData<StartLessonData>();
                if (responseData != null)
                {
                    List<VideoDTO> stuVideoDTOList = responseData.stuVideoDTOList;
                    if (stuVideoDTOList != null)
                    {
                        // SortBySelf puts entries with larger self values first.
                        stuVideoDTOList.Sort(SortBySelf);
                        int selfNodeIndex = 0;
                        // Slot 0 always shows the logged-in user, whatever entry 0 holds; the
                        // response id is the second argument for every slot.
                        uILiveStreams[0].InitLiveStream(m_userId, responseData.id.ToString(), UILiveStream.Self.Self);
                        // Finds which later entry is the user's own; that slot gets user id "0"
                        // instead, since slot 0 already shows the user.
                        for (int i = 1; i < stuVideoDTOList.Count; i++)
                        {
                            if (stuVideoDTOList[i] != null && m_userId.Equals(stuVideoDTOList[i].stuId.ToString())) { selfNodeIndex = i; }
                        }

                        // Entries past the four slots get no stream.
                        for (int i = 1; i < stuVideoDTOList.Count && i < uILiveStreams.Length; i++)
                        {
                            if (stuVideoDTOList[i] != null)
                            {
                                if (selfNodeIndex != i)
                                    uILiveStreams[i].InitLiveStream(stuVideoDTOList[i].stuId.ToString(), responseData.id.ToString(), UILiveStream.Self.Other);
                                else
                                    uILiveStreams[i].InitLiveStream(0.ToString(), responseData.id.ToString(), UILiveStream.Self.Other);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Comparer for a descending sort on self: with self 1 against 0 it returns -1, so the
        /// entry with 1 comes first.
        /// </summary>
        int SortBySelf(VideoDTO aa, VideoDTO bb)
        {
            if (aa.self > bb.self)
                return -1;
            else if (aa.self < bb.self)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Text containing a dot is read as a rotation angle and nothing else happens, so "45.5"
        /// rotates slot 0 by 45.5. Otherwise text of exactly three characters starts slot 0 as
        /// Self, with that text as the user id and "Test001" as the second argument.
        /// </summary>
        static void OnSub0()
        {
            if (uITextInputs[0].text.Contains("."))
            {
                float angle = 0;
                if (float.TryParse(uITextInputs[0].text, out angle))
                {
                    uILiveStreams[0].SetRotation(angle);
                }
                return;
            }
            if (uITextInputs[0].text.Length == 3)
            {
                uILiveStreams[0].InitLiveStream(uITextInputs[0].text, "Test001", UILiveStream.Self.Self);
            }
        }
        /// <summary>
        /// Works like OnSub0 but for slot 1 as Other; when parsing fails the angle stays 0, so the
        /// slot is rotated to 0.
        /// </summary>
        static void OnSub1()
        {
            if (uITextInputs[1].text.Contains("."))
            {
                float angle = 0;
                float.TryParse(uITextInputs[1].text, out angle);
                uILiveStreams[1].SetRotation(angle);
                return;
            }
            if (uITextInputs[1].text.Length == 3)
            {
                uILiveStreams[1].InitLiveStream(uITextInputs[1].text, "Test001", UILiveStream.Self.Other);
            }
        }
        /// <summary>
        /// Handles only the three-character case: slot 2 starts as Other with the typed id and
        /// "Test001".
        /// </summary>
        static void OnSub2()
        {
            if (uITextInputs[2].text.Length == 3)
            {
                uILiveStreams[2].InitLiveStream(uITextInputs[2].text, "Test001", UILiveStream.Self.Other);
            }
        }
        /// <summary>
        /// Handles only the three-character case: slot 3 starts as Other with the typed id and
        /// "Test001".
        /// </summary>
        static void OnSub3()
        {
            if (uITextInputs[3].text.Length == 3)
            {
                uILiveStreams[3].InitLiveStream(uITextInputs[3].text, "Test001", UILiveStream.Self.Other);
            }
        }
        

        /// <summary>
        /// Mirrors AddEventListener; the URL key alone identifies the web handler to drop.
        /// </summary>
        protected override void RemoveEventListener()
        {
            uITextInputs[0].onChanged.Remove(OnSub0);
            uITextInputs[1].onChanged.Remove(OnSub1);
            uITextInputs[2].onChanged.Remove(OnSub2);
            uITextInputs[3].onChanged.Remove(OnSub3);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.StartLesson);
            ui_CloseBtn.onClick.Remove(Close);

            base.RemoveEventListener();
        }
        public override void OnDestroy()
        {
            GameEntry.youMe.LeaveChannelAll();
            // The login view opens only after the orientation switch calls back.
            GameEntry.orientation.SwitchOrientation(true, ()=> { GameEntry.FairyGUI.OpenView(UIView.Login,null); });
            base.OnDestroy();
        }
    }
}
