// Stand-in for UnityGameFramework.Runtime.WebRequestComponent (with the app's Get/PostJosn/PostForm/PostExternal): real HTTP, results fired as events on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GameFramework;
using GameFramework.Event;
using GameFramework.WebRequest;
using Newtonsoft.Json;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class WebRequestComponent : GameFrameworkComponent
    {
        private sealed class WebRequestTask
        {
            public int SerialId;
            public string WebRequestUri;
            public string ResponseId;
            public volatile WebRequestTaskStatus Status;
            public byte[] Bytes;
            public string ErrorMessage;
        }

        private static readonly HttpClient s_HttpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        // Seconds before a request fails.
        public float TimeoutSeconds = 30f;

        private readonly List<WebRequestTask> m_Tasks = new List<WebRequestTask>();
        private int m_Serial;

        public int Get(string webRequestUri, string responseId, string token)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, webRequestUri);
            AddToken(request, token);
            return Send(request, webRequestUri, responseId);
        }

        // The object is sent as JSON with the given content type.
        public int PostJosn(string webRequestUri, string responseId, object jsonObj, string contentType, string token)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, webRequestUri);
            request.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(jsonObj)));
            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            AddToken(request, token);
            return Send(request, webRequestUri, responseId);
        }

        public int PostForm(string webRequestUri, string responseId, WWWForm form, string token)
        {
            HttpRequestMessage request = CreateFormRequest(webRequestUri, form);
            AddToken(request, token);
            return Send(request, webRequestUri, responseId);
        }

        // No token; each head is "name,value".
        public int PostExternal(string webRequestUri, string responseId, WWWForm form, string[] heads)
        {
            HttpRequestMessage request = CreateFormRequest(webRequestUri, form);
            if (heads != null)
            {
                foreach (string head in heads)
                {
                    int comma = head.IndexOf(',');
                    if (comma > 0)
                    {
                        request.Headers.TryAddWithoutValidation(head.Substring(0, comma), head.Substring(comma + 1));
                    }
                }
            }

            return Send(request, webRequestUri, responseId);
        }

        private static HttpRequestMessage CreateFormRequest(string webRequestUri, WWWForm form)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, webRequestUri);
            request.Content = new ByteArrayContent(form.data);
            foreach (KeyValuePair<string, string> header in form.headers)
            {
                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return request;
        }

        private static void AddToken(HttpRequestMessage request, string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.TryAddWithoutValidation("token", token);
            }
        }

        private int Send(HttpRequestMessage request, string webRequestUri, string responseId)
        {
            WebRequestTask task = new WebRequestTask { SerialId = ++m_Serial, WebRequestUri = webRequestUri, ResponseId = responseId, Status = WebRequestTaskStatus.Doing };
            m_Tasks.Add(task);
            GameEntry.GetComponent<EventComponent>().Fire(this, new WebRequestStartEventArgs(task.SerialId, webRequestUri, responseId));
            TimeSpan timeout = TimeSpan.FromSeconds(TimeoutSeconds);
            Task.Run(async () =>
            {
                try
                {
                    using (CancellationTokenSource cancellation = new CancellationTokenSource(timeout))
                    using (HttpResponseMessage response = await s_HttpClient.SendAsync(request, cancellation.Token))
                    {
                        byte[] bytes = await response.Content.ReadAsByteArrayAsync(cancellation.Token);
                        // Unlike Unity, where internetReachability reports the device's network
                        // and cannot be set, this stub sets it from request results: any reply
                        // makes it LAN-reachable again, and an HttpRequestException (caught below)
                        // makes it NotReachable.
                        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                        if (response.IsSuccessStatusCode)
                        {
                            task.Bytes = bytes;
                            task.Status = WebRequestTaskStatus.Done;
                        }
                        else
                        {
                            task.ErrorMessage = Utility.Text.Format("HTTP/{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                            task.Status = WebRequestTaskStatus.Error;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    task.ErrorMessage = "Request timeout";
                    task.Status = WebRequestTaskStatus.Error;
                }
                catch (Exception exception)
                {
                    if (exception is HttpRequestException)
                    {
                        Application.internetReachability = NetworkReachability.NotReachable;
                    }
                    task.ErrorMessage = exception.Message;
                    task.Status = WebRequestTaskStatus.Error;
                }
                finally
                {
                    request.Dispose();
                }
            });
            return task.SerialId;
        }

        private void Update()
        {
            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            foreach (WebRequestTask task in m_Tasks.ToArray())
            {
                if (task.Status == WebRequestTaskStatus.Done)
                {
                    m_Tasks.Remove(task);
                    eventComponent.Fire(this, new WebRequestSuccessEventArgs(task.SerialId, task.WebRequestUri, task.ResponseId, task.Bytes));
                }
                else if (task.Status == WebRequestTaskStatus.Error)
                {
                    m_Tasks.Remove(task);
                    eventComponent.Fire(this, new WebRequestFailureEventArgs(task.SerialId, task.WebRequestUri, task.ResponseId, task.ErrorMessage));
                }
            }
        }
    }

    public sealed class WebRequestStartEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(WebRequestStartEventArgs).GetHashCode();

        public WebRequestStartEventArgs(int serialId, string webRequestUri, string responseId)
        {
            SerialId = serialId;
            WebRequestUri = webRequestUri;
            ResponseId = responseId;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public int SerialId { get; private set; }
        public string WebRequestUri { get; private set; }
        public string ResponseId { get; private set; }

        public override void Clear()
        {
            SerialId = 0;
            WebRequestUri = null;
            ResponseId = null;
        }
    }

    public sealed class WebRequestSuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(WebRequestSuccessEventArgs).GetHashCode();

        private string m_ResponseId;
        private byte[] m_WebResponseBytes;

        // An empty success (no response id, no bytes), as the app builds for failed external requests.
        public WebRequestSuccessEventArgs()
        {
        }

        public WebRequestSuccessEventArgs(int serialId, string webRequestUri, string responseId, byte[] webResponseBytes)
        {
            SerialId = serialId;
            WebRequestUri = webRequestUri;
            m_ResponseId = responseId;
            m_WebResponseBytes = webResponseBytes;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public int SerialId { get; private set; }
        public string WebRequestUri { get; private set; }

        // The responseId the request was sent with.
        public string GetWebResponseUrl()
        {
            return m_ResponseId;
        }

        public byte[] GetWebResponseBytes()
        {
            return m_WebResponseBytes;
        }

        public override void Clear()
        {
            SerialId = 0;
            WebRequestUri = null;
            m_ResponseId = null;
            m_WebResponseBytes = null;
        }
    }

    public sealed class WebRequestFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(WebRequestFailureEventArgs).GetHashCode();

        public WebRequestFailureEventArgs(int serialId, string webRequestUri, string responseId, string errorMessage)
        {
            SerialId = serialId;
            WebRequestUri = webRequestUri;
            ResponseId = responseId;
            ErrorMessage = errorMessage;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public int SerialId { get; private set; }
        public string WebRequestUri { get; private set; }
        public string ResponseId { get; private set; }
        public string ErrorMessage { get; private set; }

        public override void Clear()
        {
            SerialId = 0;
            WebRequestUri = null;
            ResponseId = null;
            ErrorMessage = null;
        }
    }
}
