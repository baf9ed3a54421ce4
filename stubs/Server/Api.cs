// Stand-in for the app's web server and its speech-scoring service: command line, HTTP routing and the replies computed from the store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelneraServer
{
    public class Api
    {
        private class Reply
        {
            public int Status = 200;
            public string Type;
            public byte[] Bytes;
        }

        private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly Reply s_NotFound = new Reply { Status = 404, Type = "text/plain", Bytes = Encoding.UTF8.GetBytes("not found") };

        private readonly object m_Lock = new object();
        private readonly Store m_Store;
        private readonly string m_StatePath;
        private readonly string m_Base;
        private readonly string m_Version;
        private readonly string m_UpdateUrl;
        private readonly Random m_Random = new Random();
        private int m_Sid;

        private Api(Store store, string statePath, string baseUrl, string version, string updateUrl)
        {
            m_Store = store;
            m_StatePath = statePath;
            m_Base = baseUrl;
            m_Version = version;
            m_UpdateUrl = updateUrl;
        }

        public static void Main(string[] args)
        {
            int port = 0;
            string seed = null, state = null, version = "1.0", updateUrl = "";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--seed": seed = args[i + 1]; break;
                    case "--state": state = args[i + 1]; break;
                    case "--version": version = args[i + 1]; break;
                    case "--update-url": updateUrl = args[i + 1]; break;
                }
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: Server --port N [--seed FILE] [--state FILE] [--version V] [--update-url URL]");
                Environment.Exit(2);
            }
            if (seed == null)
            {
                string dir = typeof(Api).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "ProjectDir")?.Value;
                seed = Path.Combine(dir ?? AppContext.BaseDirectory, "seed.json");
            }
            string url = "http://127.0.0.1:" + port;
            Api api = new Api(Store.Load(seed, state), state, url, version, updateUrl);
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            WebApplication app = builder.Build();
            app.Run(api.Handle);
            app.Start();
            Print("listening on " + url + "/");
            app.WaitForShutdown();
        }

        private static void Print(string line)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }

        private async Task Handle(HttpContext ctx)
        {
            HttpRequest req = ctx.Request;
            JsonObject body = new JsonObject();
            byte[] file = null;
            if (req.HasFormContentType)
            {
                IFormCollection form = await req.ReadFormAsync();
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> f in form)
                {
                    body[f.Key] = f.Value.ToString();
                }
                IFormFile upload = form.Files.GetFile("file");
                if (upload != null)
                {
                    MemoryStream ms = new MemoryStream();
                    await upload.CopyToAsync(ms);
                    file = ms.ToArray();
                }
            }
            else if (HttpMethods.IsPost(req.Method))
            {
                string text = await new StreamReader(req.Body).ReadToEndAsync();
                try
                {
                    body = JsonNode.Parse(text) as JsonObject ?? body;
                }
                catch (JsonException)
                {
                }
            }
            Reply reply;
            lock (m_Lock)
            {
                reply = Route(req.Path.Value, req.Headers["token"].ToString(), body, file, req.Headers["X-Param"].ToString());
            }
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.Type;
            await ctx.Response.Body.WriteAsync(reply.Bytes);
        }

        private static Reply Raw(string type, byte[] bytes)
        {
            return new Reply { Type = type, Bytes = bytes };
        }

        private static Reply Json(object o)
        {
            return Raw("application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(o, s_Json));
        }

        private static Reply Ok(object data)
        {
            return Json(new { code = 20000, message = "success", data });
        }

        private static Reply Fail(int code, string message)
        {
            return Json(new { code, message, data = (object)null });
        }

        private static string Str(JsonObject b, string key)
        {
            JsonNode n = b[key];
            if (n == null)
            {
                return null;
            }
            return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        private static int Int(JsonObject b, string key)
        {
            int.TryParse(Str(b, key), out int v);
            return v;
        }

        private string Url(string path)
        {
            return string.IsNullOrEmpty(path) ? "" : path.StartsWith("/") ? m_Base + path : path;
        }

        private void Save()
        {
            m_Store.Save(m_StatePath);
        }

        private Reply Route(string path, string token, JsonObject b, byte[] file, string xParam)
        {
            string[] seg = path.Trim('/').Split('/');
            if (seg[0] == "files")
            {
                return Files(seg);
            }
            if (seg[0] == "version" && seg[seg.Length - 1] == "version.txt")
            {
                object info = new { LatestGameVersion = m_Version, ForceGameUpdate = false, GameUpdateUrl = m_UpdateUrl, UpdateContent = "Version " + m_Version, VersionListLength = 1 };
                return Raw("text/plain; charset=utf-8", Encoding.UTF8.GetPreamble().Concat(JsonSerializer.SerializeToUtf8Bytes(info, s_Json)).ToArray());
            }
            if (path == "/speech/score")
            {
                return Json(Media.Score(Str(b, "audio"), Str(b, "text"), xParam, ++m_Sid));
            }
            if (seg.Length < 3)
            {
                return s_NotFound;
            }
            string key = string.Join("/", seg, 0, 3);
            switch (key)
            {
                case "student/user/gettime": return Ok(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                case "public/user/sendcode": return SendCode(Str(b, "phoneNumber"));
                case "public/user/login": return Login(Str(b, "phoneNumber"), Str(b, "code"));
                case "public/file/fileupload": return Upload(file);
            }
            if (seg[0] != "student" && seg[0] != "phonelogin")
            {
                return s_NotFound;
            }
            // The student is the one the path or body names (else the token's owner); its current token must be the one sent.
            Student me = m_Store.Students.Find(s => s.Token != null && s.Token == token);
            int id = seg.Length > 3 && int.TryParse(seg[3], out int p) ? p : 0;
            foreach (string k in new[] { "stuId", "studentId", "userId" })
            {
                id = id == 0 ? Int(b, k) : id;
            }
            string phone = Str(b, key == "phonelogin/user/phoneLogin" ? "phoneNumber" : "registeredPhone");
            Student stu = id != 0 ? m_Store.Students.Find(s => s.Id == id) : phone != null ? m_Store.Students.Find(s => s.Phone == phone) : me;
            if (me == null || stu != me)
            {
                return Fail(40003, "Login has expired, please log in again");
            }
            int lessonId = seg.Length > 4 && int.TryParse(seg[4], out int l) ? l : Int(b, "lessonId");
            switch (key)
            {
                case "phonelogin/user/phoneLogin": return Ok(LoginData(me));
                case "student/user/updateuser": return UpdateUser(me, b);
                case "student/user/getcardcourseinfo": return Ok(me.Cards.Where(c => c.ChosenCourse == 0).Select(CardInfo).ToList());
                case "student/user/createstucourse": return CreateCourse(me, Str(b, "orderId"), lessonId);
                case "student/user/getstuinfo": return Ok(StudentData(me));
                case "student/user/getweek": return Week(me);
                case "student/user/getreview": return Review(me);
                case "student/user/getstustarsinfo": return StarPage(me, Int(b, "page"), Int(b, "size"));
                case "student/lesson/getlessoninfo": return LessonInfo(me, lessonId);
                case "student/lesson/startlesson": return StartLesson(me, lessonId, Str(b, "groupKey"));
                case "student/lesson/riewlesson": return CourseBack(me, lessonId);
                case "student/lesson/quescommit": return Commit(me, lessonId, Str(b, "groupKey"), 1, Int(b, "recordOrder"), Str(b, "readContent"), null, Int(b, "readStars"), file);
                case "student/lesson/quescommitjson": return Commit(me, lessonId, Str(b, "groupKey"), 2, Int(b, "recordOrder"), Str(b, "quesTitle"), Str(b, "quesAnswer"), Int(b, "quesStar"), null);
                case "student/lesson/quessummary": return QuesSummary(lessonId, Int(b, "recordOrder"), Str(b, "groupKey"));
                case "student/lesson/summarylesson": return Summary(me, lessonId);
            }
            return s_NotFound;
        }

        private Reply Files(string[] seg)
        {
            string name = string.Join("/", seg.Skip(1));
            string last = seg[seg.Length - 1];
            if (m_Store.Files.TryGetValue(name, out string stored))
            {
                string type = name.EndsWith(".png") ? "image/png" : name.EndsWith(".jpg") ? "image/jpeg" : name.EndsWith(".wav") ? "audio/wav" : "application/octet-stream";
                return Raw(type, Convert.FromBase64String(stored));
            }
            if (seg.Length != 3)
            {
                return s_NotFound;
            }
            Match video = Regex.Match(last, @"-(\d+)\.mp4$");
            // Unlike a server that hands back the file a name points to, these replies are
            // generated and ignore most of the name. Any .png under img gets the same grey image,
            // and any .wav under audio gets the same half second of silence. A video whose name
            // ends in -N.mp4 gets a header that says it lasts N seconds.
            if (seg[1] == "img" && last.EndsWith(".png"))
            {
                return Raw("image/png", Media.Png());
            }
            if (seg[1] == "video" && video.Success)
            {
                return Raw("video/mp4", Media.Mp4(int.Parse(video.Groups[1].Value)));
            }
            if (seg[1] == "audio" && last.EndsWith(".wav"))
            {
                return Raw("audio/wav", Media.SilentWav());
            }
            if (seg[1] == "pptconfig" && int.TryParse(Path.GetFileNameWithoutExtension(last), out int lessonId) && Lesson(lessonId) != null)
            {
                return Json(m_Store.Interactions.Select((x, i) => new { x.Type, x.Start, x.Duration, Audio_Url = Url($"/files/audio/{lessonId}-{i}.wav"), x.Audio_Text, x.Question_Style, x.Question_Title, x.Question_Answer }).ToList());
            }
            return s_NotFound;
        }

        private Reply SendCode(string phone)
        {
            if (phone == null || !Regex.IsMatch(phone, @"^1\d{10}$"))
            {
                return Fail(40001, "Please enter a valid 11-digit phone number");
            }
            // Unlike a real login service, which texts the code to the phone, this one sends no
            // SMS: the code only goes into the store and onto standard output.
            string code = m_Random.Next(1000, 10000).ToString();
            m_Store.Codes[phone] = code;
            Save();
            Print("SMS " + phone + " " + code);
            return Ok(null);
        }

        private Reply Login(string phone, string code)
        {
            if (phone == null || !m_Store.Codes.TryGetValue(phone, out string sent) || sent != code)
            {
                return Fail(40002, "The verification code is wrong or has expired");
            }
            m_Store.Codes.Remove(phone);
            Student stu = m_Store.Students.Find(s => s.Phone == phone);
            if (stu == null)
            {
                stu = new Student { Id = m_Store.NextId++, Phone = phone };
                m_Store.Students.Add(stu);
            }
            stu.Token = Guid.NewGuid().ToString("N");
            Save();
            return Ok(LoginData(stu));
        }

        private Reply Upload(byte[] file)
        {
            if (file == null || file.Length == 0)
            {
                return Fail(40000, "No file was sent");
            }
            string ext = file.Length > 4 && file[0] == 0x89 && file[1] == (byte)'P' ? ".png" : file.Length > 2 && file[0] == 0xFF && file[1] == 0xD8 ? ".jpg" : ".bin";
            string name = "up/" + m_Store.NextId++ + ext;
            m_Store.Files[name] = Convert.ToBase64String(file);
            Save();
            return Ok(Url("/files/" + name));
        }

        private object LoginData(Student s)
        {
            return new { id = s.Id, mobileNumber = s.Phone, nickName = s.NickName, userName = s.Phone, headImgUrl = Url(s.HeadImgUrl), gender = s.Gender, idcardNo = "", address = "", stars = s.Stars.ToString(), regionId = "", identityId = s.Id, token = s.Token };
        }

        private object StudentData(Student s)
        {
            int unread = m_Store.Bookings.Count(k => k.StuId == s.Id && k.Taken && !k.Read);
            return new { id = s.Id, nickName = s.NickName, userName = s.Phone, headImgUrl = s.HeadImgUrl == "" ? null : Url(s.HeadImgUrl), gender = s.Gender, stars = s.Stars, status = 1, medalCount = s.MedalCount, reviewCount = unread.ToString() };
        }

        private object CardInfo(Card c)
        {
            List<object> levels = c.Courses.Select(id => m_Store.Courses.Find(x => x.Id == id)).Where(x => x != null)
                .Select(x => (object)new { id = x.Id, orderfield = x.Orderfield, courseName = x.CourseName }).ToList();
            return new { orderId = c.OrderId, courseType = c.CourseType, productId = c.ProductId, productName = c.ProductName, courseList = levels };
        }

        private Reply UpdateUser(Student me, JsonObject b)
        {
            string head = Str(b, "headImgUrl");
            me.NickName = Str(b, "nickName") ?? me.NickName;
            me.Gender = b["gender"] != null ? Int(b, "gender").ToString() : me.Gender;
            me.HeadImgUrl = string.IsNullOrEmpty(head) ? me.HeadImgUrl : head.StartsWith(m_Base) ? head.Substring(m_Base.Length) : head;
            Save();
            return Ok(null);
        }

        private Lesson Lesson(int id)
        {
            return m_Store.Lessons.Find(l => l.Id == id);
        }

        private Booking Booking(Student s, int lessonId)
        {
            return m_Store.Bookings.Find(k => k.StuId == s.Id && k.LessonId == lessonId);
        }

        private Group GroupOf(int stuId, int lessonId)
        {
            return m_Store.Groups.Find(g => g.LessonId == lessonId && g.Members.Contains(stuId));
        }

        private int LessonStars(int stuId, int lessonId)
        {
            return m_Store.Answers.Where(a => a.StuId == stuId && a.LessonId == lessonId).Sum(a => a.Stars);
        }

        private Reply CreateCourse(Student me, string orderId, int courseId)
        {
            Card card = me.Cards.Find(c => c.OrderId == orderId && c.ChosenCourse == 0);
            if (card == null || !card.Courses.Contains(courseId))
            {
                return Fail(40000, "This card has no level to choose");
            }
            card.ChosenCourse = courseId;
            DateTime at = DateTime.Now.AddSeconds(m_Store.FirstLessonOffsetSeconds);
            DateTime first = new DateTime(at.Year, at.Month, at.Day, at.Hour, at.Minute, 0);
            int day = 0;
            foreach (Lesson l in m_Store.Lessons.Where(x => x.CourseId == courseId).OrderBy(x => x.Sort))
            {
                if (Booking(me, l.Id) == null)
                {
                    m_Store.Bookings.Add(new Booking { Id = m_Store.NextId++, StuId = me.Id, LessonId = l.Id, Start = first.AddDays(day) });
                }
                day++;
            }
            Save();
            return Ok(null);
        }

        private string ClassTime(Booking k, Lesson l)
        {
            return k.Start.ToString("HH:mm") + "-" + k.Start.AddSeconds(l.Duration).ToString("HH:mm");
        }

        private string Resources(Lesson l)
        {
            return JsonSerializer.Serialize(new { face = Url($"/files/video/face-{l.Duration + 10}.mp4"), ppt = Url($"/files/video/ppt-{l.Duration}.mp4"), ppt_config = Url($"/files/pptconfig/{l.Id}.json") }, s_Json);
        }

        private Dictionary<string, object> CourseData(Booking k)
        {
            Lesson l = Lesson(k.LessonId);
            return new Dictionary<string, object>
            {
                ["id"] = k.Id, ["lessonId"] = l.Id, ["courseId"] = l.CourseId, ["teacherId"] = l.TeacherId, ["title"] = l.Title,
                ["lessonName"] = l.LessonName, ["learnTarget"] = l.LearnTarget, ["teacherName"] = l.TeacherName,
                ["coverImg"] = Url($"/files/img/cover-{l.Id}.png"), ["headUrl"] = Url($"/files/img/teacher-{l.TeacherId}.png"),
                ["sort"] = l.Sort, ["level"] = l.Level, ["teachingAge"] = l.TeachingAge, ["lessonType"] = l.LessonType,
                ["courseName"] = m_Store.Courses.Find(c => c.Id == l.CourseId)?.CourseName, ["createdTime"] = k.Start.ToString("yyyy-MM-dd"),
                ["classTime"] = ClassTime(k, l), ["duration"] = l.Duration, ["resources"] = Resources(l),
            };
        }

        // "2": nothing booked; "1": nothing in the seven days from today; else those lessons.
        private Reply Week(Student me)
        {
            List<Booking> mine = m_Store.Bookings.Where(k => k.StuId == me.Id).ToList();
            DateTime today = DateTime.Today;
            List<object> week = mine.Where(k => k.Start >= today && k.Start < today.AddDays(7)).OrderBy(k => k.Start).Select(k => (object)CourseData(k)).ToList();
            return mine.Count == 0 ? Ok("2") : week.Count == 0 ? Ok("1") : Ok(week);
        }

        private Reply Review(Student me)
        {
            List<Booking> mine = m_Store.Bookings.Where(k => k.StuId == me.Id).ToList();
            if (mine.Count == 0)
            {
                return Ok("2");
            }
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (Booking k in mine.Where(x => x.Taken).OrderByDescending(x => x.Start))
            {
                Group g = GroupOf(me.Id, k.LessonId);
                int stars = LessonStars(me.Id, k.LessonId);
                Dictionary<string, object> d = CourseData(k);
                d["rank"] = 1 + (g == null ? 0 : g.Members.Count(m => LessonStars(m, k.LessonId) > stars));
                d["isRead"] = k.Read ? 1 : 0;
                list.Add(d);
            }
            return Ok(new { list, readCount = mine.Count(k => k.Taken && !k.Read) });
        }

        private Reply StarPage(Student me, int page, int size)
        {
            size = size > 0 ? size : 10;
            List<StarRecord> all = m_Store.StarRecords.Where(r => r.StuId == me.Id).OrderByDescending(r => r.Time).ThenByDescending(r => r.Id).ToList();
            var content = all.Skip(page * size).Take(size)
                .Select(r => new { id = r.Id, stuId = r.StuId, stars = r.Stars, type = r.Type, content = r.Content, createdTime = new DateTimeOffset(r.Time).ToUnixTimeMilliseconds() }).ToList();
            return Ok(new { content, number = page, size, totalPages = (all.Count + size - 1) / size, totalElements = all.Count });
        }

        private Reply LessonInfo(Student me, int lessonId)
        {
            Booking k = Booking(me, lessonId);
            if (k == null)
            {
                return Fail(40000, "This lesson is not booked");
            }
            Lesson l = Lesson(lessonId);
            DateTime now = DateTime.Now;
            int status = now < k.Start ? 1 : now < k.Start.AddSeconds(l.Duration) ? 2 : 3;
            return Ok(new
            {
                lessonId = l.Id, lessonStatus = status, lessonName = l.LessonName, lessonTitle = l.Title, teaName = l.TeacherName,
                teaHeadUrl = Url($"/files/img/teacher-{l.TeacherId}.png"), classTime = ClassTime(k, l), lessonCoverImg = Url($"/files/img/cover-{l.Id}.png"),
                resources = Resources(l), learnTarget = l.LearnTarget, sort = l.Sort, level = l.Level.ToString(), reportCreatedTime = k.ReportTime,
                lessonDate = k.Start.ToString("yyyy-MM-dd"), teachingAge = l.TeachingAge, duties = l.Duties, experience = l.Experience,
                stars = LessonStars(me.Id, l.Id), duration = l.Duration,
            });
        }

        private List<object> Members(Group g, Student me, int lessonId)
        {
            IEnumerable<int> ids = g != null ? g.Members : new List<int> { me.Id };
            return ids.Select(i => m_Store.Students.Find(s => s.Id == i))
                .Select(s => (object)new { stuId = s.Id, stars = LessonStars(s.Id, lessonId), videoStatus = 1, self = s == me ? 1 : 0, nickName = s.NickName, mobileNumber = s.Phone }).ToList();
        }

        // Students of one lesson share a group of up to four; the first start marks the lesson taken.
        private Reply StartLesson(Student me, int lessonId, string groupKey)
        {
            Booking k = Booking(me, lessonId);
            if (k == null)
            {
                return Fail(40000, "This lesson is not booked");
            }
            bool changed = !k.Taken;
            k.Taken = true;
            Group g = GroupOf(me.Id, lessonId);
            if (g == null)
            {
                g = m_Store.Groups.Find(x => x.LessonId == lessonId && x.Members.Count < 4 && x.Key == groupKey)
                    ?? m_Store.Groups.Find(x => x.LessonId == lessonId && x.Members.Count < 4);
                if (g == null)
                {
                    g = new Group { Id = m_Store.NextId++, LessonId = lessonId };
                    g.Key = "L" + lessonId + "G" + g.Id;
                    m_Store.Groups.Add(g);
                }
                g.Members.Add(me.Id);
                changed = true;
            }
            if (changed)
            {
                Save();
            }
            List<Group> all = m_Store.Groups.Where(x => x.LessonId == lessonId).ToList();
            return Ok(new { id = g.Id, lessonId, groupKey = g.Key, stuVideoDTOList = Members(g, me, lessonId), lessonOnlineDTO = new { onlineNum = all.Sum(x => x.Members.Count), onlineClass = all.Count } });
        }

        private Reply CourseBack(Student me, int lessonId)
        {
            Booking k = Booking(me, lessonId);
            if (k == null)
            {
                return Fail(40000, "This lesson is not booked");
            }
            if (!k.Read)
            {
                k.Read = true;
                Save();
            }
            return Ok(new { lessonId, stars = LessonStars(me.Id, lessonId) });
        }

        // Type 1: a spoken answer (its recording is kept under /files/rec/), type 2: a chosen answer; the first answer to an item stands.
        private Reply Commit(Student me, int lessonId, string groupKey, int type, int order, string content, string answer, int stars, byte[] file)
        {
            Lesson l = Lesson(lessonId);
            if (l == null)
            {
                return Fail(40000, "No such lesson");
            }
            if (m_Store.Answers.Exists(a => a.StuId == me.Id && a.LessonId == lessonId && a.Type == type && a.Order == order))
            {
                return Ok(null);
            }
            if (file != null)
            {
                string name = "rec/" + m_Store.NextId++ + ".wav";
                m_Store.Files[name] = Convert.ToBase64String(file);
                answer = "/files/" + name;
            }
            m_Store.Answers.Add(new Answer { StuId = me.Id, LessonId = lessonId, GroupKey = groupKey, Type = type, Order = order, Content = content, Reply = answer, Stars = stars });
            me.Stars += stars;
            if (stars > 0)
            {
                string what = type == 1 ? "reading" : "question";
                m_Store.StarRecords.Add(new StarRecord { Id = m_Store.NextId++, StuId = me.Id, Stars = stars, Type = 3, Content = $"{l.LessonName}: {what}", Time = DateTime.Now });
            }
            Save();
            return Ok(null);
        }

        private Reply QuesSummary(int lessonId, int order, string groupKey)
        {
            return Ok(m_Store.Answers.Where(a => a.Type == 2 && a.LessonId == lessonId && a.Order == order && a.GroupKey == groupKey)
                .Select(a => new { stuId = a.StuId, quesAnswer = a.Reply, headImgUrl = Url(m_Store.Students.Find(s => s.Id == a.StuId)?.HeadImgUrl) }).ToList());
        }

        private Reply Summary(Student me, int lessonId)
        {
            Booking k = Booking(me, lessonId);
            if (k != null && k.ReportTime == "")
            {
                k.ReportTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                Save();
            }
            Group g = GroupOf(me.Id, lessonId);
            IEnumerable<Answer> mine = m_Store.Answers.Where(a => a.StuId == me.Id && a.LessonId == lessonId);
            return Ok(new { id = g?.Id ?? 0, lessonId, groupKey = g?.Key, readCount = mine.Count(a => a.Type == 1), quesCount = mine.Count(a => a.Type == 2), stuVideoDTOList = Members(g, me, lessonId) });
        }
    }
}
