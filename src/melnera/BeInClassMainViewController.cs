/*
 * Runs a lesson screen that plays a slide video and a teacher video side by side. Both are held to
 * one clock in seconds, m_StartTime, and pause at timed drills listed in a downloaded config.
 * OnInit binds the FairyGUI children, parses the course data and picks the Ready, ClassIng or End
 * state. In a live lesson each server-time callback rebuilds the clock from the lesson start and
 * polls the start-lesson endpoint; in a review lesson each callback adds one second. OnUpdate
 * seeks either video back when it drifts from the clock, and OnMediaTimeChange starts speaking,
 * question or ending drills whose Start second the teacher video reaches. Stars from drills and
 * server polls feed the top counter, four live-stream tiles with ranks and the ending page, and
 * OnDestroy releases what the view loaded.
 */
using FairyGUI;
using GameFramework;
using GameFramework.Localization;
using GameFramework.Resource;
using GameFramework.Sound;
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;
using UtilityModule;
using static UtilityModule.Json;
using melnera;
using melnera.Voice;

namespace melnera
{
    /// <summary>
    /// The ui_ fields are bound once in OnInit. The m_ fields carry the clock, star counts and
    /// drill state between timer, web, media and input callbacks, which all run against this one
    /// instance.
    /// </summary>
    public class BeInClassMainViewController : ViewControllerBase
    {
//功能脚本开关
        private bool m_ClassTest = false, m_SpeakingTest = false, m_QuestionTest = false, m_EndingTest = false, m_ReadyTest = false;

//数据
        private int m_StartTime;//开始时间
        /// <summary>
        /// Slide video length in milliseconds. InitMediaPlayer seeds it from the course duration,
        /// and OnUpdate replaces it with the player's own duration only while it is 0 or less.
        /// IsLessonEnd, the slider maximum and the review clock all read this value.
        /// </summary>
        private long m_MediaPPTLength = 0;//课程时间
        /// <summary>
        /// Teacher video length in milliseconds, filled the same way as the slide length. OnUpdate
        /// pauses the teacher video and moves to the Ending reach state once the clock passes it.
        /// </summary>
        private long m_MediaTeacherLength=0;//课程时间
        /// <summary>
        /// Stars earned in this view. Each star animation that lands adds one through AddOwnStar.
        /// </summary>
        private int m_CurStarCount = 0;
        /// <summary>
        /// Stars held before this view: courseStar in a live lesson and 0 in review.
        /// OnStartLessonRequest raises it so that this base plus the earned stars equals the
        /// server's figure.
        /// </summary>
        private int m_DefaultStarCount = 0;
        /// <summary>
        /// Kept equal to m_CurStarCount + m_DefaultStarCount, and recomputed only in
        /// UpdateOwnStars. The top counter, the own tile and the live ending page show this value.
        /// </summary>
        private int m_TotalStarCount = 0;
        /// <summary>
        /// Counts speaking drills recorded in review mode only. SetSummaryLesson shows it on the
        /// local ending page.
        /// </summary>
        private int m_ReadCount = 0;
        /// <summary>
        /// Counts questions answered in review mode only, shown next to m_ReadCount on the local
        /// ending page.
        /// </summary>
        private int m_QuesCount = 0;
        private CourseDetailsData m_CourseDetailsData;//课程详细数据
        private MediaPlayer m_MediaTeacher;//AVProVideo媒体对象（教师端）
        private MediaPlayer m_MediaPPT;//AVProVideo媒体对象（PPT）
        private Video_Confing m_VideoConfig; //远端下拉的视频url设定
        private List<InterationJsonObject> m_PPTconfigLst;//ppt外链配置数据
        private int m_CurQuestionId;//当前问答题的id
        /// <summary>
        /// Start values of live-lesson drills that have already fired. It is created fresh when the
        /// config arrives, and CheckCanTrigger reads it so a drill fires once even though its
        /// trigger window spans two seconds.
        /// </summary>
        private List<float> m_InteractionStartLst;

//标记
        private bool m_PPTConfigComplete = false;

//加载对象
        private StudentBeInClass m_StudentBeInClass;
        /// <summary>
        /// SetStudentUrl keeps the first URL seen for each student and ignores any later URL for
        /// the same id.
        /// </summary>
        private Dictionary<int, string> m_StudentHeadDic;//key:studentId
        /// <summary>
        /// Holds every result-head texture that was downloaded, so OnDestroy can unload them. When
        /// one URL is fetched twice, only the first texture is stored here.
        /// </summary>
        private Dictionary<string, Texture2D> m_StudentHeadTexDic;//key:url

//VIEW-临时
        private Vector3[] m_SpeStarAniPos;
        /// <summary>
        /// View-local position of the top star icon, computed once in OnInit. Every flying star
        /// tweens to this point.
        /// </summary>
        private Vector3 m_TargetPos;

        /// <summary>
        /// Option letters A to D. They select the QuesTypeCtr page and key ui_QuesBtnDic.
        /// </summary>
        private string[] m_QuesStyles;
        /// <summary>
        /// Set when a question opens. QuestSubmitAnswer subtracts it from m_QuesAnswertime to get
        /// the seconds the student took.
        /// </summary>
        private DateTime m_QuesStartTime;
        /// <summary>
        /// Letter of the last option clicked. Null or empty means unanswered, and QuestSubmitAnswer
        /// clears it after each question so the next one starts unanswered.
        /// </summary>
        private string m_QuesAnswer;
        /// <summary>
        /// Time of the last option click, so a changed answer takes the time of the final click.
        /// </summary>
        private DateTime m_QuesAnswertime;
        /// <summary>
        /// Created on the first live answer that is submitted, and then reused with its
        /// per-question fields overwritten.
        /// </summary>
        private CSQuestionData m_QuestionData = null;

//Ques
        private string[] m_QuesResults;
        /// <summary>
        /// Correct letter of the current question. It is compared with the result letters to choose
        /// the highlighted column.
        /// </summary>
        private string m_RightQuesAnswer = null;

        /// <summary>
        /// Rank of the own tile from UpdateStarsAndRank. 0 means unranked or everyone has zero
        /// stars. A rank of 1 selects the top-rank ending look and sound.
        /// </summary>
        private int m_CurOwnRank = 0;

        /// <summary>
        /// Loaded prefab assets: index 0 for the slide player and index 1 for the teacher player.
        /// OnDestroy unloads the entries that arrived.
        /// </summary>
        private object[] m_MediaAsset;

        /// <summary>
        /// True while the slider grip is being dragged. It freezes slider updates and the review
        /// clock so the grip is not pulled back under the finger.
        /// </summary>
        private bool m_PlayBarDragIng = false;

//SPeaking-上课口语题，记录当前状态
        private WWWForm m_SpeakingForm;
        /// <summary>
        /// Casting to int gives the star count. Level0 gives 0 stars and Level3 gives 3, so
        /// OnVoiceRecognition can cast its 0..3 score directly.
        /// </summary>
        private enum SpeakingStars
        {
            Level0,
            Level1,
            Level2,
            Level3
        }

//End - 结果特效
        private UIMeshLoader m_ResultEffect;

//Sound预加载
        private List<object> m_SoundAsset;

        /// <summary>
        /// Divisor for polling the start-lesson endpoint: a poll is sent when m_StartTime % rate ==
        /// 0. It starts at 1 so the first tick polls, then becomes 6 while Ready and 10 during
        /// class.
        /// </summary>
        private int m_StartLessonRate = 1;
        /// <summary>
        /// Ensures that the microphone unmute and the delayed YouMeStop are queued only once after
        /// the lesson ends.
        /// </summary>
        private bool m_IsYoumeStop = false;

        /// <summary>
        /// Music channel helper. Only InitBgMusic sets it, which happens when the view opens in the
        /// Ready state; otherwise it stays null, and every use checks for that.
        /// </summary>
        private DefaultSoundAgentHelper m_SoundAgentHelper;
        /// <summary>
        /// Music ids still unplayed. PlayMusic removes each id it picks, so no track repeats and
        /// music stops when the list is empty.
        /// </summary>
        private List<int> m_MusicIdArr;

        /// <summary>
        /// Last server student list, sorted so the own entry comes first. AddOwnStar patches entry
        /// 0 and re-ranks the tiles from it.
        /// </summary>
        private List<StuVideoDTOListItem> m_videoDTOs = null;
        /// <summary>
        /// Set when the microphone level reaches 0.05 during the current speaking drill. Without it
        /// no recognition request is sent, and the timeout scores 0.
        /// </summary>
        private bool m_SpeakVoice = false;
        /// <summary>
        /// Time left before the lesson starts. OnServiceTimeRequest recomputes it each tick and
        /// then subtracts m_OneSecond after drawing it.
        /// </summary>
        private TimeSpan m_ReadyTimeSpan;
        private TimeSpan m_OneSecond;

        //View

        private Controller ui_ClassStateCtr;
        private ClassState m_CurClassState;
        /// <summary>
        /// The values double as page indices of ClassStateCtr. lessonStatus from the course data is
        /// cast straight to this enum, so 1 to 3 map to Ready, ClassIng and End.
        /// </summary>
        private enum ClassState
        {
            None = 0,
            Ready = 1,
            ClassIng = 2,
            End = 3
        }

        private CourseType m_CourseType;
        /// <summary>
        /// The index also selects the CourseType pages of the teacher panel and the play bar.
        /// Normoal is the live lesson and Review the replay.
        /// </summary>
        private enum CourseType
        {
            Normoal = 0,
            Review = 1
        }

        private Controller ui_AnswerQuesCtr;
        private AnswerQuesType m_AnswerQuesType;
        /// <summary>
        /// Page index of AnswerQuesCtr. Anything other than None also hides the play bar and blocks
        /// hover from showing it.
        /// </summary>
        private enum AnswerQuesType
        {
            None = 0,
            Speaking = 1,
            Question = 2,
            End = 3
        }

        private Controller ui_QuesResultCtr;
        private QuesResultState m_QuesResultState;
        private enum QuesResultState
        {
            None = 0,
            Result = 1
        }

        private Controller ui_MediaReachCtr;
        private MediaReachState m_MediaReachState;
        /// <summary>
        /// Page index of the teacher panel's MediaReachCtr: Ready before class, Playing during
        /// class, and Ending once the clock passes the teacher video length.
        /// </summary>
        private enum MediaReachState
        {
            Ready = 0,
            Playing = 1,
            Ending = 2
        }

        private PlayBarState m_PlayBarState;
        /// <summary>
        /// Page index of PlayBarCtr. Besides the display, PauseIng stops OnUpdate syncing, stops
        /// drill triggers and holds the review clock.
        /// </summary>
        private enum PlayBarState
        {
            PlayIng = 0,
            PauseIng = 1
        }

        private SpeakingStars m_CurSpeakingStars;
        private QuesStars m_CurQuesStarNum;
        /// <summary>
        /// Casting to int gives the number of stars that fly: Level1 gives 0, Level2 gives 1 and
        /// Level3 gives 3. So an unanswered question plays the no-star sound, a wrong answer flies
        /// one star and a right one flies three.
        /// </summary>
        private enum QuesStars
        {
            Level1 = 0,
            Level2 = 1,
            Level3 = 3

        }
        /// <summary>
        /// Body posted for start-lesson polls and for the review stars request. groupKey is empty
        /// until the first poll response fills it.
        /// </summary>
        private class StartLesson
        {
            public int stuId;
            public int lessonId;
            public string groupKey;
        }
        private StartLesson m_StartLesson;
        /// <summary>
        /// Body of the live summary request, holding only the student and lesson ids.
        /// </summary>
        private class SummryLesson
        {
            public int stuId;
            public int lessonId;
        }
        private SummryLesson m_SummryLesson;

        private NetReachable m_CurNetReachable;
        /// <summary>
        /// Reachable becomes NotReaching on the first failed check, and NotReached when the 5 s
        /// OnNotReached timer fires. Only NotReached stops syncing and ticking.
        /// </summary>
        private enum NetReachable
        {
            Reachable = 0,
            NotReaching = 1,
            NotReached = 2
        }

        //SPeaking-获取语音识别信息
        private VoiceRecRequestState m_VoiceRecRequestState;

        /// <summary>
        /// Seconds after the recognition request starts before the fallback score is given.
        /// </summary>
        private const float VoiceAssessmentOutTime = 3f;
        /// <summary>
        /// Result heads per answer letter, filled from the server in live mode or with the own head
        /// in review mode. OnHeadResultRender reads it by list name.
        /// </summary>
        private Dictionary<string, List<ResultHeadItem>> m_ResultHeadDic;
        private class ResultHeadItem
        {
            public int stuId;
            public string headImgUrl;
        }
        /// <summary>
        /// NotStarted at drill start, then Testing once the request goes out. Whichever of Received
        /// and TimeOut is set first decides the stars; the other path is then skipped.
        /// </summary>
        private enum VoiceRecRequestState
        {
            NotStarted,
            Testing,
            TimeOut,
            Received
        }

        private GButton ui_CloseBtn;
        private UITopItem ui_StarItem;
        private GComponent[] ui_SpeStarAni;
        private Transition[] ui_SpeStarTrans;

        private GGraph ui_EffectGraph;

//准备上课
        private GTextField ui_readyTime1, ui_readyTime2, ui_readyTime3, ui_readyTime4;

//课程视频
        private GGraph ui_TeacherScreen;
        private GGraph ui_PPTScreen;
        private Controller ui_TeacherLoading;
        private Controller ui_PPTLoading;
        private GImage ui_lessonInfoImage;

        private GLoader ui_TeacherLoader;
        private GLoader ui_PPTLoader;

//结束页
        private GTextField ui_endStarTxt, ui_endReadTxt, ui_endTingliTxt;
        private GLoader ui_endHeadIcon;
        private GLoader ui_endtodayStar;
        private Transition ui_ListenTransition;
        private Transition ui_TellTransition;
        private Transition ui_StarTransition;
        /// <summary>
        /// PlaySound turns a name into a sound id by removing the underscore, so _202007 plays id
        /// 202007. The numeric values of the members are not used.
        /// </summary>
        private enum SoundType
        {
            _202001 = 0,
            _202002 = 1,
            _202003 = 2,
            _202004 = 3,
            _202005 = 4,
            _202006 = 5,
            _202007 = 6,
            _202008 = 7,
            _202009 = 8,
            _202010 = 9,
        }
        private Controller ui_endDegreeCtr;

//老师信息
        private GLoader ui_tchHeadIcon;
        private GTextField ui_tchName;
        private GTextField ui_tchPost;
        private GTextField ui_tchCV;
        private GTextField ui_tchLessonName;
        private GTextField ui_tchStartTime;
        private GTextField ui_userNumber;
        private GTextField ui_tchStar;
        private Controller ui_tchCourseType;
        /// <summary>
        /// Holds three image arrays of 1, 2 and 3 images (fx, tx, ttx). Star n starts from
        /// ImgList[n][n], so each row must have at least n + 1 images.
        /// </summary>
        private List<GImage[]> ImgList = new List<GImage[]>();
        /// <summary>
        /// Moves the lesson name and time groups depending on whether the name seems to fill more
        /// than one line. The layout differs between live and review lessons.
        /// </summary>
        private void setTeachInfo()
        {
            // Estimates how many characters fit on one line as field width divided by font size.
            // For example, 300 px at size 20 gives 15 characters.
            int width = (int)ui_tchLessonName.width / ui_tchLessonName.textFormat.size; //字数，
            if (m_CourseType == CourseType.Normoal)
            {
                // With a width of 15, a name of 18 characters gives 16 > 15 and takes the first
                // layout; a name of 17 characters gives 15 and takes the second.
                if (ui_tchLessonName.text.Length - 2 > width)
                {
                    ui_LessonNameGroup.SetXY(24, 576);
                    ui_lessonTimeGroup.SetXY(24, 634);
                }
                else
                {
                    ui_LessonNameGroup.SetXY(24, 582);
                    ui_lessonTimeGroup.SetXY(24, 630);
                }
                return;
            }
            if (m_CourseType == CourseType.Review)
            {
                if (ui_tchLessonName.text.Length - 2 > width)
                {
                    ui_LessonNameGroup.SetXY(24, 558);
                    ui_lessonTimeGroup.SetXY(24, 615);
                }
                else
                {
                    ui_LessonNameGroup.SetXY(24, 572);
                    ui_lessonTimeGroup.SetXY(24, 605);
                }
                return;
            }
            
        }

//视频重新设定
        private GGroup ui_lessonTimeGroup;
        private GGroup ui_LessonNameGroup;
        private GTextField ui_lessonTimevalue;
//LiveStream
        private UILiveStream[] ui_LiveStreams;

//SpeAnser
        private UIVoice ui_SpeVoice;
        private Controller ui_SpeStarNumCtr;
        private GImage[] ui_SpeStars;
        private Controller ui_SpeMovieState;
        List<GImage> ui_QuestImage = new List<GImage>();
        List<GImage> ui_QuestDImage = new List<GImage>();

        List<GTextField> ui_QuestText = new List<GTextField>();

//QuesAns
        private GTextField ui_QuesTipTxt;
        private GTextField ui_QuesSumTipTxt;
        private GProgressBar ui_QuesProgress;
        private Controller ui_QuesTypeCtr;
        private Controller ui_QuesTipCtr;
        private Dictionary<string, List<GButton>> ui_QuesBtnDic;
        private Controller ui_QuesSelectCtr;

//答案展示
        private Controller ui_ResultRightCtr;
        private Dictionary<string, GList> ui_ResultHeadDic;
        private Controller ui_ResultCountCtr;

//视频播放控制条
        private GComponent ui_PlayBar;
        private GButton ui_PlayBarPlayBtn;
        private GButton ui_PlayBarPauseBtn;
        private GTextField ui_PlayBarCurTime;
        private GTextField ui_PlayBarMaxTime;
        private GSlider ui_PlayBarSlider;
        private GObject ui_PlayBarGrip;
        private Controller ui_PlayBarCtr;
        private Controller ui_PlayBarVisible;
        private Controller ui_CourseTypeCtr;
        private GGroup ui_questStarte;
        private GButton ui_testbut;
        /// <summary>
        /// Places the three result columns. value 1 uses the three-column x positions and any other
        /// value the two-column ones. Only the first m_QuesResults.Length entries are read, so both
        /// arrays need at least three entries.
        /// </summary>
        private void setQuestListLocation(int value)
        {
            int[] threeColumnX = { 150, 403, 661 };
            int[] twoColumnX = { 222, 590, 661 };
            if (value == 1)
            {
                for (int index = 0; index < m_QuesResults.Length; index++)
                {
                    var result = m_QuesResults[index];
                    // The list and its image, mark and text are offset from one column x. For
                    // example, column 1 in the two-column layout puts the list at 590, the image
                    // at 595, the mark at 650 and the text at 599.
                    ui_ResultHeadDic[result].SetXY(threeColumnX[index], 31);
                    ui_QuestImage[index].SetXY(threeColumnX[index] + 5, 329);
                    ui_QuestDImage[index].SetXY(threeColumnX[index] + 60, 338);
                    ui_QuestText[index].SetXY(threeColumnX[index] + 9, 395);
                }
            }
            else
            {
                for (int index = 0; index < m_QuesResults.Length; index++)
                {
                    var result = m_QuesResults[index];
                    ui_ResultHeadDic[result].SetXY(twoColumnX[index], 31);
                    ui_QuestImage[index].SetXY(twoColumnX[index] + 5, 329);
                    ui_QuestDImage[index].SetXY(twoColumnX[index] + 60, 338);
                    ui_QuestText[index].SetXY(twoColumnX[index] + 9, 395);
                }
            }
        }

        /// <summary>
        /// userData must be an object array with the course data at index 0 and the course type at
        /// index 1. Children are bound first, then data setup runs in an order that matters:
        /// InitMediaPlayer sets the video lengths that InitPlayBar uses for the slider maximum.
        /// </summary>
        public override void OnInit(object userData)
        {
            base.OnInit(userData);
            object[] valueArr = userData as object[];
            m_CourseDetailsData = valueArr[0] as CourseDetailsData;
            m_CourseType = (CourseType)valueArr[1];
            // The lesson state comes from the server's lessonStatus. The review branch below
            // replaces it with ClassIng.
            m_CurClassState = (ClassState)m_CourseDetailsData.lessonStatus;

            ui_ClassStateCtr = View.GetController("ClassStateCtr");

            ui_AnswerQuesCtr = View.GetController("AnswerQuesCtr");

            ui_QuesResultCtr = View.GetController("QuesSummaryCtr");
            ui_CloseBtn = View.GetChild("BtnBack").asButton;
            ui_StarItem = View.GetChild("StarItem") as UITopItem;

            // Three flying stars. Their resting positions are saved so each star can be put back
            // after it lands.
            ui_SpeStarAni = new GComponent[3];
            m_SpeStarAniPos = new Vector3[3];
            ui_SpeStarTrans = new Transition[3];
            for (int index = 0; index < 3; index++)
            {
                ui_SpeStarAni[index] = View.GetChild("StarAni" + (index + 1)).asCom;
                m_SpeStarAniPos[index] = ui_SpeStarAni[index].position;
                ui_SpeStarTrans[index] = ui_SpeStarAni[index].GetTransition("t0");
            }

            ui_EffectGraph = View.GetChild("Effect").asGraph;
            ui_EffectGraph.enabled = false;
            m_ResultEffect = UIMeshLoader.CreateInstance(ui_EffectGraph);

            var item = ui_StarItem.GetChild("icon");
            // Computed once, so the stars keep flying to this point even if the star icon moves
            // later.
            m_TargetPos = LocalToViewLocal(item);

//准备上课
            ui_readyTime1 = View.GetChildByPath("Ready.time1").asTextField;
            ui_readyTime2 = View.GetChildByPath("Ready.time2").asTextField;
            ui_readyTime3 = View.GetChildByPath("Ready.time3").asTextField;
            ui_readyTime4 = View.GetChildByPath("Ready.time4").asTextField;

//课程视频
            ui_TeacherScreen = View.GetChildByPath("Teacher.teacher.render").asGraph;
            ui_PPTScreen = View.GetChildByPath("Screen.render").asGraph;
            ui_TeacherLoading = View.GetChildByPath("Teacher.teacher").asCom.GetController("LoadingCtr");
            ui_PPTLoading = View.GetChild("Screen").asCom.GetController("LoadingCtr");
            ui_lessonInfoImage = View.GetChildByPath("Screen.lessontishi").asImage;
            ui_lessonInfoImage.visible = false;
            ui_TeacherLoader = View.GetChildByPath("Teacher.teacher.loader").asLoader;
            ui_PPTLoader = View.GetChildByPath("Screen.loader").asLoader;

//结束页
            GComponent ending = View.GetChild("Ending").asCom;

            ui_endStarTxt = View.GetChildByPath("Ending.star.text").asTextField;
            ui_endReadTxt = View.GetChildByPath("Ending.kouyu.text").asTextField;
            ui_endTingliTxt = View.GetChildByPath("Ending.tingli.text").asTextField;
            ui_endHeadIcon = View.GetChildByPath("Ending.Head.icon").asLoader;
            ui_endtodayStar = View.GetChildByPath("Ending.todayStar").asLoader;
            ui_endDegreeCtr = ending.GetController("DegreeCtr");
            ui_ListenTransition = ending.GetChild("tingli").asCom.GetTransition("t0");
            ui_TellTransition = ending.GetChild("kouyu").asCom.GetTransition("t0");
            ui_StarTransition = ending.GetChild("star").asCom.GetTransition("t0");

//老师信息
            ui_tchHeadIcon = View.GetChildByPath("Teacher.head.Head").asLoader;
            ui_tchName = View.GetChildByPath("Teacher.name").asTextField;
            ui_tchPost = View.GetChildByPath("Teacher.zhiwu").asTextField;
            ui_tchCV = View.GetChildByPath("Teacher.lvli").asTextField;
            ui_tchCV.isValue = true;
            ui_tchLessonName = View.GetChildByPath("Teacher.lessonName").asTextField;
            ui_tchLessonName.isValue = true;
            ui_tchStartTime = View.GetChildByPath("Teacher.startTime").asTextField;
            ui_lessonTimevalue = View.GetChildByPath("Teacher.lesstimevalue").asTextField;
            ui_userNumber = View.GetChildByPath("Teacher.mumber").asTextField;
            GComponent teacherVideo = View.GetChildByPath("Teacher.teacher").asCom;
            ui_MediaReachCtr = teacherVideo.GetController("MediaReachCtr");
            ui_tchStar = View.GetChildByPath("Teacher.star").asTextField;
            GComponent teacher = View.GetChild("Teacher").asCom;
            ui_tchCourseType = teacher.GetController("CourseType");
//视频重新设定
            ui_lessonTimeGroup = teacher.GetChild("lessonTime").asGroup;
            ui_LessonNameGroup = teacher.GetChild("LessonCourseName").asGroup;
//LiveStream
            ui_LiveStreams = new UILiveStream[4];
            // Four tiles, Live_0 to Live_3. Tile 0 is always given to the student's own video, and
            // the rest go to classmates.
            for (var index = 0; index < 4; index++)
            {
                ui_LiveStreams[index] = View.GetChild("Live_" + index) as UILiveStream;
            }

//QuesAnswer
//上课
            ui_SpeVoice = View.GetChildByPath("Speaking.voice") as UIVoice;
            GComponent ui_spe = View.GetChild("Speaking").asCom;
            ui_SpeStarNumCtr = ui_spe.GetController("StarNumCtr");

            ui_SpeStars = new GImage[3];
            // fx, tx and ttx hold 1, 2 and 3 images. SpeStarTweenMove and QuesStarTweenMove index
            // them diagonally as ImgList[n][n].
            GImage[] fx = new GImage[1];
            GImage[] tx = new GImage[2];
            GImage[] ttx = new GImage[3];
            for (var index = 0; index < fx.Length; index++)
            {
                fx[index] = ui_spe.GetChild("fx" + (index + 1)).asImage;
            }
            for (var index = 0; index < tx.Length; index++)
            {
                tx[index] = ui_spe.GetChild("tx" + (index + 1)).asImage;
            }
            for (var index = 0; index < ttx.Length; index++)
            {
                ttx[index] = ui_spe.GetChild("ttx" + (index + 1)).asImage;
            }
            ImgList.Add(fx);
            ImgList.Add(tx);
            ImgList.Add(ttx);

            ui_SpeMovieState = ui_SpeVoice.GetController("MovieState");
//课间
            m_QuesStyles = new[] { "A", "B", "C", "D" };
            ui_QuesBtnDic = new Dictionary<string, List<GButton>>();
            GComponent question = View.GetChild("Question").asCom;
            var quesStylesLen = m_QuesStyles.Length;
            var quesGroup = new GGroup[quesStylesLen];
            for (var index = 0; index < quesStylesLen; index++)
            {
                quesGroup[index] = question.GetChild(m_QuesStyles[index]).asGroup;
            }
            var quesGroupLen = quesGroup.Length;
            // Walks every child of Question. A button whose group is one of the A to D groups is
            // added to the list under that group's name. AddEventListener looks up all four
            // letters, so each group needs at least one button.
            for (var index = 0; index < question.numChildren; index++)
            {
                var asButton = question.GetChildAt(index).asButton;
                if (asButton != null)
                {
                    var buttonGroup = asButton.group;
                    for (var index2 = 0; index2 < quesGroupLen; index2++)
                    {
                        if (quesGroup[index2] == buttonGroup)
                        {
                            var key = buttonGroup.name;
                            if (ui_QuesBtnDic.ContainsKey(key))
                            {
                                ui_QuesBtnDic[key].Add(asButton);
                            }
                            else
                            {
                                var quesBtns = new List<GButton>();
                                quesBtns.Add(asButton);
                                ui_QuesBtnDic.Add(key, quesBtns);
                            }
                        }
                    }
                }
            }

            ui_QuesTypeCtr = question.GetController("QuesTypeCtr");
            ui_QuesTipCtr = question.GetController("QuesTipCtr");
            ui_QuesSelectCtr = question.GetController("QuesSelectCtr");
            ui_QuesTipTxt = question.GetChild("QuesTipTxt").asTextField;
            ui_QuesSumTipTxt = question.GetChild("QuesSumTipTxt").asTextField;
            ui_QuesProgress = question.GetChild("QuesProgress").asProgress;
//答案
            m_QuesResults = new[] { "A", "B", "C" };
            ui_ResultHeadDic = new Dictionary<string, GList>();
            m_ResultHeadDic = new Dictionary<string, List<ResultHeadItem>>();
            GComponent result = View.GetChild("Result").asCom;
            ui_ResultRightCtr = result.GetController("RightAnswerCtr");
            ui_ResultCountCtr = result.GetController("resultState");
            for (var index = 0; index < m_QuesResults.Length; index++)
            {
                var quesResult = m_QuesResults[index];

                var ui_GList = result.GetChild("HeadLst" + quesResult).asList;
                ui_QuestImage.Add(result.GetChild("n" + index).asImage);
                ui_QuestDImage.Add(result.GetChild("n" + (index + 37)).asImage);
                ui_QuestText.Add(result.GetChild("n" + (index + 5)).asTextField);
                ui_ResultHeadDic.Add(quesResult,ui_GList);
            }

//视频播放控制条
            ui_PlayBar = View.GetChild("PlayBar").asCom;
            ui_PlayBarPlayBtn = ui_PlayBar.GetChild("PlayBtn").asButton;
            ui_PlayBarPauseBtn = ui_PlayBar.GetChild("PauseBtn").asButton;
            ui_PlayBarCurTime = ui_PlayBar.GetChild("CurTime").asTextField;
            ui_PlayBarMaxTime = ui_PlayBar.GetChild("MaxTime").asTextField;
            ui_PlayBarSlider = ui_PlayBar.GetChild("PlayBarSlider").asSlider;
            ui_PlayBarGrip = ui_PlayBarSlider.GetChild("grip");
            ui_PlayBarCtr = ui_PlayBar.GetController("PlayBarCtr");
            ui_PlayBarVisible = ui_PlayBar.GetController("PlayBarVisible");
            ui_CourseTypeCtr = View.GetController("CourseTypeCtr");

//DATA
            m_VideoConfig = JsonHelper.ToObject<Video_Confing>(m_CourseDetailsData.resources);
            // Runs before any state is set, so the test switches it resets can still change the
            // starting class state.
            InitScriptSymbols();
            CheckIfShowGuide();
            InitStartLesson();
            InitMediaPlayer();
            InitTeachInfo();

            // Must follow InitMediaPlayer, because the slider maximum and time text come from
            // m_MediaPPTLength.
            InitPlayBar();

            m_AnswerQuesType = AnswerQuesType.None;
            SetAnswerQuesType(m_AnswerQuesType);

            m_QuesResultState = QuesResultState.None;
            SetQuesResultState(m_QuesResultState);

            m_MediaReachState = MediaReachState.Ready;
            SetMediaReachState(m_MediaReachState);

            // Asks for the drill config. OnUpdate does nothing until OnPPTConfigDownLoad sets
            // m_PPTConfigComplete.
            QuestPPTConfig();

//回放课程情况
            if (m_CourseType == CourseType.Review)
            {
                m_StartTime = 0;
                m_CurClassState = ClassState.ClassIng;

                QuestCourseBack();//下课时

                ui_LiveStreams[0].StartWebCam();
                SetDefaultStar(0);
            }else
            {
                SetDefaultStar(GameEntry.DataService.GetDataService<BeInClassDataService>().courseStar);
            }

            SetDefaultNumber();


            m_OneSecond = new TimeSpan(0, 0, 1);

            // Only the Ready state starts the waiting music and unmutes the microphone. ClassIng
            // goes straight to playback, and End asks the server for the summary.
            if (m_CurClassState == ClassState.Ready)
            {
                InitBgMusic();
                GameEntry.youMe.SetMicrophoneMute(false);
            }
            else if (m_CurClassState == ClassState.ClassIng)
            {
                StartVideoPlayback();
            }
            else if (m_CurClassState == ClassState.End)
            {
                QuestSummaryLesson();
            }
            

            // Applied after the dispatch above so the controller shows the final state. For End
            // this also starts the looping ending transitions.
            SetClassState(m_CurClassState);

            PreLoadSound();

            GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading).ShowSimulatedLoading(2);
        }
        /// <summary>
        /// Web callbacks are keyed by URL, so m_VideoConfig and the button maps built in OnInit
        /// must already exist. Every drill button shares OnClickQuesBtn, and the three result lists
        /// share one item renderer.
        /// </summary>
        protected override void AddEventListener()
        {
            base.AddEventListener();
            GameEntry.webRequest.RegisterWebDownLoad(m_VideoConfig.ppt_config, OnPPTConfigDownLoad);
            GameEntry.webRequest.RegisterDateTime(OnServiceTimeRequest);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.StartLesson, OnStartLessonRequest);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.SummaryLesson, OnSummaryLessonRequest);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.StudentAnswerJson, OnQuestionRequest);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.QuesSummary, OnQuesSummaryRequest);
            GameEntry.webRequest.RegisterWebExternal(WebUrlDefine.VoiceRecognition, OnVoiceRecognition);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.StudentAnswer, OnStudentAnswer);
            GameEntry.webRequest.RegisterWebRequest(WebUrlDefine.CourseBack, OnCourseBack);
            ui_CloseBtn.onClick.Add(OnCloseView);
            for (var index = 0; index < m_QuesStyles.Length; index++)
            {
                var quesBtn = ui_QuesBtnDic[m_QuesStyles[index]];
                var len = quesBtn.Count;
                for (var index2 = 0; index2 < len; index2++)
                {
                    quesBtn[index2].onClick.Add(OnClickQuesBtn);
                }
            }
            for (var index = 0; index < m_QuesResults.Length; index++)
            {
                var key = m_QuesResults[index];
                ui_ResultHeadDic[key].itemRenderer = OnHeadResultRender;
            }
            ui_PlayBarPlayBtn.onClick.Add(OnToPlayBtn);
            ui_PlayBarPauseBtn.onClick.Add(OnToPauseBtn);
            ui_PlayBar.onRollOver.Add(OnPlayBarOver);
            ui_PlayBar.onRollOut.Add(OnPlayBarOut);
//简易UI拖动条进度
            ui_PlayBarGrip.onTouchMove.Add(OnPlayBarDragMove);
            ui_PlayBarGrip.onTouchEnd.Add(OnPlayBarDragEnd);

            // Subscribes only if InitBgMusic has already created the music helper.
            if (m_SoundAgentHelper != null)
            {
                m_SoundAgentHelper.ResetSoundAgent += OnSoundResetHandle;
            }

        }
        /// <summary>
        /// Mirrors AddEventListener. The media listeners added by the play coroutines and the
        /// pending network timer are removed here too, so no callback reaches this view after it is
        /// taken down.
        /// </summary>
        protected override void RemoveEventListener()
        {
            base.RemoveEventListener();
            GameEntry.webRequest.UnRegisterWebDownLoad(m_VideoConfig.ppt_config);
            GameEntry.webRequest.UnRegisterDateTime(OnServiceTimeRequest);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.StartLesson, OnStartLessonRequest);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.SummaryLesson);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.StudentAnswerJson);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.QuesSummary);
            GameEntry.webRequest.UnRegisterWebExternal(WebUrlDefine.VoiceRecognition);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.StudentAnswer, OnStudentAnswer);
            GameEntry.webRequest.UnRegisterWebRequest(WebUrlDefine.CourseBack, OnCourseBack);
            if (m_MediaPPT != null)
            {
                m_MediaPPT.Events.RemoveListener(OnPPTVideoEvent);
            }
            if (m_MediaTeacher != null)
            {
                m_MediaTeacher.Events.RemoveListener(OnTeacherVideoEvent);
            }
            ui_CloseBtn.onClick.Remove(OnCloseView);
            // Cancels a pending OnNotReached so the loading overlay cannot open after the view is
            // gone.
            Timers.inst.Remove(OnNotReached);
            for (var index = 0; index < m_QuesStyles.Length; index++)
            {
                var quesBtn = ui_QuesBtnDic[m_QuesStyles[index]];
                var len = quesBtn.Count;
                for (var index2 = 0; index2 < len; index2++)
                {
                    quesBtn[index2].onClick.Remove(OnClickQuesBtn);
                }
            }
            for (var index = 0; index < m_QuesResults.Length; index++)
            {
                var key = m_QuesResults[index];
                ui_ResultHeadDic[key].itemRenderer = null;
            }
            ui_PlayBarPlayBtn.onClick.Remove(OnToPlayBtn);
            ui_PlayBarPauseBtn.onClick.Remove(OnToPauseBtn);
            ui_PlayBar.onRollOver.Remove(OnPlayBarOver);
            ui_PlayBar.onRollOut.Remove(OnPlayBarOut);
//简易UI拖动条进度
            ui_PlayBarGrip.onTouchMove.Remove(OnPlayBarDragMove);
            ui_PlayBarGrip.onTouchEnd.Remove(OnPlayBarDragEnd);

            if (m_SoundAgentHelper != null)
            {
                m_SoundAgentHelper.ResetSoundAgent -= OnSoundResetHandle;
            }

        }
//关闭
        void OnCloseView()
        {
            CourseDetialType data = new CourseDetialType();
            data.lessonId = m_StartLesson.lessonId; 
            data.courseType = (int)m_CourseType;
            if (IsLessonEnd()|| m_CourseType == CourseType.Review)
            {
                Close();
                GameEntry.FairyGUI.OpenView(UIView.CourseDetial, data);
            }
            else
            {
                GameEntry.FairyGUI.OpenView(UIView.BeInClassQuitTip, data);
            }
        }

        /******段落***** MediaPlayer事件监听、NetUrLs事件监听*/
        public void OnPPTVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.FirstFrameReady:
                case MediaPlayerEvent.EventType.FinishedSeeking:
                case MediaPlayerEvent.EventType.FinishedBuffering:
                    ui_PPTLoading.SetSelectedIndex(0);
                    if (m_PlayBarState == PlayBarState.PlayIng)
                    {
                        if (!m_MediaPPT.Control.IsPlaying())
                        {
                            m_MediaPPT.Control.Play();
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.StartedBuffering:
                    break;
            }
        }

        /// <summary>
        /// Same handling for the teacher player, so each video resumes on its own once it is ready.
        /// </summary>
        public void OnTeacherVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.Started:
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                case MediaPlayerEvent.EventType.FinishedSeeking:
                case MediaPlayerEvent.EventType.FinishedBuffering:
                    ui_TeacherLoading.SetSelectedIndex(0);
                    if (m_PlayBarState == PlayBarState.PlayIng)
                    {
                        if (!m_MediaTeacher.Control.IsPlaying())
                        {
                            m_MediaTeacher.Control.Play();
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.StartedBuffering:
                    break;
            }
        }
        /// <summary>
        /// Keeps both videos on the shared clock. The guards skip work until the config has loaded,
        /// while paused, before class, while the network is marked unreachable, and until both
        /// players exist.
        /// </summary>
        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

            if (!m_PPTConfigComplete) return;
//暂停
            if (m_PlayBarState == PlayBarState.PauseIng) return;
//准备中不处理同步
            if (m_CurClassState == ClassState.Ready) return;
//网路不可用
            if (m_CurNetReachable == NetReachable.NotReached) return;

            if (m_MediaTeacher == null || m_MediaTeacher.Control == null) return;

            if (m_MediaPPT == null || m_MediaPPT.Control == null) return;

            // A length still at 0 or less is taken from the player, which reports it only once the
            // video is open.
            if (m_MediaPPTLength <= 0)
            {
                m_MediaPPTLength = m_MediaPPT.Info.GetDurationMs();
            }
            if (m_MediaTeacherLength <= 0)
            {
                m_MediaTeacherLength = m_MediaTeacher.Info.GetDurationMs();
            }
            if (m_MediaPPTLength > 0 && m_MediaTeacherLength > 0)
            {
                // Both targets come from the same clock in milliseconds. For example, m_StartTime
                // 125 gives a target of 125000 ms.
                long timePPT = m_StartTime * 1000, timeTch = m_StartTime * 1000;
                bool playingPPT = m_MediaPPT.Control.IsPlaying(), playingTch = m_MediaTeacher.Control.IsPlaying();
                // Once the clock passes the slide length, the slide video pauses and the summary
                // is requested. After the pause, playingPPT is false on later frames, so this
                // branch does not repeat.
                if (playingPPT && timePPT >= m_MediaPPTLength)
                {
                    m_MediaPPT.Control.Pause();
                    if (m_CurClassState != ClassState.End)
                    {
                        SetSummaryLesson();
                    }
                }
                else if (timePPT < m_MediaPPTLength)
                {
                    if (playingPPT)
                    {
                        if (ui_PPTLoading.selectedIndex == 1)
                        {
                            ui_PPTLoading.SetSelectedIndex(0);
                        }
                    }
                    // Seeks only when the drift is over 1500 ms. With a target of 125000, a player
                    // at 123200 (1800 off) is seeked and one at 124000 (1000 off) is left alone.
                    if (Math.Abs((m_MediaPPT.Control.GetCurrentTimeMs() - timePPT)) > 1500)
                    {
                        m_MediaPPT.Control.Seek(timePPT);
                    }
                }
                // At the end of the teacher video the reach state becomes Ending only once. A
                // review lesson also switches its play bar to paused unless the grip is being
                // dragged.
                if (timeTch >= m_MediaTeacherLength)
                {
                    if (playingTch)
                    {
                        m_MediaTeacher.Control.Pause();
                    }
                    if (m_MediaReachState != MediaReachState.Ending)
                    {
                        m_MediaReachState = MediaReachState.Ending;
                        SetMediaReachState(m_MediaReachState);

                        if (!m_PlayBarDragIng)
                        {
                            if (m_CourseType == CourseType.Review)
                            {
                                if (m_PlayBarState == PlayBarState.PlayIng)
                                {
                                    m_PlayBarState = PlayBarState.PauseIng;
                                    SetPlayBarState();
                                }
                            }
                        }
                    }

                }
                else if (timeTch < m_MediaTeacherLength)
                {
                    if (playingTch)
                    {
                        if (ui_TeacherLoading.selectedIndex == 1)
                        {
                            ui_TeacherLoading.SetSelectedIndex(0);
                        }
                    }
                    if (Math.Abs((m_MediaTeacher.Control.GetCurrentTimeMs() - timeTch)) > 1500)
                    {
                        m_MediaTeacher.Control.Seek(timeTch);
                    }
                }
            }
        }

        /// <summary>
        /// Treats each callback as a one-second tick. The clock is derived from server time in live
        /// mode and counted up in review mode, and then drill triggers, the countdown and the
        /// network state are updated.
        /// </summary>
        private void OnServiceTimeRequest(DateTime dateTime)
        {
            if (m_CurNetReachable == NetReachable.NotReached)
            {
                return;
            }
            else
            {
                if (m_CourseType == CourseType.Normoal)
                {
                    if (m_CurClassState == ClassState.Ready)
                    {
                        // While Ready, the clock is negative: the seconds left before the start.
                        // For example, a start at 10:00:00 and a server time of 09:58:30 give a
                        // span of 90 s and m_StartTime -90.
                        m_ReadyTimeSpan = (m_CourseDetailsData.LessionStartTime - dateTime);
                        m_StartTime = -(int)m_ReadyTimeSpan.TotalSeconds;
                        
                    }
                    else if (m_CurClassState == ClassState.ClassIng || m_CurClassState == ClassState.End)
                    {
                        // During and after class, the clock is the whole seconds since the
                        // scheduled start, so a late join lands at the right video position.
                        var counter = dateTime - m_CourseDetailsData.LessionStartTime;
                        m_StartTime = (int)counter.TotalSeconds;
                    }
                    if (!IsLessonEnd())
                    {
                        if (m_StartTime >= 0)
                        {
                            ui_tchStartTime.text = DateTimeUtility.ConvertToMinuteSecond(m_StartTime);
                        }
                    }
                    else
                    {
                        // After the lesson ends, the microphone is unmuted once, and 60 s later
                        // all tiles stop capture and leave the channel.
                        if (!m_IsYoumeStop)
                        {
                            m_IsYoumeStop = true;
                            GameEntry.youMe.SetMicrophoneMute(false);
                            Timers.inst.Add(60, 1,
                                (object o) =>
                                {
                                    if (IsClosed) return;
                                    YouMeStop();
                                });
                        }
                    }
                    // Polls when the clock is a multiple of the rate. At rate 6, -90 polls and -89
                    // does not; C# keeps the sign in %, but zero stays zero.
                    if (m_StartTime % m_StartLessonRate == 0)
                    {
                        QuestStartLesson();
                    }
                    // The rate changes after the check, so the first tick always polls at rate 1.
                    if (m_CurClassState == ClassState.Ready)
                    {
                        m_StartLessonRate = 6;
                    }
                    if (m_CurClassState == ClassState.ClassIng)
                    {
                        m_StartLessonRate = 10;
                    }
                }
                else
                {
                    // Review mode adds one second per tick unless paused, and holds the clock
                    // completely while the grip is dragged.
                    if (!m_PlayBarDragIng)
                    {
                        if (m_PlayBarState != PlayBarState.PauseIng)
                        {
                            m_StartTime++;
                        }
                        var courTime = m_CourseDetailsData.duration;
                        // With no course duration, the teacher length in whole seconds is used.
                        // For example, 1500000 ms gives 1500.
                        if (courTime <= 0)
                        {
                            courTime = (int)m_MediaTeacherLength / 1000;
                        }
                        if (courTime > 0)
                        {
                            ui_tchStartTime.text = DateTimeUtility.ConvertToMinuteSecond(courTime);
                            ui_userNumber.text = DateTimeUtility.ConvertToMinuteSecond(courTime);
                        }
                        UpdateSlider();
                        // While a drill is open, the play bar is hidden and any drag is dropped so
                        // the clock cannot be moved during it.
                        if (m_AnswerQuesType != AnswerQuesType.None)
                        {
                            SetPlayBarShow(false);
                            m_PlayBarDragIng = false;
                        }
                    }
                }
                if (!IsLessonEnd())
                {
                    OnMediaTimeChange();
                }
                // The countdown digits come from the remaining span before one second is
                // subtracted. For example, 7 min 45 s shows 0, 7, 4, 5. At 0 or below, playback
                // starts.
                if (m_CurClassState == ClassState.Ready)
                {
                    if (m_ReadyTimeSpan.TotalSeconds <= 0)
                    {
                        StartVideoPlayback();
                    }
                    else
                    {
                        ui_readyTime1.text = (m_ReadyTimeSpan.Minutes / 10).ToString();
                        ui_readyTime2.text = (m_ReadyTimeSpan.Minutes % 10).ToString();
                        ui_readyTime3.text = (m_ReadyTimeSpan.Seconds / 10).ToString();
                        ui_readyTime4.text = (m_ReadyTimeSpan.Seconds % 10).ToString();
                        m_ReadyTimeSpan = m_ReadyTimeSpan.Subtract(m_OneSecond);
                    }
                }
            }
            // Runs after the tick's work. A NotReached state returns earlier and does not get
            // here.
            CheckNetNotReachable();
        }
        /// <summary>
        /// Parses the drill list, enables OnUpdate and starts a fresh list of fired starts. The
        /// test switches below can move the clock or the start time to reach a drill quickly.
        /// </summary>
        private void OnPPTConfigDownLoad(WebRequestSuccessEventArgs eventArgs)
        {
            byte[] webBytes = eventArgs.GetWebResponseBytes();
            string webString = System.Text.Encoding.UTF8.GetString(webBytes);
            m_PPTconfigLst = JsonHelper.ToObject<List<InterationJsonObject>>(webString);
            m_PPTConfigComplete = true;
            m_InteractionStartLst = new List<float>();
//脚本开关运行时方便TEST
            if (m_SpeakingTest)
            {
                m_StartTime = 387;
            }
            else if (m_QuestionTest)
            {
                m_StartTime = 480;
                if (m_EndingTest)
                {
                    Timers.inst.Add(15, 1,
                        (object o) =>
                        {
                            if (IsClosed) return;
                            TriggerSummaryLesson(m_PPTconfigLst[m_PPTconfigLst.Count-1]);
                            
                        });
                }
            }
            else if (m_EndingTest)
            {
                TriggerSummaryLesson(m_PPTconfigLst[m_PPTconfigLst.Count - 1]);
            }

            if (m_ReadyTest){
                m_CourseDetailsData.LessionStartTime = System.DateTime.Now.AddSeconds(240);
            }
            if (m_ClassTest)
            {
                m_CourseDetailsData.LessionStartTime = System.DateTime.Now;  
            }
        }

//下课时，是否有星星。
        private void OnCourseBack(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                CouseBackInfo courseBackInfo = responseInfo.ToData<CouseBackInfo>();
                ui_tchStar.SetVar("stars", courseBackInfo.stars.ToString()).FlushVars();
            }
        }
        //上课
        private void OnStartLessonRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                StudentBeInClass studentBeInClass = responseInfo.ToData<StudentBeInClass>();
                if (studentBeInClass == null) return;
                m_StudentBeInClass = studentBeInClass;
                m_StartLesson.groupKey = studentBeInClass.groupKey;
                var videoDTOs = m_StudentBeInClass.stuVideoDTOList;
                if (videoDTOs != null)
                {
                    // The sort puts entries with a higher self flag first, and then higher stuId
                    // first, so the own entry (self 1) leads. For example, (0,5), (1,9), (0,7)
                    // become (1,9), (0,7), (0,5).
                    videoDTOs.Sort(delegate(StuVideoDTOListItem aa, StuVideoDTOListItem bb)
                    {
                        if (aa.self > bb.self) return -1;
                        else if (aa.self == bb.self)
                        {
                            if (aa.stuId > bb.stuId)
                            {
                                return -1;
                            }
                            else if (aa.stuId == bb.stuId)
                            {
                                return 0;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    );
                    m_videoDTOs = videoDTOs;
                    if (videoDTOs.Count > 0)
                    {
                        if (m_AnswerQuesType == AnswerQuesType.None && m_QuesResultState == QuesResultState.None)
                        {
                            // If the server's own total is higher with no drill open, the base is
                            // raised to match. For example, server 12 with 3 earned gives base 9
                            // and total 12. Otherwise the local total overwrites the server entry
                            // so the tiles never show fewer stars.
                            if (m_TotalStarCount < videoDTOs[0].stars)
                            {
                                m_DefaultStarCount = videoDTOs[0].stars - m_CurStarCount;
                                UpdateOwnStars();
                            }
                            else
                            {
                                videoDTOs[0].stars = m_TotalStarCount;
                            }
                        }
                        else
                        {
                            // While a drill, a question or its result is open, the local total is always used
                            // for the own entry, so a poll does not change the star count during
                            // the star animation.
                            videoDTOs[0].stars = m_TotalStarCount;
                        }
                    }
                    UpdateStarsAndRank(m_videoDTOs);
                }
            }
        }

//下课时
        private void OnSummaryLessonRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                SummaryLesson summaryLesson = responseInfo.ToData<SummaryLesson>();
                if (summaryLesson == null) return;
                // Picks the entry marked self == 1. Its id against the logged-in id selects the
                // selfCtr page.
                var self = summaryLesson.stuVideoDTOList.Find(o => o.self == 1);
                GComponent selfCom = View.GetChildByPath("Ending.Head").asCom;
                var selfCtr = selfCom.GetController("selfCtr");
                selfCtr.SetSelectedIndex(self.stuId == m_StartLesson.stuId ? 1 : 0);
                string headUrl = GameEntry.DataService.GetDataService<RoleDataService>().studentData.headImgUrl;

                if (!string.IsNullOrEmpty(headUrl))
                {
                    GameEntry.webRequest.DownLoadTexture(headUrl, (Texture2D texture) =>
                    {
                        if (IsClosed) return;
                        ui_endHeadIcon.SetWebTexture(texture);
                    });
                }
                // The star total comes from the local count, while read and question counts come
                // from the server.
                ui_endStarTxt.SetVar("count", m_TotalStarCount.ToString()).FlushVars();
                ui_endReadTxt.SetVar("count", summaryLesson.readCount.ToString()).FlushVars();
                ui_endTingliTxt.SetVar("count", summaryLesson.quesCount.ToString()).FlushVars();
                ui_endtodayStar.visible = m_CurOwnRank == 1 ? true : false;
                ui_endDegreeCtr.SetSelectedIndex(m_CurOwnRank == 1 ? 1 : 0);
            }
            m_CurClassState = ClassState.End;
            SetClassState(m_CurClassState);
            PlaySound(m_CurOwnRank == 1 ? SoundType._202008 : SoundType._202009);
            ShowResultEffect();
        }

        /// <summary>
        /// Uses the teacher video position in whole seconds. An item fires when that second is
        /// Start or Start + 1. For example, Start 387 matches at 387 and 388, and CheckCanTrigger
        /// stops the second match from firing again.
        /// </summary>
        private void OnMediaTimeChange()
        {
            if (m_PPTconfigLst == null) return;
            if (m_MediaTeacher == null || m_MediaTeacher.Control == null) return;
            if (m_PlayBarState != PlayBarState.PlayIng) return;
            long time = (long)m_MediaTeacher.Control.GetCurrentTimeMs() / 1000;
            var count = m_PPTconfigLst.Count;
            for (var index = 0; index < count; index++)
            {
                var item = m_PPTconfigLst[index];
                if (time <= item.Start + 1 && time >= item.Start)
                {
                    if (CheckCanTrigger(item.Start))
                    {
                        switch (item.Type)
                        {
                            case InterationEnum.Speaking:
                                TriggerSpeaking(item);
                                break;
                            case InterationEnum.Question:
                                TriggerQuestion(item);
                                break;
                            case InterationEnum.Ending:
                                TriggerSummaryLesson(item);
                                break;
                        }
                    }
                }
                
            }
        }
        //QUES回调
        private void OnQuestionRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            Timers.inst.Add(2, 1, (object o) =>
            {
                if (IsClosed) return;
                m_AnswerQuesType = AnswerQuesType.None;
                SetAnswerQuesType(m_AnswerQuesType);
                QuestQuesSummary();
            });
        }
        /// <summary>
        /// For each letter, the matching column is marked as right. A right answer in the third
        /// column selects the three-column layout, and any other the two-column one. The heads are
        /// grouped by chosen letter, and setting numItems redraws each list.
        /// </summary>
        private void OnQuesSummaryRequest(bool success, ResponseInfo responseInfo, string responseId)
        {
            if (success)
            {
                m_ResultHeadDic.Clear();
                List<AnswerResult> answerResults = responseInfo.ToData<List<AnswerResult>>();

                for (var index = 0; index < m_QuesResults.Length; index++)
                {
                    var result = m_QuesResults[index];
                    if (result.Equals(m_RightQuesAnswer))
                    {
                        ui_ResultRightCtr.SetSelectedIndex(index);
                        if (index == 2)
                        {
                            ui_ResultCountCtr.SetSelectedIndex(1);
                            setQuestListLocation(1);
                        } else
                        {
                            ui_ResultCountCtr.SetSelectedIndex(0);
                            setQuestListLocation(0);
                        }
                    }
                    m_QuesResultState = QuesResultState.Result;
                    SetQuesResultState(m_QuesResultState);

                    var groupRet = answerResults.FindAll(data => data.quesAnswer == result);
                    m_ResultHeadDic[result] = CopyServiceResultData(groupRet);
                    ui_ResultHeadDic[result].numItems = groupRet.Count;
                }
            }
            // Stars and sound run even when the summary fails. The result panel closes 3 s later.
            SetQuesStarTween((int)m_CurQuesStarNum);
            PlaySoundByQuesStars();
            Timers.inst.Add(3, 1, (object o) =>
            {
                if (IsClosed) return;
                m_QuesResultState = QuesResultState.None;
                SetQuesResultState(m_QuesResultState);
            });
        }

        /// <summary>
        /// Each click overwrites the answer and its time, so only the final choice before the
        /// countdown ends is submitted. The letter comes from the button's data.
        /// </summary>
        private void OnClickQuesBtn(EventContext context)
        {
            m_QuesAnswertime = DateTime.Now;
            GButton element = context.sender as GButton;
            m_QuesAnswer = element.data.ToString();
        }

        /// <summary>
        /// The list's name tells which letter's heads to use. The own head gets the self highlight,
        /// and the URL is recorded before the download so QuestStudentHead can find it.
        /// </summary>
        private void OnHeadResultRender(int index, GObject gObject)
        {
            GComponent item = gObject as GComponent;
            var headItems = GetResultItemLstByName(gObject.parent.name);
            if (headItems != null)
            {
                var headItem = headItems[index];
                var ctr = item.GetController("selfCtr");
                var icon = item.GetChild("icon").asLoader;
                ctr.SetSelectedIndex(headItem.stuId == m_StartLesson.stuId ? 1 : 0);
                SetStudentUrl(headItem.stuId, headItem.headImgUrl);
                QuestStudentHead(headItem.stuId, icon);
            }
        }

        /// <summary>
        /// Does nothing after the lesson end. Both videos restart together, and the teacher volume
        /// is set to full.
        /// </summary>
        private void OnToPlayBtn()
        {
            if (m_MediaPPT != null && m_MediaTeacher != null && !IsLessonEnd())
            {
                m_MediaPPT.Control.Play();
                m_MediaTeacher.Control.Play();
                m_MediaTeacher.Control.SetVolume(1f);

                m_PlayBarState = PlayBarState.PlayIng;
                SetPlayBarState();
            
            }
        }

        /// <summary>
        /// Pauses only the players that are playing. The paused state also stops OnUpdate syncing
        /// and the review clock.
        /// </summary>
        private void OnToPauseBtn()
        {
            if (m_MediaPPT != null && m_MediaTeacher != null)
            {
                if (m_MediaPPT.Control.IsPlaying())
                {
                    m_MediaPPT.Control.Pause();
                }
                if (m_MediaTeacher.Control.IsPlaying())
                {
                    m_MediaTeacher.Control.Pause();
                }

                m_PlayBarState = PlayBarState.PauseIng;
                SetPlayBarState();
            }
        }
        //进度条
        private void OnPlayBarOver()
        {

            if (m_AnswerQuesType == AnswerQuesType.None)
            {
                SetPlayBarShow(true);
            }
        }

        /// <summary>
        /// Any pending hide is cancelled first. A new 5 s hide is queued only while playing, so a
        /// paused bar stays visible.
        /// </summary>
        private void OnPlayBarOut()
        {
            if (Timers.inst.Exists(HidePlayBar))
            {
                Timers.inst.Remove(HidePlayBar);
            }
            if (m_PlayBarState == PlayBarState.PlayIng)
            {
                Timers.inst.Add(5f, 1, HidePlayBar);
            }
        }

        private void HidePlayBar(object o)
        {
            SetPlayBarShow(false);
        }

        /// <summary>
        /// Dragging pauses both videos and flags the drag, which freezes the slider and the review
        /// clock.
        /// </summary>
        private void OnPlayBarDragMove()
        {
            m_PlayBarDragIng = true;
            OnToPauseBtn();
        }

        /// <summary>
        /// Moves the clock to the slider value, pulled back before a drill if one is close. The
        /// play bar stays paused from the drag, so the videos resume only when play is pressed.
        /// </summary>
        private void OnPlayBarDragEnd()
        {
            m_PlayBarDragIng = false;

            var time = (int)ui_PlayBarSlider.value;
            SetStartTimeIfTrigger(time);
            UpdateSlider();

            if (!IsLessonEnd())
            {
                m_CurClassState = ClassState.ClassIng;
                SetClassState(m_CurClassState);
                m_MediaReachState = MediaReachState.Playing;
                SetMediaReachState(m_MediaReachState);

            }
            else
            {
                // Past the end, the clock is put 10 s before the chosen point. For example, 1800
                // becomes 1790.
                m_StartTime = (int)ui_PlayBarSlider.value - 10;
            }
        }

        /// <summary>
        /// Scores the recording from 0 to 3 stars. No data gives 1. Rejection or one of the three
        /// listed except_info codes gives 1. Otherwise a score under 60 gives 1, under 80 gives 2,
        /// and the rest give 3; for example, 72 gives 2. A reply with data but neither section
        /// gives 0.
        /// </summary>
        private void OnVoiceRecognition(WebRequestSuccessEventArgs webRequest)
        {
            var starCount = 0;
            byte[] bytes = webRequest.GetWebResponseBytes();
            string text = System.Text.Encoding.UTF8.GetString(bytes);
            VoiceRecognition voice = JsonHelper.ToObject<VoiceRecognition>(text);
            if (voice.data == null)
            {
                starCount = 1;
                Debug.Log("语音识别失败：" + voice.code + "：" + voice.desc);
            }
            else if (voice.data.read_sentence != null)
            {
                if (voice.data.read_sentence.rec_paper.read_chapter.is_rejected)
                {
                    starCount = 1;
                }
                else if (voice.data.read_sentence.rec_paper.read_chapter.except_info == "28673" || voice.data.read_sentence.rec_paper.read_chapter.except_info == "28680" || voice.data.read_sentence.rec_paper.read_chapter.except_info == "28690")
                {
                    starCount = 1;
                }
                else if (voice.data.read_sentence.rec_paper.read_chapter.total_score < 60)
                {
                    starCount = 1;
                }
                else if (voice.data.read_sentence.rec_paper.read_chapter.total_score < 80)
                {
                    starCount = 2;
                }
                else
                {
                    starCount = 3;
                }
            }
            else if (voice.data.read_word != null)
            {
                if (voice.data.read_word.rec_paper.read_word.is_rejected)
                {
                    starCount = 1;
                }
                else if (voice.data.read_word.rec_paper.read_word.except_info == "28673" || voice.data.read_word.rec_paper.read_word.except_info == "28680" || voice.data.read_word.rec_paper.read_word.except_info == "28690")
                {
                    starCount = 1;
                }
                else if (voice.data.read_word.rec_paper.read_word.total_score < 60)
                {
                    starCount = 1;
                }
                else if (voice.data.read_word.rec_paper.read_word.total_score < 80)
                {
                    starCount = 2;
                }
                else
                {
                    starCount = 3;
                }
            }
            // A reply that arrives after the timeout has already scored is only logged, so stars
            // are awarded once per drill.
            if (m_VoiceRecRequestState != VoiceRecRequestState.TimeOut)
            {
                m_VoiceRecRequestState = VoiceRecRequestState.Received;
                m_CurSpeakingStars = (SpeakingStars)starCount;
                SetSpeStarTween(starCount);
                if (m_CourseType == CourseType.Normoal)
                {
                    // In a live lesson the stars are added to the form saved when recording
                    // finished, and the form is posted.
                    m_SpeakingForm.AddField("readStars", starCount);
                    GameEntry.webRequest.PostForm(WebUrlDefine.StudentAnswer, m_SpeakingForm);
                }
            }
            else
            {
                Debug.Log("语音识别结果： 超时");
            }
        }

        private void OnStudentAnswer(bool success, ResponseInfo responseInfo, string responseId)
        {
        }
        /// <summary>
        /// When the music helper resets, another track is played only if the start is more than 5 s
        /// away. For example, -6 plays one and -5 does not.
        /// </summary>
        private void OnSoundResetHandle(object sender, ResetSoundAgentEventArgs resetSoundAgentEventArgs)
        {
            if (m_StartTime < -5)
            {
                PlayMusic();
            }
        }

        /// <summary>
        /// Sets every test switch to false before the config download reads them. With m_ClassTest
        /// true, the view would start in ClassIng.
        /// </summary>
        private void InitScriptSymbols()
        {
            m_ClassTest = false;
            m_SpeakingTest = false;
            m_QuestionTest = false;
            m_EndingTest = false;
            m_ReadyTest = false;

            if (m_ClassTest)
            {
                m_CurClassState = ClassState.ClassIng;
            }
        }

        /// <summary>
        /// The guide opens only the first time, because the setting is saved before the view opens.
        /// </summary>
        private void CheckIfShowGuide()
        {
            if (!GameEntry.Setting.GetBool("BeInClassGuide"))
            {
                GameEntry.Setting.SetBool("BeInClassGuide", true);
                GameEntry.FairyGUI.OpenView(UIView.BeInClassGuide);
            }
        }

        /// <summary>
        /// Builds the request bodies from the logged-in id and the lesson id. The empty groupKey
        /// stays until the first start-lesson reply fills it.
        /// </summary>
        private void InitStartLesson()
        {
            int stuId = GameEntry.DataService.GetDataService<RoleDataService>().loginData.identityId;
            m_StartLessonRate = 1;
            m_StudentBeInClass = new StudentBeInClass();
            m_StudentBeInClass.groupKey = string.Empty;
            m_StartLesson = new StartLesson();
            m_StartLesson.stuId = stuId;
            m_StartLesson.lessonId = m_CourseDetailsData.lessonId;
            m_StartLesson.groupKey = string.Empty;
            m_SummryLesson = new SummryLesson();
            m_SummryLesson.stuId = stuId;
            m_SummryLesson.lessonId = m_CourseDetailsData.lessonId;

            m_StudentHeadDic = new Dictionary<int, string>();
            m_StudentHeadTexDic = new Dictionary<string, Texture2D>();
        }

        /// <summary>
        /// Fills the teacher panel. The time shows "-" until the first clock tick, and setTeachInfo
        /// runs after the lesson name is set because it measures that text.
        /// </summary>
        private void InitTeachInfo()
        {
            GameEntry.webRequest.DownLoadTexture(m_CourseDetailsData.teaHeadUrl, (Texture2D texture) => {
                if (IsClosed) return;
                ui_tchHeadIcon.SetWebTexture(texture);
            });
            ui_tchName.text = m_CourseDetailsData.teaName;
            ui_tchPost.text = m_CourseDetailsData.duties;
            ui_tchCV.text = m_CourseDetailsData.experience;
            ui_tchLessonName.text = m_CourseDetailsData.lessonName + " " + m_CourseDetailsData.lessonTitle;
            ui_tchStartTime.text = "-";
            ui_tchCourseType.SetSelectedIndex((int)m_CourseType);
            setTeachInfo();
        }

        private void SetDefaultNumber()
        {
        }

        /// <summary>
        /// Entering End starts the ending transition loop.
        /// </summary>
        private void SetClassState(ClassState classState)
        {
            ui_ClassStateCtr.SetSelectedIndex((int)classState);
            if (classState == ClassState.End)
            {
                PlayEndingTransitions();
            }
        }
        private void setlessonImageValue(bool value)
        {
            ui_lessonInfoImage.visible = value;
        }
        /// <summary>
        /// Plays the star, speaking and listening transitions one after another, each once after a
        /// 0.5 s delay, and then starts again. The loop runs until the view closes.
        /// </summary>
        private void PlayEndingTransitions()
        {
            //俩分数的移动动画Star-tell // 听力动画 倒计时 文案变化 
            ui_StarTransition.Play(1, 0.5f, new PlayCompleteCallback(() =>
            {
                if (IsClosed) return;
                ui_TellTransition.Play(1, 0.5f, new PlayCompleteCallback(() =>
                {
                    if (IsClosed) return;
                    ui_ListenTransition.Play(1, 0.5f, new PlayCompleteCallback(() =>
                    {
                        if (IsClosed) return;

                        PlayEndingTransitions();
                    }));

                }));

            }));
        }

        private void SetAnswerQuesType(AnswerQuesType answerQuesType)
        {
            ui_AnswerQuesCtr.SetSelectedIndex((int)answerQuesType);
        }

        /// <summary>
        /// Both video lengths start from the course duration. Each prefab is positioned before it
        /// is cloned, so the clone takes that transform, and the teacher prefab is also scaled to
        /// its screen. The players stay null until the asset loads arrive.
        /// </summary>
        private void InitMediaPlayer()
        {
            m_MediaPPTLength = m_CourseDetailsData.duration * 1000;
            m_MediaTeacherLength = m_CourseDetailsData.duration * 1000;
            m_MediaAsset = new object[2];
            GameEntry.Resource.LoadAsset(AssetUtility.GetPPTMediaAsset(), new LoadAssetCallbacks(
                (string assetName, object asset, float duration, object userData) =>
                {
                    GameObject mediaPrefab = asset as GameObject;

                    Vector3 scale = new Vector3(ui_PPTScreen.width, ui_PPTScreen.height, 1);
                    mediaPrefab.transform.localPosition = new Vector3(scale.x / 2f, -scale.y / 2f, 1000);

                    GameObject media = GameObject.Instantiate<GameObject>(mediaPrefab);
                    m_MediaPPT = media.GetComponent<MediaPlayer>();
                    GoWrapper mediaObject = new GoWrapper(media);
                    ui_PPTScreen.SetNativeObject(mediaObject);

                    m_MediaAsset[0] = asset;
                }));
            GameEntry.Resource.LoadAsset(AssetUtility.GetTeacherMediaAsset(), new LoadAssetCallbacks(
                (string assetName, object asset, float duration, object userData) =>
                {
                    GameObject mediaPrefab = asset as GameObject;

                    Vector3 scale = new Vector3(ui_TeacherScreen.width, ui_TeacherScreen.height, 1);
                    mediaPrefab.transform.localScale = scale;
                    mediaPrefab.transform.localPosition = new Vector3(scale.x / 2f, -scale.y / 2f, 1000);

                    GameObject media = GameObject.Instantiate<GameObject>(mediaPrefab);
                    m_MediaTeacher = media.GetComponent<MediaPlayer>();
                    GoWrapper mediaObject = new GoWrapper(media);
                    ui_TeacherScreen.SetNativeObject(mediaObject);

                    m_MediaAsset[1] = asset;
                }));

        }

        /// <summary>
        /// Waits frame by frame for the player to exist, then opens the slide URL without autoplay.
        /// After 5 s it starts playback if the view is still open and not paused and the player has
        /// not started yet.
        /// </summary>
        private IEnumerator InitMediaPPTPlay()
        {
            while (m_MediaPPT == null || m_MediaPPT.Control == null)
            {
                yield return new WaitForEndOfFrame();
            }

            m_MediaPPT.m_VideoPath = m_VideoConfig.ppt;
            m_MediaPPT.Events.AddListener(OnPPTVideoEvent);
            m_MediaPPT.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, m_VideoConfig.ppt, false);
            yield return new WaitForSeconds(5);
            if (!IsClosed && m_PlayBarState == PlayBarState.PlayIng)
            {
                if (!m_MediaPPT.Control.IsPlaying())
                {
                    m_MediaPPT.Control.Play();
                }
            }
        }

        /// <summary>
        /// Same as the slide coroutine, for the teacher video URL.
        /// </summary>
        private IEnumerator InitMediaTeacherPlay()
        {
            while (m_MediaTeacher == null || m_MediaTeacher.Control == null)
            {
                yield return new WaitForEndOfFrame();
            }
            m_MediaTeacher.m_VideoPath = m_VideoConfig.face;
            m_MediaTeacher.Events.AddListener(OnTeacherVideoEvent);
            m_MediaTeacher.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, m_VideoConfig.face, false);
            yield return new WaitForSeconds(5);
            if (!IsClosed && m_PlayBarState == PlayBarState.PlayIng)
            {
                if (!m_MediaTeacher.Control.IsPlaying())
                {
                    m_MediaTeacher.Control.Play();
                }
            }
        }

        /// <summary>
        /// Switches to class. A live lesson shows the lesson hint for 10 s, the rank is reset, the
        /// microphone is muted and capture reset, and waiting music stops. Both loading covers stay
        /// on until a ready event from the player.
        /// </summary>
        private void StartVideoPlayback()
        {
            m_CurClassState = ClassState.ClassIng;
            SetClassState(m_CurClassState);
            if (m_CourseType == CourseType.Normoal)
            {
                setlessonImageValue(true);
                Timers.inst.Add(10, 1,
                    (object o) =>
                    {
                        if (IsClosed) return;
                        setlessonImageValue(false);
                    });
            }

            m_MediaReachState = MediaReachState.Playing;
            SetMediaReachState(m_MediaReachState);

            m_CurOwnRank = 0;

            GameEntry.youMe.SetMicrophoneMute(true);
            GameEntry.youMe.ResetCapture();

            if (m_SoundAgentHelper != null && m_SoundAgentHelper.IsPlaying)
            {
                m_SoundAgentHelper.Stop(1);
            }

            ui_PPTLoading.SetSelectedIndex(1);
            ui_TeacherLoading.SetSelectedIndex(1);

            GameEntry.FairyGUI.StartCoroutine(InitMediaPPTPlay());
            GameEntry.FairyGUI.StartCoroutine(InitMediaTeacherPlay());

        }

        private void QuestStartLesson()
        {
            GameEntry.webRequest.PostJson(WebUrlDefine.StartLesson, m_StartLesson);
        }

        private void QuestCourseBack()
        {
            GameEntry.webRequest.PostJson(WebUrlDefine.CourseBack, m_StartLesson);
        }
        private void QuestPPTConfig()
        {
            GameEntry.webRequest.Get(m_VideoConfig.ppt_config, null);
        }

        /// <summary>
        /// Plays the ending sound and marks the End drill at once, so hover cannot show the play
        /// bar. The summary follows 3 s later.
        /// </summary>
        private void TriggerSummaryLesson(InterationJsonObject item)
        {
            Timers.inst.Add(3, 1, (object o) =>
            {
                if (IsClosed) return;
                SetSummaryLesson();
                m_AnswerQuesType = AnswerQuesType.None;
            });
            PlaySound(SoundType._202007);
            m_AnswerQuesType = AnswerQuesType.End;
        }

        /// <summary>
        /// Review builds the ending page locally from the view's own counts. A live lesson asks the
        /// server, and OnSummaryLessonRequest builds the page.
        /// </summary>
        private void SetSummaryLesson()
        {
            if (m_CourseType == CourseType.Review)
            {
                string headUrl = GameEntry.DataService.GetDataService<RoleDataService>().studentData.headImgUrl;

                var selfCom = View.GetChildByPath("Ending.Head").asCom;
                var selfCtr = selfCom.GetController("selfCtr");

                selfCtr.SetSelectedIndex(1);
                if (!string.IsNullOrEmpty(headUrl))
                {
                    GameEntry.webRequest.DownLoadTexture(headUrl, (Texture2D texture) =>
                    {
                        if (IsClosed) return;
                        ui_endHeadIcon.SetWebTexture(texture);
                    });
                }
                ui_endStarTxt.SetVar("count", m_CurStarCount.ToString()).FlushVars();
                ui_endReadTxt.SetVar("count", m_ReadCount.ToString()).FlushVars();
                ui_endTingliTxt.SetVar("count", m_QuesCount.ToString()).FlushVars();
                m_CurClassState = ClassState.End;
                SetClassState(m_CurClassState);
                PlaySound(SoundType._202008);
                ShowResultEffect();
            }
            else
            {
                QuestSummaryLesson();
            }
        }

        private void QuestSummaryLesson()
        {
            GameEntry.webRequest.PostJson(WebUrlDefine.SummaryLesson, m_SummryLesson);
        }

        /// <summary>
        /// Keeps the first URL for each student and ignores duplicates.
        /// </summary>
        private void SetStudentUrl(int stuId, string headUrl)
        {
            if (!m_StudentHeadDic.ContainsKey(stuId))
            {
                m_StudentHeadDic.Add(stuId, headUrl);
            }
        }

        /// <summary>
        /// Does nothing for an unknown student. A texture that arrives after close is unloaded
        /// right away. Otherwise the texture is kept for OnDestroy, unless its URL is already
        /// stored.
        /// </summary>
        private void QuestStudentHead(int stuId, GLoader head)
        {
            if (m_StudentHeadDic.ContainsKey(stuId))
            {
                string headUrl = m_StudentHeadDic[stuId];
                GameEntry.webRequest.DownLoadTexture(headUrl, (Texture2D texture) =>
                {
                    if (IsClosed)
                    {
                        GameEntry.webRequest.UnLoadTexture(texture);
                        return;
                    }
                    head.SetWebTexture(texture);
                    if (!m_StudentHeadTexDic.ContainsKey(headUrl))
                    {
                        m_StudentHeadTexDic.Add(headUrl, texture);
                    }
                });
            }
        }

        /// <summary>
        /// Records for the item's duration minus 2 seconds; for example, 12 gives 10. The config
        /// index is used as recordOrder. When recording finishes, the recognition coroutine starts,
        /// and a live lesson first saves the form for posting the stars.
        /// </summary>
        private void TriggerSpeaking(InterationJsonObject item)
        {
            m_AnswerQuesType = AnswerQuesType.Speaking;
            SetAnswerQuesType(m_AnswerQuesType);
            ui_SpeStarNumCtr.SetSelectedIndex(0);

            m_VoiceRecRequestState = VoiceRecRequestState.NotStarted;

            // With an empty config the panel opens but recording never starts.
            if (m_PPTconfigLst == null || m_PPTconfigLst.Count == 0) return;
            int pptId = m_PPTconfigLst.IndexOf(item);
            ui_SpeVoice.StartRecording(item.Duration - 2,
            (byte[] bytes) =>
            {
                if (IsClosed) return;
                ui_SpeMovieState.SetSelectedIndex(0);
                if (m_CourseType == CourseType.Review)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("readContent", item.Audio_Text);
                    form.AddBinaryData("file", bytes, "file.wav");
                    GameEntry.FairyGUI.StartCoroutine(QuestVoiceRec(bytes, item.Audio_Text));
                    m_ReadCount++;
                }
                else
                {
                    WWWForm form = new WWWForm();
                    form.AddField("stuId", m_StartLesson.stuId);
                    form.AddField("lessonId", m_StartLesson.lessonId);
                    form.AddField("readContent", item.Audio_Text);
                    form.AddField("recordType", 1);
                    form.AddField("groupKey", m_StudentBeInClass.groupKey);
                    form.AddField("recordOrder", pptId);
                    form.AddField("readTeaVoice", item.Audio_Url);
                    form.AddBinaryData("file", bytes, "file.wav");
                    m_SpeakingForm = form;
                    GameEntry.FairyGUI.StartCoroutine(QuestVoiceRec(bytes, item.Audio_Text));
                }
            });
            ui_SpeMovieState.SetSelectedIndex(1);
            m_SpeakVoice = false;
            // The level callback marks speech at 0.05 or more and shows state 0. After 30 quiet
            // frames in a row it shows state 1 again.
            int frame = 0;
            GameEntry.devicePro.UpdateFrameMicOutData((float voice) =>
            {
                if (voice >= 0.05f)
                {
                    m_SpeakVoice = true;
                    frame = 0;
                    ui_SpeMovieState.SetSelectedIndex(0);
                }
                else
                {
                    if (++frame > 30)
                    {
                        frame = 0;
                        ui_SpeMovieState.SetSelectedIndex(1);
                    }
                }
            });
        }

        /// <summary>
        /// The panel closes 2.2 s after the stars start. Zero stars plays the fail sound. Otherwise
        /// one star flies now and each later star follows at 0.25 s; for example, 3 stars leave at
        /// 0, 0.25 and 0.5 s.
        /// </summary>
        private void SetSpeStarTween(int starNum)
        {
            Timers.inst.Add(2.2f,1,(object o) =>
            {
                if (IsClosed) return;
                m_AnswerQuesType = AnswerQuesType.None;
                SetAnswerQuesType(m_AnswerQuesType);
            });
            if (starNum <= 0)
            {
                PlaySound(SoundType._202010);
                return;
            }
            int index = 0;
            SpeStarTweenMove(index, starNum - 1);
            if (starNum - 1 > 0)
            {
                Timers.inst.Add(0.25f, starNum - 1,(object o) =>
                {
                    SpeStarTweenMove(++index, starNum - 1);
                });
            }
            ui_SpeMovieState.SetSelectedIndex(2);
        }

        private void SpeStarTweenMove(int index,int endIndex)
        {
            // The star starts from the image at [index][index] of ImgList, so star n comes from
            // row n of the three image sets.
            var item = ImgList[index][index];
            

            // Each star waits 0.35 s for its transition, then flies for 0.5 s, adds one star, and
            // returns to its resting place. The last star queues the score sound 0.5 s after it
            // lands.
            GComponent speStar = ui_SpeStarAni[index];
            PlaySound(SoundType._202001);
            speStar.position = LocalToViewLocal(item);
            speStar.visible = true;

            ui_SpeStarTrans[index].Play();

            Timers.inst.Add(0.35f, 1,(object o) =>
            {
                GTweener tweener = speStar.TweenMove(m_TargetPos, 0.5f);
                tweener.SetEase(EaseType.BackInOut);
                tweener.OnComplete(() =>
                {
                    if (IsClosed) return;
                    AddOwnStar();
                    PlaySound(SoundType._202002);
                    speStar.visible = false;
                    speStar.position = m_SpeStarAniPos[index];
                    if (index >= endIndex)
                    {
                        Timers.inst.Add(0.5f,1,(object t) =>
                        {
                            PlaySoundBySpeakStars();
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Opens the page for the item's style and shows the tip for 1 s. A countdown of the
        /// duration minus 2 seconds then runs; for example, 10 gives 8, and at 2.6 s elapsed the
        /// label shows 5. When it completes, the answer is submitted.
        /// </summary>
        private void TriggerQuestion(InterationJsonObject item)
        {
            ui_QuesSelectCtr.SetSelectedIndex(0);
            m_AnswerQuesType = AnswerQuesType.Question;
            SetAnswerQuesType(m_AnswerQuesType);

            m_QuesStartTime = DateTime.Now;
            m_CurQuestionId = m_PPTconfigLst.IndexOf(item);
            var count = m_QuesStyles.Length;
            for (var index = 0; index < count; index++)
            {
                var q = m_QuesStyles[index];
                if (q.Equals(item.Question_Style))
                {
                    ui_QuesTypeCtr.SetSelectedIndex(index);
                }
            }
            ui_QuesTipCtr.SetSelectedIndex(0);
            Timers.inst.Add(1f, 1, (object o) =>
            {

                if (IsClosed) return;
                ui_QuesTipCtr.SetSelectedIndex(1);
                var countdown = item.Duration - 2;

                ui_QuesTipTxt.SetVar("count", countdown.ToString()).FlushVars();
                var tweener = ui_QuesProgress.TweenValue(1, countdown);
                tweener.OnUpdate(tween =>
                {
                    if (IsClosed) return;
                    ui_QuesTipTxt.SetVar("count", ((int)(countdown - tween.GetElapsedTime())).ToString()).FlushVars();

                });
                tweener.OnComplete(tween =>
                {
                    if (IsClosed) return;
                    ui_QuesProgress.value = ui_QuesProgress.max;
                    ui_QuesTipCtr.SetSelectedIndex(2);
                    ui_QuesSumTipTxt.SetVar("count", 2.ToString()).FlushVars();
                    QuestSubmitAnswer(item);
                });
            });
        }

        /// <summary>
        /// Works out the stars from the chosen letter. Review shows a local result with only the
        /// own head after 2.2 s and hides it at 5 s. A live lesson posts the answer, and
        /// OnQuestionRequest takes over from there.
        /// </summary>
        private void QuestSubmitAnswer(InterationJsonObject item)
        {
            m_RightQuesAnswer = item.Question_Answer;
            var isRightAnswer = !string.IsNullOrEmpty(m_RightQuesAnswer) && m_RightQuesAnswer.Equals(m_QuesAnswer);
            // No answer gives Level1 (0 stars), a right letter Level3 (3) and a wrong one Level2
            // (1). An empty correct letter counts every answer as wrong.
            m_CurQuesStarNum = string.IsNullOrEmpty(m_QuesAnswer) ? QuesStars.Level1 : isRightAnswer ? QuesStars.Level3 : QuesStars.Level2;
            if (m_CourseType == CourseType.Review)
            {
                m_QuesCount++;
                Timers.inst.Add(2.2f, 1, (object o) => 
                {
                    if (IsClosed) return;
                    m_AnswerQuesType = AnswerQuesType.None;
                    SetAnswerQuesType(m_AnswerQuesType);
                    SetQuesStarTween((int)m_CurQuesStarNum);
                    PlaySoundByQuesStars();

                    m_QuesResultState = QuesResultState.Result;
                    SetQuesResultState(m_QuesResultState);
                    m_ResultHeadDic.Clear();
                    for (int index = 0; index < m_QuesResults.Length; index++)
                    {
                        var result = m_QuesResults[index];
                        if (result.Equals(m_RightQuesAnswer))
                        {
                            ui_ResultRightCtr.SetSelectedIndex(index);

                            if (index == 2)
                            {
                                ui_ResultCountCtr.SetSelectedIndex(1);
                                setQuestListLocation(1);
                            } else
                            {
                                ui_ResultCountCtr.SetSelectedIndex(0);
                                setQuestListLocation(0);
                            }
                        }
                        int groupCount = 0;
                        if (result.Equals(m_QuesAnswer))
                        {
                            var headImgUrl = GameEntry.DataService.GetDataService<RoleDataService>().studentData.headImgUrl;
                            List<ResultHeadItem> items = new List<ResultHeadItem>();
                            ResultHeadItem headItem = new ResultHeadItem();
                            headItem.stuId = m_StartLesson.stuId;
                            headItem.headImgUrl = headImgUrl;
                            items.Add(headItem);
                            m_ResultHeadDic[result] = items;
                            groupCount = 1;
                        }
                        ui_ResultHeadDic[result].numItems = groupCount;
                    }
                });
                Timers.inst.Add(5f, 1, (object o) =>
                {
                    if (IsClosed) return;
                    m_QuesResultState = QuesResultState.None;
                    SetQuesResultState(m_QuesResultState);
                    m_QuesAnswer = string.Empty;
                });
            }
            else
            {
                if (m_QuestionData == null)
                {
                    m_QuestionData = new CSQuestionData();
                    m_QuestionData.stuId = m_StartLesson.stuId;
                    m_QuestionData.lessonId = m_StartLesson.lessonId;
                    m_QuestionData.recordType = 2;
                }
                m_QuestionData.quesTitle = item.Question_Title;
                m_QuestionData.groupKey = m_StudentBeInClass.groupKey;
                m_QuestionData.recordOrder = m_CurQuestionId;
                // Seconds from question start to the last click. It is 0 when unanswered or
                // negative, which happens when the stored click time is older than this question.
                var costTime = (int)(m_QuesAnswertime - m_QuesStartTime).TotalSeconds;
                m_QuestionData.quesTime = string.IsNullOrEmpty(m_QuesAnswer) ? 0 : costTime < 0 ? 0 : costTime;
                m_QuestionData.quesAnswer = string.IsNullOrEmpty(m_QuesAnswer) ? "未做答" : m_QuesAnswer;
                // Sends result 1 for right, 0 for wrong and 2 for unanswered, and a fixed text
                // instead of a letter when unanswered.
                m_QuestionData.quesResult = string.IsNullOrEmpty(m_QuesAnswer) ? 2 : isRightAnswer ? 1 : 0;
                m_QuestionData.quesStar = (int)m_CurQuesStarNum;
                GameEntry.webRequest.PostJson(WebUrlDefine.StudentAnswerJson, m_QuestionData);
                m_QuesAnswer = string.Empty;
            }

        }

        private void QuestQuesSummary()
        {
            // Asks for everyone's answers to this question in the same group, keyed by the
            // question's config index.
            var answerData = new { lessonId = m_StartLesson.lessonId, recordOrder = m_CurQuestionId, groupKey = m_StudentBeInClass.groupKey };
            GameEntry.webRequest.PostJson(WebUrlDefine.QuesSummary, answerData);
        }

        private void SetQuesResultState(QuesResultState quesResultState)
        {
            ui_QuesResultCtr.SetSelectedIndex((int)quesResultState);
        }

        private List<ResultHeadItem> CopyServiceResultData(List<AnswerResult> answerResults)
        {
            List<ResultHeadItem> items = new List<ResultHeadItem>();
            var count = answerResults.Count;
            for (var index = 0; index < count; index++)
            {
                var answerResult = answerResults[index];
                items.Add(CopyServiceResultData(answerResult));
            }
            return items;
        }

        private ResultHeadItem CopyServiceResultData(AnswerResult answerResult)
        {
            var item = new ResultHeadItem();
            item.stuId = answerResult.stuId;
            item.headImgUrl = answerResult.headImgUrl;
            return item;
        }

        /// <summary>
        /// Finds the letter inside a list name such as HeadLstB, where B is at position 7. A match
        /// at position 0 does not count, and A is tried first.
        /// </summary>
        private List<ResultHeadItem> GetResultItemLstByName(string name)
        {
            var count = m_QuesResults.Length;
            for (var index = 0; index < count; index++)
            {
                var t = m_QuesResults[index];
                if (name.IndexOf(t) > 0)
                {
                    return m_ResultHeadDic[t];
                }
            }
            return null;
        }

        private void SetMediaReachState(MediaReachState mediaReachState)
        {
            ui_MediaReachCtr.SetSelectedIndex((int)mediaReachState);
        }

        /// <summary>
        /// Converts the object's origin to view coordinates, so stars start from and fly to points
        /// in one space.
        /// </summary>
        private Vector3 LocalToViewLocal(GObject gObject)
        {
            return View.GlobalToLocal(gObject.LocalToGlobal(Vector3.zero));
        }

        /// <summary>
        /// Same staggered launch as the speaking stars, but it does not close the panel and it
        /// plays no landing or score sound per star.
        /// </summary>
        private void SetQuesStarTween(int starNum)
        {
            if (starNum <= 0)
            {
                PlaySound(SoundType._202010);
                return;
            }
            int index = 0;
            QuesStarTweenMove(index, starNum - 1);
            if (starNum - 1 > 0)
            {
                Timers.inst.Add(0.25f, starNum - 1, (object o) =>
                {
                    QuesStarTweenMove(++index, starNum - 1);
                });
            }
        }

        private void QuesStarTweenMove(int index,int endIndex)
        {
            var item = ImgList[index][index];

            GComponent speStar = ui_SpeStarAni[index];
            speStar.position = LocalToViewLocal(item);
            speStar.visible = true;

            ui_SpeStarTrans[index].Play();

            Timers.inst.Add(0.35f, 1, (object o) =>
            {
                GTweener tweener = speStar.TweenMove(m_TargetPos, 0.5f);
                tweener.SetEase(EaseType.BackInOut);
                tweener.OnComplete(() =>
                {
                    if (IsClosed) return;
                    AddOwnStar();
                    speStar.visible = false;
                    speStar.position = m_SpeStarAniPos[index];
                });
            });
        }
        //星星
        private void AddOwnStar()
        {
            m_CurStarCount++;
            UpdateOwnStars();
            if (m_CourseType == CourseType.Normoal)
            {
                if (m_videoDTOs != null && m_videoDTOs.Count > 0)
                {
                    m_videoDTOs[0].stars = m_TotalStarCount;
                    UpdateStarsAndRank(m_videoDTOs);
                }
            }
        }

        /// <summary>
        /// The only place the total is recomputed. The own tile shows it with the last known rank.
        /// </summary>
        private void UpdateOwnStars()
        {
            m_TotalStarCount = m_CurStarCount + m_DefaultStarCount;
            ui_StarItem.ShowValue(m_TotalStarCount.ToString());
            ui_LiveStreams[0].SetStar(m_TotalStarCount, m_CurOwnRank);
        }

        /// <summary>
        /// Returns a copy sorted by stars, highest first, so the caller's own-first order is kept.
        /// List.Sort may reorder entries with equal stars.
        /// </summary>
        private List<StuVideoDTOListItem> SortByStarRank(List<StuVideoDTOListItem> videoDTOs)
        {
            List<StuVideoDTOListItem> temp = new List<StuVideoDTOListItem>(videoDTOs.Count);
            temp.AddRange(videoDTOs);
            temp.Sort(delegate(StuVideoDTOListItem aa, StuVideoDTOListItem bb)
            {
                if (aa.stars > bb.stars) return -1;
                else if (aa.stars == bb.stars)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            );
            return temp;
        }

        /// <summary>
        /// Draws at most four tiles from the first four entries. Rank is the entry's place in the
        /// star order, plus one. For example, stars 5, 3, 0 give ranks 1, 2 and 3; if everyone has
        /// 0, ranks are 0.
        /// </summary>
        private void UpdateStarsAndRank(List<StuVideoDTOListItem> videoDTOs)
        {
            if (videoDTOs == null || videoDTOs.Count == 0) return;
            int count = videoDTOs.Count;
            List<StuVideoDTOListItem> tempVideo = SortByStarRank(videoDTOs);
            int len = tempVideo.Count;
            for (var index = 0; index < count; index++)
            {
                if (index > ui_LiveStreams.Length - 1) continue;

                var stuId = videoDTOs[index].stuId;
                var maxStar = 0;
                var rank = 0;
                for (var index2 = 0; index2 < len; index2++)
                {
                    if (maxStar < tempVideo[index2].stars)
                    {
                        maxStar = tempVideo[index2].stars;
                    }
                    if (tempVideo[index2].stuId == stuId)
                    {
                        rank = index2 + 1;
                        break;
                    }
                }
                // maxStar covers the entries up to the student. Since they are sorted highest
                // first, it is zero only when the leader has zero.
                rank = maxStar == 0 ? 0 : rank;
                var self = videoDTOs[index].self == 1 ? UILiveStream.Self.Self : UILiveStream.Self.Other;
                // Id 0 gets no tile. Own goes to tile 0, and a classmate reuses their tile or
                // takes the first empty tile from 1. Classmates beyond the free tiles are skipped.
                if (stuId != 0)
                {
                    UILiveStream liveStream = null;
                    if (self == UILiveStream.Self.Self)
                    {
                        liveStream = ui_LiveStreams[0];
                    }
                    else
                    {

                        int idx = IndexOfLiveStreams(stuId.ToString());
                        if (idx != -1)
                        {
                            liveStream = ui_LiveStreams[idx];
                        }
                        else
                        {
                            int freeIdx = GetFreeLiveStream();
                            if (freeIdx != -1)
                            {
                                liveStream = ui_LiveStreams[freeIdx];
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    liveStream.InitLiveStream(stuId.ToString(), m_StudentBeInClass.id.ToString(), self);
                    liveStream.SetStar(videoDTOs[index].stars, rank);
                }              
                if (self == UILiveStream.Self.Self)
                {
                    m_CurOwnRank = rank;
                }
            }
        }

        /// <summary>
        /// Returns the tile already showing this user id, or -1.
        /// </summary>
        private int IndexOfLiveStreams(string userId)
        {
            int index = -1;
            for (var i = 0; i < ui_LiveStreams.Length; i++)
            {
                if (userId.Equals(ui_LiveStreams[i].userId))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Looks for an empty tile from index 1, so tile 0 stays with the own video; returns -1 if
        /// none is free.
        /// </summary>
        private int GetFreeLiveStream()
        {
            int index = -1;
            for (var i = 1; i < ui_LiveStreams.Length; i++)
            {
                if (string.IsNullOrEmpty(ui_LiveStreams[i].userId))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// The lesson counts as over once the clock reaches the slide video length in whole
        /// seconds. Example: 1800000 ms ends at m_StartTime 1800. A length of 0 or less is not
        /// known yet.
        /// </summary>
        private bool IsLessonEnd()
        {

            if (m_MediaPPTLength <= 0)
            {
                return false;
            }
            return ((m_StartTime >= (m_MediaPPTLength / 1000)));
        }

        /// <summary>
        /// Starts in the playing state, with the slider maximum set to the slide length in whole
        /// seconds.
        /// </summary>
        private void InitPlayBar()
        {
            ui_CourseTypeCtr.SetSelectedIndex((int)m_CourseType);

            m_PlayBarState = PlayBarState.PlayIng;
            SetPlayBarState();
            var maxTime = (int)m_MediaPPTLength / 1000;
            ui_PlayBarMaxTime.text = DateTimeUtility.ConvertToMinuteSecond(maxTime);
            ui_PlayBarSlider.max = maxTime;
            UpdateSlider();
        }

        /// <summary>
        /// Skipped during a drag. After the end, the slider is pinned to the maximum instead of the
        /// clock.
        /// </summary>
        private void UpdateSlider()
        {
            if (!m_PlayBarDragIng)
            {
                var time = IsLessonEnd()
                    ? (int)m_MediaPPTLength / 1000
                    : m_StartTime;
                ui_PlayBarSlider.value = time;
                ui_PlayBarCurTime.text = DateTimeUtility.ConvertToMinuteSecond(time);
            }
        }

        private void SetPlayBarState()
        {
            ui_PlayBarCtr.SetSelectedIndex((int)m_PlayBarState);
        }

        /// <summary>
        /// Hiding the bar also disables the slider, so it cannot be dragged while hidden.
        /// </summary>
        private void SetPlayBarShow(bool visible)
        {
            ui_PlayBarVisible.SetSelectedIndex(visible ? 1 : 0);
            ui_PlayBarSlider.enabled = visible;
        }

        /// <summary>
        /// For example, _202004 becomes "202004" and then the id 202004 on the Sound channel.
        /// </summary>
        private void PlaySound(SoundType soundType)
        {
            var key = soundType.ToString();
            GameEntry.Sound.PlaySound((int.Parse(key.Replace("_", string.Empty))), "Sound");
        }

        /// <summary>
        /// Level1 and Level2 play the same sound; only a right answer plays a different one.
        /// </summary>
        private void PlaySoundByQuesStars()
        {
            switch (m_CurQuesStarNum)
            {
                case QuesStars.Level1:
                    PlaySound(SoundType._202006);
                    break;
                case QuesStars.Level2:
                    PlaySound(SoundType._202006);
                    break;
                case QuesStars.Level3:
                    PlaySound(SoundType._202004);
                    break;
            }
        }

        /// <summary>
        /// Level0 matches no case, so a silent drill plays nothing here; SetSpeStarTween has
        /// already played the fail sound.
        /// </summary>
        private void PlaySoundBySpeakStars()
        {
            switch (m_CurSpeakingStars)
            {
                case SpeakingStars.Level1:
                    PlaySound(SoundType._202006);
                    break;
                case SpeakingStars.Level2:
                    PlaySound(SoundType._202005);
                    break;
                case SpeakingStars.Level3:
                    PlaySound(SoundType._202003);
                    break;
            }
        }


        /// <summary>
        /// Builds the scoring request only if speech was heard. Text with a space after its first
        /// character is scored as a sentence, and any other text as a word. The parameters are
        /// base64 JSON, and the checksum is MD5 of secret, Unix seconds and parameters. The audio
        /// is sent as base64, and headers are "name,value" strings.
        /// </summary>
        private IEnumerator QuestVoiceRec(byte[] bytes, string text)
        {
            if (m_SpeakVoice)
            {
                string x_appid = "YOUR_APP_ID";
                string x_appSecret = "YOUR_APP_SECRET";

                string dataString = "{\"aue\":\"raw\",\"result_level\":\"entirety\",\"language\":\"en_us\",\"category\":\"read_word\"}";
                if (text.Trim().IndexOf(' ') > 0)
                {
                    dataString = "{\"aue\":\"raw\",\"result_level\":\"entirety\",\"language\":\"en_us\",\"category\":\"read_sentence\"}";
                    text = "[content]\n" + text;
                }
                else
                {
                    text = "[word]\n" + text;
                }
                byte[] byteData = System.Text.Encoding.ASCII.GetBytes(dataString);
                string x_param = System.Convert.ToBase64String(byteData);
                string curTime = System.Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();          //获取10位时间戳
                string signString = string.Format("{0}{1}{2}", x_appSecret, curTime, x_param);
                string x_checksum = CommonUtility.Md5(signString);
                string base64 = System.Convert.ToBase64String(bytes);
                yield return new WaitForSeconds(0.15f);
                WWWForm parameters = new WWWForm();

                string[] headers = { CommonUtility.StringBuilder("X-Appid", ",", x_appid),
                CommonUtility.StringBuilder("X-CurTime", ",", curTime),
                CommonUtility.StringBuilder("X-Param", ",", x_param),
                CommonUtility.StringBuilder("X-Checksum", ",", x_checksum)};
                parameters.AddField("audio", base64);
                parameters.AddField("text", text);

                yield return new WaitForEndOfFrame();
                GameEntry.webRequest.PostExternal(WebUrlDefine.VoiceRecognition, parameters, headers);

            }
            // The timeout always starts, even without a request. If no reply is received within 3
            // s, the drill scores 1 star when speech was heard and 0 when it was silent, and a
            // live lesson posts that score.
            yield return new WaitForEndOfFrame();
            m_VoiceRecRequestState = VoiceRecRequestState.Testing;
            Timers.inst.Add(VoiceAssessmentOutTime, 1, (object o) =>
            {
                if (IsClosed) return;
                if (m_VoiceRecRequestState != VoiceRecRequestState.Received)
                {
                    m_VoiceRecRequestState = VoiceRecRequestState.TimeOut;

                    m_CurSpeakingStars = m_SpeakVoice ? SpeakingStars.Level1 : SpeakingStars.Level0;
                    SetSpeStarTween((int)m_CurSpeakingStars);
                    if (m_CourseType == CourseType.Normoal)
                    {
                        m_SpeakingForm.AddField("readStars", (int)m_CurSpeakingStars);
                        GameEntry.webRequest.PostForm(WebUrlDefine.StudentAnswer, m_SpeakingForm);
                    }
                }
            });
        }

        /// <summary>
        /// Loads the result effect at a fixed offset, rotation and half scale into the effect
        /// graph, then plays its particle system if it has one.
        /// </summary>
        private void ShowResultEffect()
        {
            m_ResultEffect.LoadAsset(AssetUtility.GetEffectAsset("ExcellentEffect", "BeInClass"), new Vector3(500, 0, 0), new Vector3(-90, 0, 0), Vector3.one * 0.5f);

            var particleSystem = m_ResultEffect.GetComponent<ParticleSystem>();
            if (particleSystem != null) particleSystem.Play();
        }

        /// <summary>
        /// Loads one sound per timer tick, ten ticks 5 s apart. Assets that arrive after close are
        /// unloaded at once, and the rest are kept for OnDestroy.
        /// </summary>
        private void PreLoadSound()
        {
            int[] soundId = new[] { 202001, 202002, 202003, 202004, 202005, 202006, 202007, 202008, 202009, 202010 };

            m_SoundAsset = new List<object>();
            int index = 0;
            Timers.inst.Add(5, soundId.Length,(object o) =>
                    {
                        if (IsClosed || index >= soundId.Length) return;
                        var key = AssetUtility.GetSoundAsset(soundId[index], "Sound");
                        GameEntry.Resource.LoadAsset(key, new LoadAssetCallbacks(((assetName, asset, duration, userData) =>
                    {
                        if (!IsClosed)
                        {
                            m_SoundAsset.Add(asset);
                        }
                        else
                        {
                            GameEntry.Resource.UnloadAsset(asset);
                        }
                    })));
                    ++index;
                    });
        }

        /// <summary>
        /// Stops capture on all four tiles and leaves every channel.
        /// </summary>
        private void YouMeStop()
        {
            for (var index = 0; index < ui_LiveStreams.Length; index++)
            {
                ui_LiveStreams[index].StopCapture();
            }
            GameEntry.youMe.LeaveChannelAll();
        }

        /// <summary>
        /// Uses the first Music channel helper with looping off at half volume. Each track is
        /// picked at random from a list, and the reset handler moves to the next track.
        /// </summary>
        private void InitBgMusic()
        {
            m_SoundAgentHelper = GameEntry.Sound.GetSoundAgentHelper("Music")[0];
            m_SoundAgentHelper.Loop = false;
            m_SoundAgentHelper.Volume = 0.5f;
            m_MusicIdArr = new List<int>() { 20200301, 20200302, 20200303, 20200304, 20200305, 20200306, 20200307, 20200308 };
            PlayMusic();
        }

        /// <summary>
        /// Picks a random unplayed id and removes it, so each track plays at most once. Nothing
        /// happens outside Ready or once the list is empty.
        /// </summary>
        private void PlayMusic()
        {
            if (m_CurClassState == ClassState.Ready)
            {
                if (m_MusicIdArr.Count == 0)
                {
                    return;
                }
                int index = UnityEngine.Random.Range(0, m_MusicIdArr.Count);
                int id = m_MusicIdArr[index];
                m_MusicIdArr.RemoveAt(index);
                var key = AssetUtility.GetSoundAsset(id, "Music");
                GameEntry.Resource.LoadAsset(key, new LoadAssetCallbacks(AudioClipLoadComplete));
            }
        }

        /// <summary>
        /// Plays the clip only if the view is still Ready when it arrives, but keeps it for
        /// unloading either way. After close, it is unloaded at once.
        /// </summary>
        private void AudioClipLoadComplete(string assetName, object asset, float duration, object userData)
        {
            if (!IsClosed)
            {
                if (m_CurClassState == ClassState.Ready)
                {
                    m_SoundAgentHelper.SetSoundAsset(asset as AudioClip);
                    m_SoundAgentHelper.Play(1f);
                }
                m_SoundAsset.Add(asset);
            }
            else
            {
                GameEntry.Resource.UnloadAsset(asset);
            }
        }
        
        /// <summary>
        /// Moves the clock to the chosen second. A speaking or question drill starting up to 10 s
        /// before it pulls the clock back to 2 s before the drill. For example, 395 with a drill at
        /// 387 becomes 385, so the drill fires again. If several match, the last one in the list
        /// wins.
        /// </summary>
        private void SetStartTimeIfTrigger(int startTime)
        {
            if (m_PPTconfigLst == null)
            {
                return;
            }
            m_StartTime = startTime;
            var count = m_PPTconfigLst.Count;
            for (int index = 0; index < count; index++)
            {
                var item = m_PPTconfigLst[index];
                if (startTime <= item.Start + 10 && startTime >= item.Start)
                {
                    switch (item.Type)
                    {
                        case InterationEnum.Speaking:
                        case InterationEnum.Question:
                            m_StartTime = (int)item.Start - 2;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Live starts fire once each. Review allows a repeat whenever no drill is open, so seeking
        /// back replays a drill.
        /// </summary>
        private bool CheckCanTrigger(float time)
        {
            bool value = false;
            if (m_CourseType == CourseType.Normoal)
            {
                // In a live lesson each Start value can fire only once per view; starts that have
                // already fired are remembered in m_InteractionStartLst. The values are compared as
                // exact floats, and they come straight from the config, so the same item always
                // matches.
                if (m_InteractionStartLst.Contains(time))
                {
                    value = false;
                }
                else
                {
                    m_InteractionStartLst.Add(time);
                    value = true;
                }
            }
            else
            {
                value = m_AnswerQuesType == AnswerQuesType.None;
            }
            return value;
        }

        /// <summary>
        /// Sets the base stars and redraws the total. A review lesson starts at 0.
        /// </summary>
        public void SetDefaultStar(int star)
        {
            m_DefaultStarCount = star;
            UpdateOwnStars();
        }

        /// <summary>
        /// The first failed check starts a 5 s timer. If the network returns before it fires, the
        /// timer is cancelled and the state goes back to Reachable.
        /// </summary>
        private void CheckNetNotReachable()
        {
            if (GameEntry.webRequest.IsNotReachable)
            {
                if (m_CurNetReachable != NetReachable.NotReaching
                    && m_CurNetReachable != NetReachable.NotReached)
                {
                    m_CurNetReachable = NetReachable.NotReaching;
                    if (!Timers.inst.Exists(OnNotReached))
                    {
                        Timers.inst.Add(5, 1, OnNotReached);
                    }
                }
            }
            else
            {
                if (Timers.inst.Exists(OnNotReached))
                {
                    Timers.inst.Remove(OnNotReached);
                }
                m_CurNetReachable = NetReachable.Reachable;
            }
        }

        /// <summary>
        /// Marks the view as unreachable, opens the loading view with its tip, and pauses both
        /// videos. OnUpdate and the tick handler then stop until the state changes.
        /// </summary>
        private void OnNotReached(object o)
        {
            m_CurNetReachable = NetReachable.NotReached;
            if (!GameEntry.FairyGUI.HasViewController(UIView.Loading))
            {
                GameEntry.FairyGUI.OpenView(UIView.Loading);
            }
            GameEntry.FairyGUI.ShowLoading();
            GameEntry.FairyGUI.GetView<LoadingViewController>(UIView.Loading).SetTipState(string.Empty, 3);

            if (m_MediaTeacher != null && m_MediaTeacher.Control != null)
            {
                m_MediaTeacher.Control.Pause();
            }
            if (m_MediaPPT != null && m_MediaPPT.Control != null)
            {
                m_MediaPPT.Control.Pause();
            }
        }

        /// <summary>
        /// A live lesson leaves the voice channel. The view then releases the video screens, head
        /// textures, sound and media assets and both players, and clears its lists and maps.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (m_CourseType == CourseType.Normoal)
            {
                GameEntry.youMe.LeaveChannelAll();
            }
            ui_PPTScreen.Dispose();
            ui_TeacherScreen.Dispose();

            //网络UI头像ui_tchHeadIcon
            GameEntry.webRequest.UnLoadTexture(ui_tchHeadIcon.GetWebTexture());
            GameEntry.webRequest.UnLoadTexture(ui_endHeadIcon.GetWebTexture());
            ui_tchHeadIcon.Dispose();
            ui_tchHeadIcon = null;
            ui_endHeadIcon.Dispose();
            ui_endHeadIcon = null;
            for (int index = 0; index < m_SoundAsset.Count; index++)
            {
                GameEntry.Resource.UnloadAsset(m_SoundAsset[index]);
            }
            m_SoundAsset.Clear();

            foreach (var value in m_StudentHeadTexDic)
            {

                GameEntry.webRequest.UnLoadTexture(value.Value);
            }
            m_StudentHeadTexDic.Clear();

            if (m_MediaAsset != null)
            {
                for (int index = 0; index < m_MediaAsset.Length; index++)
                {
                    if (m_MediaAsset[index] != null)
                    {
                        GameEntry.Resource.UnloadAsset(m_MediaAsset[index]);
                    }
                }

                // Clears the asset array after the unloads, so the entries are not unloaded a
                // second time.
                System.Array.Clear(m_MediaAsset, 0, m_MediaAsset.Length);
                m_MediaAsset = null;
            }

            if (m_MediaPPT != null)
            {
                m_MediaPPT.Stop();
                m_MediaPPT.CloseVideo();
                UnityEngine.GameObject.Destroy(m_MediaPPT.gameObject);
                m_MediaPPT = null;
            }

            if (m_MediaTeacher != null)
            {
                m_MediaTeacher.Stop();
                m_MediaTeacher.CloseVideo();
                GameObject.Destroy(m_MediaTeacher.gameObject);
                m_MediaTeacher = null;
            }
            if (m_PPTconfigLst != null)
            {
                m_PPTconfigLst.Clear();
                m_PPTconfigLst = null;
            }
            if (ui_LiveStreams != null)
            {
                System.Array.Clear(ui_LiveStreams, 0, ui_LiveStreams.Length);
                ui_LiveStreams = null;
            }
            if (ui_SpeStars != null)
            {
                System.Array.Clear(ui_SpeStars, 0, ui_SpeStars.Length);
                ui_SpeStars = null;
            }

            if (ui_QuesBtnDic != null)
            {
                ui_QuesBtnDic.Clear();
                ui_QuesBtnDic = null;
            }
            if (ui_ResultHeadDic != null)
            {
                ui_ResultHeadDic.Clear();
                ui_ResultHeadDic = null;
            }
            if (m_ResultEffect != null)
            {
                m_ResultEffect.Dispose();
                m_ResultEffect = null;
            }
            if (m_InteractionStartLst != null)
            {
                m_InteractionStartLst.Clear();
                m_InteractionStartLst = null;
            }
        }
    }
}
