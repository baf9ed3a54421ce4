using UnityEngine;

namespace melnera
{
    /// <summary>
    /// Apart from VoiceRecognition, every entry is a path starting with "/" rather than a full
    /// address. Placeholders in braces such as {stuId}, {lessonId} and {type} are literal text here
    /// and must be replaced before a request. Nothing in this class fills them.
    /// </summary>
    public class WebUrlDefine
    {
        /// <summary>
        /// This is a full https address, not a relative path. Unlike the other entries it is not
        /// readonly, so any code can reassign it at runtime.
        /// </summary>
        public static string VoiceRecognition = "https://api.xfyun.cn/v1/service/v1/ise";
        /// <summary>
        /// 验证码
        /// </summary>
        public static readonly string CheckCode = "/public/user/sendgraphical";
        
        /// <summary>
        /// 短信验证码
        /// </summary>
        public static readonly string PhoneCheck = "/public/user/sendcode";
        
        /// <summary>
        /// 登陆
        /// </summary>
        public static readonly string Login = "/public/user/login";
        
        /// <summary>
        /// 短信登陆
        /// </summary>
        public static readonly string PhoneLogin = "/phonelogin/user/phoneLogin";
        
        /// <summary>
        /// 设置用户信息
        /// </summary>
        public static readonly string RoleSetInfo = "/student/user/updateuser";
        
        /// <summary>
        /// 设置头像
        /// </summary>
        public static readonly string RoleSetHead = "/public/file/fileupload";
        
        /// <summary>
        /// 获取学生资料
        /// </summary>
        public static readonly string StudentInfo = "/student/user/getstuinfo/{stuId}";
        
        /// <summary>
        /// 获取学生成就资料
        /// </summary>
        public static readonly string StarInfo = "/student/user/getstustarsinfo";
        
     
        
        /// <summary>
        /// 课程列表
        /// </summary>
        public static readonly string CourseLst = "/student/user/getweek/{stuId}";
        
        /// <summary>
        /// 复习课程列表
        /// </summary>
        public static readonly string ReviewCourseLst = "/student/user/getreview/{stuId}";

        /// <summary>
        /// 课程详情
        /// </summary>
        public static readonly string CourseDetails = "/student/lesson/getlessoninfo/{stuId}/{lessonId}";
        
        /// <summary>
        /// 启动欢迎页
        /// </summary>
        public static readonly string WelCome = "/student/lesson/welcome";
        
        /// <summary>
        /// 开始学习
        /// </summary>
        public static readonly string StartLesson = "/student/lesson/startlesson";
        
        /// <summary>
        /// 学习总结
        /// </summary>
        public static readonly string SummaryLesson = "/student/lesson/summarylesson";

        /// <summary>
        /// 学生问题回答情况
        /// </summary>
        public static readonly string StudentAnswer = "/student/lesson/quescommit";
        
        /// <summary>
        /// 学生问题回答情况
        /// </summary>
        public static readonly string StudentAnswerJson = "/student/lesson/quescommitjson";

        /// <summary>
        /// 学生问题星星回调
        /// </summary>
        public static readonly string QuesSummary = "/student/lesson/quessummary";
        
        /// <summary>
        /// 语音评测
        /// </summary>
        public static readonly string VoiceCommit = "/student/lesson/voicecommit";

        /// <summary>
        /// 课程进度
        /// </summary>
        public static readonly string CourseBack = "/student/lesson/riewlesson";

        /// <summary>
        /// 课程详情卡片信息
        /// </summary>
        public static readonly string GetCardsInfo = "/student/user/getcardcourseinfo/{stuId}";
        
        /// <summary>
        /// 设置定级卡片等级
        /// </summary>
        public static readonly string SetCardLevel = "/student/user/createstucourse";
        
        /// <summary>
        /// 设置定级获取年龄
        /// </summary>
        public static readonly string GetCardAgeInfo = "/student/user/getkv/{type}";
    }
}
