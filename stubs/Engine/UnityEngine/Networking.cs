// Stand-in for UnityEngine.Networking (UnityWebRequest, download and upload handlers) and UnityEngine.WWWForm, over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Values = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly string m_Boundary = "----Boundary" + Guid.NewGuid().ToString("N");
        private bool m_ContainsFiles;

        public void AddField(string fieldName, string value)
        {
            m_Names.Add(fieldName);
            m_Values.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_ContainsFiles = true;
            m_Names.Add(fieldName);
            m_Values.Add(contents ?? new byte[0]);
            m_FileNames.Add(fileName ?? fieldName + ".dat");
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_ContainsFiles ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        // url-encoded fields, or a multipart body when binary data was added.
        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                if (!m_ContainsFiles)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        string pair = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_Names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Values[i]));
                        byte[] bytes = Encoding.UTF8.GetBytes(pair);
                        body.Write(bytes, 0, bytes.Length);
                    }
                    return body.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(m_Boundary).Append("\r\n");
                    head.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
                    head.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
                    if (m_FileNames[i] != null)
                    {
                        head.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
                    }
                    head.Append("\r\n\r\n");
                    Write(body, head.ToString());
                    body.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + m_Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); }
        }

        internal void Receive(byte[] bytes)
        {
            m_Data = bytes;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        internal byte[] m_Data;

        public string contentType;

        public byte[] data
        {
            get { return m_Data; }
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation m_Operation;
        private CancellationTokenSource m_Cancel;

        public string url;
        public string method = kHttpVerbGET;
        public int timeout;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? string.Empty)) { contentType = contentType });
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                byte[] body = formData.data;
                if (body.Length > 0)
                {
                    request.uploadHandler = new UploadHandlerRaw(body) { contentType = formData.headers["Content-Type"] };
                }
            }
            return request;
        }

        // Form encoding: spaces become '+', as Unity's escaping does.
        public static string EscapeURL(string s)
        {
            return s == null ? null : System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        public static string UnEscapeURL(string s)
        {
            return s == null ? null : System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        // Starts the request on HttpClient; the result is applied on the main thread by the player loop.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent");
            }
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            Task<Reply> task;
            try
            {
                task = Send(BuildMessage(), m_Cancel.Token);
            }
            catch (Exception e)
            {
                task = Task.FromResult(new Reply { Error = e.Message });
            }
            Action poll = null;
            poll = () =>
            {
                if (task.IsCompleted)
                {
                    EngineHost.s_MainThreadPolls.Remove(poll);
                    Finish(task.Result);
                }
            };
            EngineHost.s_MainThreadPolls.Add(poll);
            return m_Operation;
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (!string.IsNullOrEmpty(uploadHandler.contentType))
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
            }
            foreach (KeyValuePair<string, string> pair in m_Headers)
            {
                if (pair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    if (message.Content != null)
                    {
                        message.Content.Headers.Remove(pair.Key);
                        message.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                    }
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }
            }
            return message;
        }

        private sealed class Reply
        {
            public int Code;
            public string Reason;
            public byte[] Body;
            public string Error;
        }

        private static async Task<Reply> Send(HttpRequestMessage message, CancellationToken token)
        {
            Reply reply = new Reply();
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(message, token).ConfigureAwait(false))
                {
                    reply.Code = (int)response.StatusCode;
                    reply.Reason = response.ReasonPhrase;
                    reply.Body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                reply.Error = "Request timeout";
            }
            catch (Exception e)
            {
                reply.Error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            finally
            {
                message.Dispose();
            }
            return reply;
        }

        private void Finish(Reply reply)
        {
            if (isDone)
            {
                return;
            }
            if (reply.Error != null)
            {
                result = Result.ConnectionError;
                error = reply.Error;
            }
            else
            {
                responseCode = reply.Code;
                downloadHandler?.Receive(reply.Body);
                if (reply.Code >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + reply.Code + " " + reply.Reason;
                }
                else
                {
                    result = Result.Success;
                }
            }
            isDone = true;
            m_Operation.Complete();
        }

        public void Dispose()
        {
            if (m_Operation != null && !isDone)
            {
                m_Cancel.Cancel();
            }
            m_Cancel?.Dispose();
        }
    }
}
