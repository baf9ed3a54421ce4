/*
 * Declares plain data shapes for lessons, in-class sessions, questions and interactive segments;
 * they hold values that other code fills and reads, and contain no logic. Several pairs describe
 * the same data in two forms: VideoDTO uses public fields while StuVideoDTOListItem uses
 * properties, and lessonOnlineDTO sits beside LessonOnlineDTO. Within each pair the member names
 * are identical.
 */
using GameFramework;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityGameFramework.Runtime;


namespace melnera
{
    /// <summary>
    /// lessonDate and the start and end times are DateTime here. CouseBackInfo instead carries
    /// lessonDate as a string and level as an int? rather than a string.
    /// </summary>
    public class CourseDetailsData
    {
        public int lessonId { get; set; }
        public int lessonStatus { get; set; }
        public string lessonName { get; set; }
        public string lessonTitle { get; set; }
        public string teaName { get; set; }
        public string teaHeadUrl { get; set; }
        public string classTime { get; set; }
        public string lessonCoverImg { get; set; }
        public string resources { get; set; }
        public string learnTarget { get; set; }
        public int sort { get; set; }
        public string level { get; set; }
        public string reportCreatedTime { get; set; }
        public DateTime lessonDate { get; set; }
        public int teachingAge { get; set; }
        public string duties { get; set; }
        public string experience { get; set; }
        public int stars { get; set; }
        public int duration { get; set; }
        /// <summary>
        /// These two setters are internal, so only code in the same assembly can assign the lesson
        /// start and end times.
        /// </summary>
        public DateTime LessionStartTime { get; internal set; }
        public DateTime LessionEndTime { get; internal set; }
    }

    public class CSStartLesson
    {
        public int stuId { get; set; }
        public int lessonId { get; set; }
        public int videoStatus { get; set; }
    }

    public class StartLessonData
    {
        public int id { get; set; }
        public int lessonId { get; set; }
        public string classTime { get; set; }
        public int classTimeId { get; set; }
        /// <summary>
        /// date is a long, unlike the string dates in the course classes.
        /// </summary>
        public long date { get; set; }
        public string groupKey { get; set; }
        public int quesCount { get; set; }
        public int readCount { get; set; }
        public List<VideoDTO> stuVideoDTOList { get; set; }
        /// <summary>
        /// Typed as object, so callers must cast or convert it themselves. StudentBeInClass holds
        /// the same member typed as LessonOnlineDTO.
        /// </summary>
        public object lessonOnlineDTO { get; set; }
    }

    public class VideoDTO
    {
        public int stuId;
        public int stars;
        public int videoStatus;
        public int self;
        public string nickName;
        public string mobileNumber;
    }
    public class Video_Confing
    {
        public string face { get; set; }
        public string ppt_config { get; set; }
        public string ppt { get; set; }
    }
    public class lessonOnlineDTO
    {
        public int onlineNum;
        public int onlineClass;
    }
    /// <summary>
    /// The pair that BeInClassDataService stores as its courseDetialType.
    /// </summary>
    public class CourseDetialType
    {
        public int lessonId;
        public int courseType;
    }

    public class StuVideoDTOListItem
    {
        public int stuId { get; set; }
        public int stars { get; set; }
        public int videoStatus { get; set; }
        public int self { get; set; }
        public string nickName { get; set; }
        public string mobileNumber { get; set; }
    }

    public class LessonOnlineDTO
    {
        public int onlineNum { get; set; }
        public int onlineClass { get; set; }
    }

    /// <summary>
    /// Carries the same id, groupKey, video list and online-count members as StartLessonData, but
    /// uses the property-based item types.
    /// </summary>
    public class StudentBeInClass
    {
        public int id { get; set; }
        public string groupKey { get; set; }
        public List<StuVideoDTOListItem> stuVideoDTOList { get; set; }
        public LessonOnlineDTO lessonOnlineDTO { get; set; }
    }

    public class SummaryLesson
    {
        public int id { get; set; }
        public string groupKey { get; set; }
        public int quesCount { get; set; }
        public int readCount { get; set; }
        public List<StuVideoDTOListItem> stuVideoDTOList { get; set; }
    }

    public class AnswerResult
    {
        public int stuId { get; set; }
        public string quesAnswer { get; set; }
        public string headImgUrl { get; set; }
    }

    /// <summary>
    /// Uses public fields rather than properties. quesStar and groupKey sit alongside the title,
    /// answer, timing and result of one recorded question.
    /// </summary>
    public class CSQuestionData
    {
        public int stuId;
        public int lessonId;
        public string quesTitle;
        public int quesTime;
        public int quesResult;
        public int recordType;
        public int recordOrder;
        public string quesAnswer;
        public string groupKey;
        public int quesStar;
    }

    /// <summary>
    /// Every numeric member is an int?, so a value can be null and stays distinct from 0, unlike
    /// the plain ints of CourseDetailsData.
    /// </summary>
    public class CouseBackInfo
    {
        public int? lessonId { get; set; }
        public int? lessonStatus { get; set; }
        public string lessonName { get; set; }
        public string lessonTitle { get; set; }
        public string teaName { get; set; }
        public int? teachingAge { get; set; }
        public string duties { get; set; }
        public string experience { get; set; }
        public string teaHeadUrl { get; set; }
        public string classTime { get; set; }
        public string lessonCoverImg { get; set; }
        public string resources { get; set; }
        public string learnTarget { get; set; }
        public int? sort { get; set; }
        public int? stars { get; set; }
        public int? lessonType { get; set; }
        public int? level { get; set; }
        public string reportCreatedTime { get; set; }
        public int? duration { get; set; }
        public string lessonDate { get; set; }

    }


    /// <summary>
    /// Describes one interactive segment. Type comes from InterationEnum, Start is a float while
    /// Duration is an int, and the audio and question members are strings.
    /// </summary>
    public class InterationJsonObject
    {
        public InterationEnum Type { get; set; }
        public float Start { get; set; }
        public int Duration { get; set; }
        public string Audio_Url { get; set; }
        public string Audio_Text { get; set; }
        public string Question_Style { get; set; }
        public string Question_Title { get; set; }
        public string Question_Answer { get; set; }
    }
}
