/*
 * Walks the user through one or more purchased cards. For each card it asks for the child's age
 * and years of English study, derives a course level from the pair, and lets the level be
 * overridden from the card's lesson list. The card list arrives as user data, and each card gets
 * an AgeItem at the same index, so moving back and forth keeps its choices; Reset redraws the page
 * for m_CurCardIndex from that item. Start posts one level request per card. Once the successful
 * replies equal the card count, the view hands over to the home page after a timed loading screen.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UtilityModule;

namespace melnera
{
    public class SelectCourseViewController : ViewControllerBase
    {
        /// <summary>
        /// Records which age list was clicked last; it is stored per card and restored by Reset.
        /// </summary>
        private enum SelectType
        {
            None = 0,
            StuAge,
            SchAge
        }
        /// <summary>
        /// Choices for one card, matched to the card list by index; in each int field, -1 means not
        /// chosen yet.
        /// </summary>
        private class AgeItem
        {
            public SelectType selectType = SelectType.None;
            public int stuAge = -1;
            public int schAge = -1;
            /// <summary>
            /// Holds a lesson orderfield value, compared with the card's courseList entries.
            /// </summary>
            public int courseLv = -1;


        }
        #region Ui Widget
        GButton ui_BackBtn;
        GTextField ui_Content;
        GList ui_SelectStuAgeLst;
        GList ui_SelectSchAgeLst;
        GTextField ui_SelectLvInfo;
        GButton ui_ReviseBtn;
        GButton ui_StartBtn;
        GButton ui_GoOnBtn;
        GTextField ui_RemainCourse;
        GButton ui_CloseBtn;
        GButton ui_SaveBtn;
        GList ui_SelectLvLst;
        GGroup ui_LevelSelectGroup;
        GGroup ui_CourseLvGroup;
        #endregion
        private SelectType m_SelectType = SelectType.None;
        /// <summary>
        /// Selectable child ages; list row indexes map directly into this array.
        /// </summary>
        int[] m_StuAge = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
        /// <summary>
        /// Selectable study years; OnSchAgeRenderer gives index 0 and the last index special
        /// labels.
        /// </summary>
        int[] m_SchAge = new int[] { 0, 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// Age-range labels shown beside the first three rows of the level list; later rows get an
        /// empty label.
        /// </summary>
        string[] lessonAgeInfo = new string[] { "3-6", "6-9", "9-12" };
        private List<CardsInfo> m_CardsInfoLst;
        private int m_CurSelectIndex = 0;

        /// <summary>
        /// Counts successful SetCardLevel replies in the current round.
        /// </summary>
        private int m_MessageCount = 0;
        /// <summary>
        /// Index into both m_CardsInfoLst and m_AgeItems for the card being shown.
        /// </summary>
        private int m_CurCardIndex = 0;

        private List<AgeItem> m_AgeItems;

        public override void OnInit(object userData)
        {
            base.OnInit(userData);

            // The user data must be a List<CardsInfo>. The AgeItem list is built to the same
            // length, so the two stay index-aligned.
            m_CardsInfoLst = userData as List<CardsInfo>;
            m_AgeItems = new List<AgeItem>(m_CardsInfoLst.Count);
            for (int i = 0; i < m_CardsInfoLst.Count; i++)
            {
                m_AgeItems.Add(new AgeItem());
            }
            ui_BackBtn = View.GetChild("BackBtn").asButton;
            ui_Content = View.GetChild("Content").asTextField;
            ui_SelectStuAgeLst = View.GetChild("SelectStuAgeLst").asList;
            ui_SelectSchAgeLst = View.GetChild("SelectSchAgeLst").asList;
            ui_SelectLvInfo = View.GetChild("SelectLvInfo").asTextField;
            ui_ReviseBtn = View.GetChild("ReviseBtn").asButton;
            ui_StartBtn = View.GetChild("StartBtn").asButton;
            ui_GoOnBtn = View.GetChild("GoOnBtn").asButton;
            ui_RemainCourse = View.GetChild("CourseTxt").asTextField;
            ui_CloseBtn = View.GetChild("CloseBtn").asButton;
            ui_SaveBtn = View.GetChild("SaveBtn").asButton;
            ui_SelectLvLst = View.GetChild("SelectLvLst").asList;
            ui_LevelSelectGroup = View.GetChild("LevelSelectGroup").asGroup;
            ui_LevelSelectGroup.visible = false;

            ui_CourseLvGroup = View.GetChild("CouseLvGroup").asGroup;
            ui_CourseLvGroup.visible = false;
            ui_SelectStuAgeLst.itemRenderer = this.OnStuAgeRenderer;
            ui_SelectSchAgeLst.itemRenderer = this.OnSchAgeRenderer;

            ui_SelectLvLst.itemRenderer = this.OnSelectLvRenderer;
            ui_SelectStuAgeLst.numItems = m_StuAge.Length;
            ui_SelectSchAgeLst.numItems = m_SchAge.Length;

            FairyGUI.Controller ctrl = View.GetController("NumsCtr");
            // Page 1 of this controller is used when there is more than one card.
            ctrl.SetSelectedIndex(m_CardsInfoLst.Count > 1 ? 1 : 0);
            // Draws the first card, because m_CurCardIndex starts at 0.
            Reset();
        }

        protected override void AddEventListener()
        {
            base.AddEventListener();
            ui_SelectStuAgeLst.onClickItem.Add(OnStuAgeItemClick);
            ui_SelectSchAgeLst.onClickItem.Add(OnSchAgeItemClick);
            ui_SelectLvLst.onClickItem.Add(OnSelectLvItemClick);
            ui_BackBtn.onClick.Add(BackOn);
            ui_GoOnBtn.onClick.Add(GoOn);
            ui_StartBtn.onClick.Add(StartStudy);
            ui_ReviseBtn.onClick.Add(OnOpenRevise);
            ui_CloseBtn.onClick.Add(OnCloseRevise);
            ui_SaveBtn.onClick.Add(OnSaveRevise);

            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.SetCardLevel, OnSetCardLevel);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.GetCardAgeInfo, OnGetCardAgeInfo);
        }

        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            ui_SelectStuAgeLst.onClickItem.Remove(OnStuAgeItemClick);
            ui_SelectSchAgeLst.onClickItem.Remove(OnSchAgeItemClick);
            ui_SelectLvLst.onClickItem.Remove(OnSelectLvItemClick);
            ui_BackBtn.onClick.Remove(BackOn);
            ui_GoOnBtn.onClick.Remove(GoOn);
            ui_StartBtn.onClick.Remove(StartStudy);
            ui_ReviseBtn.onClick.Remove(OnOpenRevise);
            ui_CloseBtn.onClick.Remove(OnCloseRevise);
            ui_SaveBtn.onClick.Remove(OnSaveRevise);
			GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.SetCardLevel, OnSetCardLevel);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.GetCardAgeInfo, OnGetCardAgeInfo);
        }

        private void OnGetCardsInfo(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                m_CardsInfoLst = responseInfo.ToData<List<CardsInfo>>();
            }
        }
        private void OnSetCardLevel(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                // Each successful SetCardLevel reply counts once; the transition starts only when
                // replies equal the card count, so one failure blocks it until start is pressed
                // again.
                m_MessageCount++;
                if(m_MessageCount == m_AgeItems.Count)
                {
                    if (!GameEntry.FairyGUI.HasViewController(UIView.Loading))
                    {
                        GameEntry.FairyGUI.OpenView(UIView.Loading);
                    }
                    int time = 5;
                    GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading).ShowSimulatedLoading(time);
                    // The timer uses the same five seconds as the simulated loading, so the
                    // orientation switch starts as the bar finishes; the repeat count of 1 makes
                    // it fire once.
                    Timers.inst.Add(time, 1, delegate (object o)
                    {
                        // All views and windows are closed and the home page is opened only after
                        // the orientation switch completes.
                        GameEntry.orientation.SwitchOrientation(false, ()=> { 
                            GameEntry.FairyGUI.CloseAllViews();
                            GameEntry.FairyGUI.CloseAllWindows();
                            GameEntry.FairyGUI.CloseView(UIView.Loading, true);
                            GameEntry.FairyGUI.OpenView(UIView.HomePage);
                        });
                    });
                }
            }
        }

        private void OnGetCardAgeInfo(bool success, ResponseInfo responseInfo, string responseId)
        {

        }
        #region Stu Age
        void OnStuAgeRenderer(int index, GObject gObject)
        {
            int age = m_StuAge[index];
            (gObject as GComponent).text = CommonUtility.StringBuilder(age, "岁");
        }
        #endregion

        #region School Age
        void OnSchAgeRenderer(int index, GObject gObject)
        {
            int age = m_SchAge[index];
            GComponent comp = gObject as GComponent;
            string text = string.Empty;
            // The first entry gets a fixed label instead of a number, and the last entry gets its
            // number with an open-ended suffix.
            if (index == 0)
            {
                text = "零基础";
            }
            else if (index == m_SchAge.Length - 1)
            {
                text = CommonUtility.StringBuilder(age, "年及以上");
            }
            else
            {
                text = CommonUtility.StringBuilder(age, "年");
            }
            comp.text = text;
        }
        #endregion

        void OnStuAgeItemClick(EventContext context)
        {

            GComponent comp = context.data as GComponent;

            if (comp == null)
            {
                return;
            }
            ui_SelectStuAgeLst.SetSelect(comp);
            int index = ui_SelectStuAgeLst.CurSelecteIndex;
            int stuAge = m_StuAge[index];
            // The level is recalculated first, using the newly picked age and whatever study years
            // were stored before.
            CalCourseLevel(stuAge, -1, SelectType.None);
            m_SelectType = SelectType.StuAge;
            // Study years greater than the child's age are greyed; for example, age 4 greys 5 and
            // 6. A stored study-year choice among them is cleared, which also hides the level
            // line.
            for (int i = 0; i < m_SchAge.Length; i++)
            {
                var schAge = m_SchAge[i];
                if (schAge > stuAge)
                {
                    ui_SelectSchAgeLst.SetGray(i, true);
                    ResetAgeItem(-1, schAge);
                }
                else
                {
                    ui_SelectSchAgeLst.SetGray(i, false);
                }
            }
        }

        void OnSchAgeItemClick(EventContext context)
        {

            GComponent comp = context.data as GComponent;

            if (comp == null)
            {
                return;
            }
            ui_SelectSchAgeLst.SetSelect(comp);
            int index = ui_SelectSchAgeLst.CurSelecteIndex;
            int schAge = m_SchAge[index];
            // Passes the previously clicked list type before m_SelectType becomes SchAge, so the
            // AgeItem records the earlier value on this call.
            CalCourseLevel(-1, schAge, m_SelectType);
            m_SelectType = SelectType.SchAge;
            bool light = false;
            // Child ages below the chosen study years are greyed; for example, 6 years greys 3, 4
            // and 5. A stored age among them is cleared.
            for (int i = 0; i < m_StuAge.Length; i++)
            {
                var stuAge = m_StuAge[i];
                if (stuAge < schAge)
                {
                    ui_SelectStuAgeLst.SetGray(i, true);
                    ResetAgeItem(stuAge, -1);
                }
                else
                {
                    ui_SelectStuAgeLst.SetGray(i, false);
                    light = true;
                }
            }
            // If every age was greyed, the first one is left enabled so at least one stays
            // selectable.
            if (!light)
            {
                ui_SelectStuAgeLst.SetGray(0, false);
            }
        }

        #region Select Couurse Lv
        void OnSelectLvRenderer(int index, GObject gObject)
        {
            GComponent comp = gObject as GComponent;
            GTextField ui_LevelInfo = comp.GetChild("LevelInfo").asTextField;
            GTextField ui_AgeInfo = comp.GetChild("AgeInfo").asTextField;

            // Rows come from the current card's courseList; OnOpenRevise sets numItems to its
            // length before rendering.
            LessonLv lessonLv = m_CardsInfoLst[m_CurCardIndex].courseList[index];
            ui_LevelInfo.SetVar("value", lessonLv.orderfield.ToString()).FlushVars();
            ui_AgeInfo.SetVar("value", index < lessonAgeInfo.Length ? lessonAgeInfo[index] : string.Empty).FlushVars();
        }

        void OnSelectLvItemClick(EventContext context)
        {
            GComponent comp = context.data as GComponent;
            if (comp == null)
            {
                return;
            }
            ui_SelectLvLst.SetSelect(comp);
        }
        #endregion

        /// <summary>
        /// 点击开始学习
        /// </summary>
        void StartStudy()
        {
            // CheckIfTip shows a message and returns true when the current card has an unset
            // choice; the requests go out only when it returns false.
            if (!CheckIfTip())
            {
                QuestSelectCourse();
            }

        }

        /// <summary>
        /// 点击继续
        /// </summary>
        void GoOn()
        {
            if (CheckIfTip())
            {
                return;
            }
            // On the last card, continue behaves like start; otherwise it moves forward only after
            // the current card passes the check.
            if (m_CurCardIndex == m_CardsInfoLst.Count - 1)
            {
                QuestSelectCourse();
                return;
            }
            m_CurCardIndex++;
            Reset();
        }

        /// <summary>
        /// 点击上一个
        /// </summary>
        void BackOn()
        {
            // Going back runs no check, so the current card's choices are kept as they are.
            if (m_CurCardIndex == 0)
            {
                return;
            }
            m_CurCardIndex--;
            Reset();
        }

        /// <summary>
        /// 打开修改窗口
        /// </summary>
        void OnOpenRevise()
        {
            ui_LevelSelectGroup.visible = true;
            List<LessonLv> lessonList = m_CardsInfoLst[m_CurCardIndex].courseList;
            ui_SelectLvLst.numItems = lessonList.Count;
            ui_SelectLvLst.ClearSelect();
            // Preselects the row whose orderfield equals the stored level; if none matches, the
            // list stays without a selection.
            int lessonOrderField = m_AgeItems[m_CurCardIndex].courseLv;
            for (int i = 0; i < lessonList.Count; i++)
            {
                if (lessonList[i].orderfield == lessonOrderField)
                {
                    ui_SelectLvLst.SetSelect(i);
                    break;
                }
            }
        }

        /// <summary>
        /// 关闭修改窗口
        /// </summary>
        void OnCloseRevise()
        {
            ui_LevelSelectGroup.visible = false;
        }

        /// <summary>
        /// 点击保存修改
        /// </summary>
        void OnSaveRevise()
        {
            ui_LevelSelectGroup.visible = false;
            List<LessonLv> lessonList = m_CardsInfoLst[m_CurCardIndex].courseList;
            for (int i = 0; i < lessonList.Count; i++)
            {
                // Stores and shows the orderfield of the selected row. If no row index equals the
                // selection, nothing is stored, but the panel is already closed.
                if (i == ui_SelectLvLst.CurSelecteIndex)
                {
                    m_AgeItems[m_CurCardIndex].courseLv = lessonList[i].orderfield.Value;
                    ui_SelectLvInfo.SetVar("value", lessonList[i].orderfield.ToString()).FlushVars();
                    return;
                }
            }
        }

        bool CheckIfTip()
        {
            AgeItem age = m_AgeItems[m_CurCardIndex];
            // Any unset field blocks progress. The message asks for the child's age when that is
            // missing and for study years otherwise.
            if (age.courseLv == -1 || age.stuAge == -1 || age.schAge == -1)
            {
                if (age.stuAge == -1)
                {
                    GameEntry.FairyGUI.ShowTextMessage("请选择孩子年龄");
                }
                else
                {
                    GameEntry.FairyGUI.ShowTextMessage("请选择孩子英语学龄");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// An argument of -1 or None leaves the stored value unchanged, so one call can update just
        /// one field.
        /// </summary>
        void CalCourseLevel(int stuAge = -1, int schAge = -1, SelectType selectType = SelectType.None)
        {
            AgeItem age = m_AgeItems[m_CurCardIndex];
            if (stuAge != -1)
            {
                age.stuAge = stuAge;
            }
            if (schAge != -1)
            {
                age.schAge = schAge;
            }
            if (selectType != SelectType.None)
            {
                age.selectType = selectType;
            }
            // Study years matter only at ages 6 and 9. Age 4 gives 0; age 6 gives 1 with any study
            // years and 0 with none; ages 7 and 8 give 1; age 9 gives 2 with more than one year
            // and 1 otherwise; ages 10 to 12 give 2.
            if (age.stuAge != -1 && age.schAge != -1)
            {
                int courseLv = 0;
                if(age.stuAge == 6)
                {
                    courseLv = age.schAge > 0 ? 1 : 0;
                }
                else if(age.stuAge == 9)
                {
                    courseLv = age.schAge > 1 ? 2 : 1;
                }
                else if (age.stuAge < 6)
                {
                    courseLv = 0;
                }
                else if(age.stuAge > 6 && age.stuAge < 9)
                {
                    courseLv = 1;
                }
                else if(age.stuAge > 9)
                {
                    courseLv = 2;
                }
                age.courseLv = courseLv < 0 ? 0 : courseLv;
                ui_SelectLvInfo.SetVar("value", age.courseLv.ToString()).FlushVars();
                ui_CourseLvGroup.visible = true;
            }
        }

        /// <summary>
        /// Clears a stored value only if it equals the argument; for example, ResetAgeItem(-1, 5)
        /// clears study years only when 5 was stored. courseLv is left unchanged.
        /// </summary>
        void ResetAgeItem(int stuAge = -1, int schAge = -1)
        {
            AgeItem age = m_AgeItems[m_CurCardIndex];
            if (stuAge != -1 && age.stuAge == stuAge)
            {
                age.stuAge = -1;
                ui_CourseLvGroup.visible = false;
            }
            if (schAge != -1 && age.schAge == schAge)
            {
                age.schAge = -1;
                ui_CourseLvGroup.visible = false;
            }
        }

        void Reset()
        {
            // Counts the cards after the current one. With 3 cards at index 0 this gives 2, so
            // continue shows and start is hidden; at index 2 it is 0, and only start shows.
            int remainNum = m_AgeItems.Count - m_CurCardIndex - 1;
            ui_RemainCourse.visible = remainNum > 0;
            ui_RemainCourse.SetVar("count", remainNum.ToString()).FlushVars();
            ui_Content.SetVar("type", m_CardsInfoLst[m_CurCardIndex].productName).FlushVars();
            ui_StartBtn.visible = remainNum == 0;
            ui_GoOnBtn.visible = remainNum > 0;
            ui_BackBtn.visible = m_CurCardIndex > 0;

            AgeItem curAge = m_AgeItems[m_CurCardIndex];
            // The level line shows only when both ages are stored for this card.
            ui_CourseLvGroup.visible = curAge.stuAge != -1 && curAge.schAge != -1;
            m_SelectType = curAge.selectType;
            ui_SelectLvInfo.SetVar("value", curAge.courseLv.ToString()).FlushVars();

            // All cards share these lists, so the previous card's selection and grey states are
            // cleared first.
            ui_SelectStuAgeLst.ClearSelect();
            ui_SelectStuAgeLst.ClearGray();
            ui_SelectSchAgeLst.ClearSelect();
            ui_SelectSchAgeLst.ClearGray();
            if (curAge.stuAge != -1)
            {
                for (int i = 0; i < m_StuAge.Length; i++)
                {
                    if (curAge.stuAge == m_StuAge[i])
                    {
                        ui_SelectStuAgeLst.SetSelect(i);
                        break;
                    }
                }
               
                // Greying is recomputed from the stored ages with the click handlers' rules, but
                // no stored value is cleared here.
                for (int i = 0; i < m_SchAge.Length; i++)
                {
                    if(m_SchAge[i] > curAge.stuAge)
                    {
                        ui_SelectSchAgeLst.SetGray(i, true);
                    }
                    else
                    {
                        ui_SelectSchAgeLst.SetGray(i, false);
                    }
                }

            }
            if (curAge.schAge != -1)
            {
                
                for (int i = 0; i < m_SchAge.Length; i++)
                {
                    if (curAge.schAge == m_SchAge[i])
                    {
                        ui_SelectSchAgeLst.SetSelect(i);
                        break;
                    }
                }
               
                bool light = false;
                for (int i = 0; i < m_StuAge.Length; i++)
                {
                    if (m_StuAge[i] < curAge.schAge)
                    {
                        ui_SelectStuAgeLst.SetGray(i, true);
                    }
                    else
                    {
                        ui_SelectStuAgeLst.SetGray(i, false);
                        light = true;
                    }
                }
                if (!light)
                {
                    ui_SelectStuAgeLst.SetGray(0, false);
                }
            }
        }

        void QuestSelectCourse()
        {
            // Replies are counted afresh for each round of requests.
            m_MessageCount = 0;
            for (int i = 0; i < m_CardsInfoLst.Count; i++)
            {
                CardsInfo cardsInfo = m_CardsInfoLst[i];
                int LessonId = 0;
                List<LessonLv> lessonList = m_CardsInfoLst[i].courseList;
                // Finds the lesson whose orderfield equals the card's level; if none matches,
                // LessonId stays 0 and is sent as 0.
                int lessonOrderField = m_AgeItems[i].courseLv;
                for (int j = 0; j < lessonList.Count; j++)
                {
                    if (lessonList[j].orderfield == lessonOrderField)
                    {
                        LessonId = lessonList[j].id.Value;
                        break;
                    }
                }
                // One request per card is posted in this loop without waiting for replies;
                // OnSetCardLevel counts the replies.
                GameEntry.webRequest.PostJson(WebUrlDefine.SetCardLevel, new { 
                    orderId = cardsInfo.orderId, 
                    courseType = cardsInfo.courseType, 
                    productId = cardsInfo.productId, 
                    registeredPhone = GameEntry.DataService.GetDataService<RoleDataService>().loginData.mobileNumber,
                    lessonId = LessonId 
                });
                // Passes 3200 plus the card index, so each card's request gets a distinct number.
                GameEntry.webRequest.SignLoading(WebUrlDefine.SetCardLevel, 3200 + i);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }

}
