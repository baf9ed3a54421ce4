// Stand-in for the app's web server: what it holds (students, codes, tokens, cards, lessons, answers, stars), loaded from the seed or state file and saved after each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MelneraServer
{
    public class Card
    {
        public string OrderId;
        public int CourseType;
        public int ProductId;
        public string ProductName;
        public List<int> Courses = new List<int>();
        public int ChosenCourse;
    }

    public class Student
    {
        public int Id;
        public string Phone;
        public string NickName = "";
        public string HeadImgUrl = "";
        public string Gender = "";
        public int Stars;
        public int MedalCount;
        public string Token;
        public List<Card> Cards = new List<Card>();
    }

    public class Course
    {
        public int Id;
        public int Orderfield;
        public string CourseName;
    }

    public class Lesson
    {
        public int Id;
        public int CourseId;
        public int Sort;
        public string Title;
        public string LessonName;
        public string LearnTarget;
        public int Level;
        public int Duration;
        public string LessonType;
        public int TeacherId;
        public string TeacherName;
        public int TeachingAge;
        public string Duties;
        public string Experience;
    }

    public class Booking
    {
        public int Id;
        public int StuId;
        public int LessonId;
        public DateTime Start;
        public bool Taken;
        public bool Read;
        public string ReportTime = "";
    }

    public class Group
    {
        public int Id;
        public int LessonId;
        public string Key;
        public List<int> Members = new List<int>();
    }

    public class Answer
    {
        public int StuId;
        public int LessonId;
        public string GroupKey;
        public int Type;
        public int Order;
        public string Content;
        public string Reply;
        public int Stars;
    }

    public class StarRecord
    {
        public int Id;
        public int StuId;
        public int Stars;
        public int Type;
        public string Content;
        public DateTime Time;
    }

    public class Interaction
    {
        public string Type;
        public float Start;
        public int Duration;
        public string Audio_Text;
        public string Question_Style;
        public string Question_Title;
        public string Question_Answer;
    }

    public class Store
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public int NextId;
        public int FirstLessonOffsetSeconds = 120;
        public List<Student> Students = new List<Student>();
        public List<Course> Courses = new List<Course>();
        public List<Lesson> Lessons = new List<Lesson>();
        public List<Interaction> Interactions = new List<Interaction>();
        public List<StarRecord> StarRecords = new List<StarRecord>();
        public List<Booking> Bookings = new List<Booking>();
        public List<Group> Groups = new List<Group>();
        public List<Answer> Answers = new List<Answer>();
        public Dictionary<string, string> Codes = new Dictionary<string, string>();
        public Dictionary<string, string> Files = new Dictionary<string, string>();

        public static Store Load(string seedPath, string statePath)
        {
            string path = statePath != null && File.Exists(statePath) ? statePath : seedPath;
            Store store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_Options);
            IEnumerable<int> ids = store.Students.Select(s => s.Id).Concat(store.Courses.Select(c => c.Id)).Concat(store.Lessons.Select(l => l.Id))
                .Concat(store.StarRecords.Select(r => r.Id)).Concat(store.Bookings.Select(b => b.Id)).Concat(store.Groups.Select(g => g.Id));
            store.NextId = Math.Max(store.NextId, ids.DefaultIfEmpty(0).Max() + 1);
            return store;
        }

        public void Save(string statePath)
        {
            if (statePath == null)
            {
                return;
            }
            string tmp = statePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(this, s_Options));
            File.Move(tmp, statePath, true);
        }
    }
}
