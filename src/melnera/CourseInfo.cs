using GameFramework;
using Newtonsoft.Json;
using UnityEngine;

namespace melnera
{
    /// <summary>
    /// 本周课程数据结构
    /// </summary>
    public struct CourseInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id;
        
        /// <summary>
        /// 对应章节课程ID
        /// </summary>
        public int lessonId;

        /// <summary>
        /// 课程ID
        /// </summary>
        public int courseId;
        
        /// <summary>
        /// 章节ID
        /// </summary>
        public int CourseNo;
        
        /// <summary>
        /// 学习目标
        /// </summary>
        public string LearnTarget;
        
        /// <summary>
        /// 课程图片
        /// </summary>
        public string CoverIcon;

        /// <summary>
        /// 课程名
        /// </summary>
        public string CourseName;
        
        
        /// <summary>
        /// 章节名
        /// </summary>
        public string lessonName;

        /// <summary>
        /// 头像
        /// </summary>
        public string HeadUrl;
        
        /// <summary>
        /// 老师姓名
        /// </summary>
        public string TeacherName;

        /// <summary>
        /// 老师年龄
        /// </summary>
        public int TeacherAge;

        /// <summary>
        /// 课程等级
        /// </summary>
        public int level;
        
        /// <summary>
        /// 课程类型
        /// </summary>
        public string lessonType;

        /// <summary>
        /// 课程时间
        /// </summary>
        public string CourseDateTime;

        /// <summary>
        /// 课程时分
        /// </summary>
        public string CourseHourTime;
        
        /// <summary>
        /// 课程标题
        /// </summary>
        public string LessonTitle;

        /// <summary>
        /// 课程时长
        /// </summary>
        private int m_Duration;
        
        /// <summary>
        /// 课程进度值
        /// </summary>
        public string valueData;
        
        /// <summary>
        /// 课程进度条标题
        /// </summary>
        public string valueTitle;

        /// <summary>
        /// 课程获得的星星数
        /// </summary>
        public int todayStar;

        /// <summary>
        /// CourseInfo is a struct and is copied on assignment. Setting duration or isRead on an
        /// element read out of a list or array changes only the copy. The duration value goes
        /// through this property because its backing field is private.
        /// </summary>
        public int duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        /// <summary>
        /// 1，已读；0，未读
        /// </summary>
        public int isRead;
    }
}
