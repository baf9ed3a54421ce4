/*
 * Declares plain data classes for login, role and student profiles, purchased cards, star records
 * and course lists; they hold values only and contain no logic. Some mix public fields with
 * auto-properties. Related classes also differ in member types, so code that moves values between
 * them must convert wherever the types differ.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class CSRoleInfo
    {
        public int userId { get; set; }
        public string nickName { get; set; }
        public int gender { get; set; }
        public string headImgUrl { get; set; }
    }

    /// <summary>
    /// gender and stars are strings here, while StudentData holds stars as an int.
    /// </summary>
    public class LoginData
    {
        public int id { get; set; }
        public string mobileNumber { get; set; }
        public string nickName { get; set; }
        public string userName { get; set; }
        public string headImgUrl { get; set; }
        public string gender { get; set; }
        public string idcardNo { get; set; }
        public string address { get; set; }
        public string stars { get; set; }
        public string regionId { get; set; }
        public int identityId { get; set; }
        public string token { get; set; }
    }

    /// <summary>
    /// courseType and productId are Nullable&lt;int&gt;, so they can be null rather than defaulting
    /// to 0. courseList is likewise null until it is assigned.
    /// </summary>
    public class CardsInfo
    {
        public string orderId;
        public Nullable<int> courseType;
        public Nullable<int> productId;
        public string productName;
        public List<LessonLv> courseList;
    }

    public class LessonLv
    {
        public Nullable<int> id;
        public Nullable<int> orderfield;
        public string courseName;
    }

    public class CSCheckCode {

        public string phoneNumber { get; set; }
        public int identitier { get; set; }
    }

    /// <summary>
    /// CSPhoneNum and CSLoginInfo have identical members, and CSCheckCode has the same members
    /// without code.
    /// </summary>
    public class CSPhoneNum
    {
        public string phoneNumber { get; set; }
        public int identitier { get; set; }
        public string code { get; set; }
    }

    public class CSLoginInfo
    {
        public string phoneNumber { get; set; }
        public int identitier { get; set; }
        public string code { get; set; }
    }

    /// <summary>
    /// Here stars is an int and reviewCount is a string.
    /// </summary>
    public class StudentData
        {
        public int id { get; set; }
        public string email { get; set; }
        public string motto { get; set; }
        public string address { get; set; }
        public string idcardNo { get; set; }
        public string nickName { get; set; }
        public string userName { get; set; }
        public string headImgUrl { get; set; }
        public int stars { get; set; }
        public string gender { get; set; }
        public int status { get; set; }
        public int medalCount { get; set; }
        public string reviewCount { get; set; }
    }

    /// <summary>
    /// page and size travel with the request. SCStarInfo has number, size and totalPages alongside
    /// a content list of StarInfo.
    /// </summary>
    public class CSStarInfo
    {
        public int stuId;
        public int page;
        public int size;
    }

    public class SCStarInfo
    {
        public List<StarInfo> content;
        public int number;
        public int size;
        public int totalPages;
    }

    /// <summary>
    /// duration is the only auto-property; every other member is a public field.
    /// </summary>
    public class CourseData
    {
        public int id;
        public int lessonId;
        public int courseId;
        public int teacherId;
        public string title;
        public string coverImg;
        public string resources;
        public string lessonName;
        public string learnTarget;
        public int sort;
        public int level;
        public string lessonType;
        public string teacherName;
        public string headUrl;
        public int teachingAge;
        public string courseName;
        public string createdTime;
        public string classTime;
        public int duration { get; set; }
    }

    /// <summary>
    /// Wraps a list of ReviewCourseData with a single readCount for the whole list.
    /// </summary>
    public class newReviewCourseData
    {
        public List<ReviewCourseData> list;
        public int readCount;
    }

    /// <summary>
    /// Has the same members as CourseData plus rank and isRead, with level and lessonType placed in
    /// a different position.
    /// </summary>
    public class ReviewCourseData
    {
        public int id;
        public int lessonId;
        public int courseId;
        public int teacherId;
        public string title;
        public string coverImg;
        public string resources;
        public string lessonName;
        public string learnTarget;
        public int sort;
        public string teacherName;
        public string headUrl;
        public int teachingAge;
        public string courseName;
        public string createdTime;
        public string classTime;
        public int level;
        public string lessonType;
        public int rank;
        public int isRead;
        public int duration { get; set; }
    }
}
