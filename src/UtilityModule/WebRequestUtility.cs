/*
 * Sends GET, JSON POST, form POST and external POST requests through the framework's web request
 * component. The relative path given as responseId is the key that ties each request to its
 * listeners. Start subscribes one handler to the start, success and failure events. On success,
 * that handler matches the string from GetWebResponseUrl against the responseId keys: JSON
 * listeners first, then download/external callbacks, then queued texture downloads, which it
 * decodes into a reference-counted cache. Failures are matched back to keys by IsFailureOf and
 * reported to those listeners. InitWebRequest must run before LaterStart, because LaterStart and
 * most other members call the helper it stores.
 */
using GameFramework.Event;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityGameFramework.Runtime;
namespace UtilityModule
{
    class WebRequestUtility : UtilityModule, IWebRequestUtility, IInternalWebRequestUtility
    {
        /// <summary>
        /// Both components are fetched from GameEntry in Start and set to null in Destroy.
        /// </summary>
        private EventComponent m_Event;
        private WebRequestComponent m_WebRequest;
        /// <summary>
        /// Supplies the base url that relative paths are appended to; InitWebRequest sets it and
        /// LaterStart replaces it with the module the manager returns.
        /// </summary>
        private IInternalWebUrlUtility m_webUrl;
        /// <summary>
        /// Only InitWebRequest assigns this, so any call that reaches the helper (LaterStart,
        /// Token, loading signs, messages) depends on it having run.
        /// </summary>
        private IWebRequestHelper m_webHelper;
        /// <summary>
        /// Token reads the helper's token instead whenever this is null or empty.
        /// </summary>
        private string m_token;
        /// <summary>
        /// JSON listeners per responseId, called in registration order with (success, parsed
        /// response, key); on a transport failure the response argument is null.
        /// </summary>
        private Dictionary<string, List<UtilityModuleAction<bool, ResponseInfo, string>>> m_webRequestDic;
        /// <summary>
        /// External and download registrations share this map with one callback per key; a second
        /// registration for a key is ignored until the key is unregistered.
        /// </summary>
        private Dictionary<string, UtilityModuleAction<WebRequestSuccessEventArgs>> m_webRequestDownLoadDic;
        /// <summary>
        /// A key here means a texture request is already in flight, so later callers for the same
        /// key only queue their callback and send nothing.
        /// </summary>
        private Dictionary<string, List<UtilityModuleAction<Texture2D>>> m_webDownLoadTextureDic;
        /// <summary>
        /// Decoded textures by responseId, with the number of references handed out; UnLoadTexture
        /// destroys the texture when that number reaches zero.
        /// </summary>
        private Dictionary<string, CacheInfo> m_TextureCacheDic;


        /// <summary>
        /// Sign id to the response ids still awaited under it; the loading indicator is hidden only
        /// when this map becomes empty.
        /// </summary>
        private Dictionary<int, List<string>> m_LoadingSignDic;
        List<UtilityModuleAction<DateTime>> m_webDateTimeLst;
        /// <summary>
        /// Last time passed to ReviseDateTime; GetDateTime returns default(DateTime) before the
        /// first call and after Destroy.
        /// </summary>
        private DateTime m_CurDateTime;

        private readonly string m_JsonContentType = "application/json";
        internal override void Start()
        {
            m_Event = GameEntry.GetComponent<EventComponent>();
            m_WebRequest = GameEntry.GetComponent<WebRequestComponent>();
            m_webRequestDic = new Dictionary<string, List<UtilityModuleAction<bool, ResponseInfo, string>>>();
            m_webRequestDownLoadDic = new Dictionary<string, UtilityModuleAction<WebRequestSuccessEventArgs>>();
            m_webDownLoadTextureDic = new Dictionary<string, List<UtilityModuleAction<Texture2D>>>();
            m_TextureCacheDic = new Dictionary<string, CacheInfo>();

            m_webDateTimeLst = new List<UtilityModuleAction<DateTime>>();
            m_LoadingSignDic = new Dictionary<int, List<string>>();

            // One handler serves all three event types and tells them apart by runtime type.
            m_Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestHandle);
            m_Event.Subscribe(WebRequestFailureEventArgs.EventId, OnWebRequestHandle);
            m_Event.Subscribe(WebRequestStartEventArgs.EventId, OnWebRequestHandle);
        }
        internal override void LaterStart()
        {
            m_webUrl = UtilityManagerHelper.GetInternalModule<IInternalWebUrlUtility>();
            // Uses the helper stored by InitWebRequest, so that call has to come first.
            m_webHelper.RegisterServiceTime();
        }

        /// <summary>
        /// Accumulated frame time, so reachability is sampled about once per second instead of
        /// every frame.
        /// </summary>
        private float m_deltaTime;
        private NetworkReachability m_NetworkReachability;
        internal override void Update()
        {
            base.Update();
            m_deltaTime += Time.deltaTime;
            if (m_deltaTime >= 1)
            {
                // Reset to zero rather than reduced by one, so any overshoot is dropped: an
                // accumulated 1.02 s starts again from 0, not 0.02.
                m_deltaTime = 0;
                // This cached value, not a fresh read, is what IsWifiAreaNetwork, IsNotReachable,
                // Show4GNetTip and the failure and loading-sign logic consult.
                m_NetworkReachability = Application.internetReachability;
                switch (Application.internetReachability)
                {
                    case NetworkReachability.NotReachable:
                        break;
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        break;
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        break;
                }
            }
        }
        public override void Destroy()
        {
            // Needs InitWebRequest to have run; the events are let go and only the JSON listeners
            // are cleared, the other registrations stay.
            m_webHelper.UnRegisterServiceTime();
            m_Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestHandle);
            m_Event.Unsubscribe(WebRequestFailureEventArgs.EventId, OnWebRequestHandle);
            m_Event.Unsubscribe(WebRequestStartEventArgs.EventId, OnWebRequestHandle);
            m_Event = null;
            m_WebRequest = null;

            m_CurDateTime = default(DateTime);
            m_webRequestDic.Clear();
        }
        /// <summary>
        /// count is raised once for each callback handed the texture, so every receiver owes one
        /// UnLoadTexture call.
        /// </summary>
        private class CacheInfo
        {
            public int count;
            public Texture2D texture;
        }

        // 更新时间
        public void ReviseDateTime(DateTime dateTime)
        {
            // Listeners run before m_CurDateTime is updated, so a listener that calls GetDateTime
            // still sees the previous time.
            for (int i = 0; i < m_webDateTimeLst.Count; i++)
            {
                m_webDateTimeLst[i](dateTime);
            }
            m_CurDateTime = dateTime;
        }
        public void InitWebRequest(IInternalWebUrlUtility webUrlUtility, IWebRequestHelper webRequestHelper)
        {
            m_webUrl = webUrlUtility;
            m_webHelper = webRequestHelper;
        }
        /// <summary>
        /// 更新token
        /// </summary>
        /// <param name="token"></param>
        public void UpdateToken(string token)
        {
            m_token = token;
            m_webHelper.UpdateToken(token);
        }
        public string Token
        {
            get
            {
                if (string.IsNullOrEmpty(m_token))
                {
                    return m_webHelper.GetToken();
                }
                return m_token;
            }
        }
        /// <summary>
        /// 检测时间服务器
        /// </summary>
        public void QuestServeTime()
        {
            m_webHelper.QuestServeTime();
        }
        public DateTime GetDateTime()
        {
            return m_CurDateTime;
        }
        /// <summary>
        /// wifi or ethernet
        /// </summary>
        public bool IsWifiAreaNetwork
        {
            get
            {
                return m_NetworkReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
        public bool IsNotReachable
        {
            get
            {
                return m_NetworkReachability == NetworkReachability.NotReachable;
            }
        }
        /// <summary>
        /// 提示4G流量
        /// </summary>
        /// <param name="key"></param>
        public void Show4GNetTip(string key)
        {
            if (m_NetworkReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                m_webHelper.ShowMessage(key);
            }
        }
        /// <summary>
        /// 标记 loading 加载
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="signId"></param>
        public void SignLoading(string responseId, int signId)
        {
            // Removing and re-adding keeps a single entry for the id within this sign and moves it
            // to the end; the same id under another sign id is left as it is.
            if (m_LoadingSignDic.ContainsKey(signId))
            {
                if (m_LoadingSignDic[signId].Contains(responseId))
                {
                    m_LoadingSignDic[signId].Remove(responseId);
                }
            }
            else
            {
                m_LoadingSignDic[signId] = new List<string>();
            }
            m_LoadingSignDic[signId].Add(responseId);
            m_webHelper.ShowLoading();
            // State 1 is set for this id each time it is marked.
            m_webHelper.SetLoadingState(responseId, 1);
        }
        /// <summary>
        /// 通过制定 url访问网络
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public int Get(string responseId, object data = null)
        {
            var url = responseId;
            // Each public property of data replaces its "{Name}" placeholder; for example,
            // "user/{id}" with new { id = 7 } becomes "user/7", while the unreplaced responseId
            // stays the key used for matching responses.
            if (data != null)
            {
                var pros = data.GetType().GetProperties();
                foreach (var pro in pros)
                {
                    var key = $"{"{"}{pro.Name}{"}"}";
                    url = url.Replace(key, pro.GetValue(data).ToString());
                }
            }
            // Both http and https urls pass this check unchanged; anything else gets the base url
            // prefixed.
            if (!url.StartsWith("http"))
            {
                url = $"{m_webUrl.GetWebUrl()}{url}";
            }
            return m_WebRequest.Get(url, responseId, Token);
        }
        /// <summary>
        /// 提交 Json
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="JsonObj"></param>
        /// <returns></returns>
        public int PostJson(string responseId, object JsonObj)
        {
            // The base url is always prefixed and no placeholders are substituted, unlike Get.
            string url = $"{m_webUrl.GetWebUrl()}{responseId}";
            return m_WebRequest.PostJosn(url, responseId, JsonObj, m_JsonContentType, Token);
        }
        /// <summary>
        /// 通过表单提交
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="wWWForm"></param>
        /// <returns></returns>
        public int PostForm(string responseId, WWWForm wWWForm)
        {
            string url = $"{m_webUrl.GetWebUrl()}{responseId}";
            return m_WebRequest.PostForm(url, responseId, wWWForm, Token);
        }
        /// <summary>
        /// 提交到外部网站
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="wWWForm"></param>
        /// <returns></returns>
        public int PostExternal(string responseId, WWWForm wWWForm, string[] heads = null)
        {
            // responseId serves as both the full url and the key; no base url and no token are
            // added.
            return m_WebRequest.PostExternal(responseId, responseId, wWWForm, heads);
        }

        // 注册时间改变
        public void RegisterDateTime(UtilityModuleAction<DateTime> utilityModuleAction)
        {
            // IndexOf compares delegates by equality, so registering the same method on the same
            // target twice keeps a single entry.
            int index = m_webDateTimeLst.IndexOf(utilityModuleAction);
            if (index >= 0)
            {
                m_webDateTimeLst[index] = utilityModuleAction;
            }
            else
            {
                m_webDateTimeLst.Add(utilityModuleAction);
            }
        }
        /// <summary>
        /// 注册URL
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="UtilityModuleAction"></param>
        public void RegisterWebRequest(string responseId, UtilityModuleAction<bool, ResponseInfo, string> UtilityModuleAction)
        {
            // An equal delegate overwrites its own slot instead of being added again; a different
            // delegate is appended and is called after those already present.
            if (m_webRequestDic.ContainsKey(responseId))
            {
                var lst = m_webRequestDic[responseId];
                int index = lst.IndexOf(UtilityModuleAction);
                if (index >= 0)
                {
                    lst[index] = UtilityModuleAction;
                }
                else
                {
                    lst.Add(UtilityModuleAction);
                }
                return;
            }
            List<UtilityModuleAction<bool, ResponseInfo, string>> list = new List<UtilityModuleAction<bool, ResponseInfo, string>>();
            list.Add(UtilityModuleAction);
            m_webRequestDic[responseId] = list;
        }

        /// <summary>
        /// 注册外部协议
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="UtilityModuleAction"></param>
        public void RegisterWebExternal(string responseId, UtilityModuleAction<WebRequestSuccessEventArgs> UtilityModuleAction)
        {
            if (m_webRequestDownLoadDic.ContainsKey(responseId)) return;
            m_webRequestDownLoadDic[responseId] = UtilityModuleAction;
        }
        /// <summary>
        /// 注册下载协议
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="UtilityModuleAction"></param>
        public void RegisterWebDownLoad(string responseId, UtilityModuleAction<WebRequestSuccessEventArgs> UtilityModuleAction)
        {
            if (m_webRequestDownLoadDic.ContainsKey(responseId)) return;
            m_webRequestDownLoadDic[responseId] = UtilityModuleAction;
        }
        /// <summary>
        /// 下载 Texture
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="UtilityModuleAction"></param>
        public void DownLoadTexture(string responseId, UtilityModuleAction<Texture2D> UtilityModuleAction)
        {
            // The cache and the in-flight queue are keyed by responseId as given, not by the
            // prefixed url.
            if (string.IsNullOrEmpty(responseId)) return;
            var url = responseId;
            if (!url.StartsWith("http"))
            {
                url = $"{m_webUrl.GetWebUrl()}{url}";
            }
            if (m_TextureCacheDic.ContainsKey(responseId))
            {
                // A cache hit answers synchronously, adds one reference and clears this id's
                // loading sign without sending a request.
                CacheInfo cacheInfo = m_TextureCacheDic[responseId];
                cacheInfo.count++;
                UtilityModuleAction(cacheInfo.texture);
                UtilityModuleAction = null;
                ShowLoadingSign(responseId, true, 0);
                return;
            }
            // Only the caller that creates the queue sends the request; later callers wait for the
            // same response.
            if (RegisterDownLoadTexture(responseId, UtilityModuleAction))
            {
                m_WebRequest.Get(url, responseId, Token);
            }
        }
        /// <summary>
        /// 释放Texture文件
        /// </summary>
        /// <param name="texture2D"></param>
        public void UnLoadTexture(Texture2D texture2D)
        {
            // Textures are matched by reference, and each call releases one reference; the entry
            // is destroyed and removed only when the count reaches zero.
            foreach (var item in m_TextureCacheDic)
            {
                CacheInfo cacheInfo = item.Value;
                if (cacheInfo.texture == texture2D)
                {
                    cacheInfo.count--;
                    if (cacheInfo.count == 0)
                    {
                        UnityEngine.Object.Destroy(cacheInfo.texture);
                        cacheInfo.texture = null;
                        m_TextureCacheDic.Remove(item.Key);
                        // Leaving the loop straight after Remove keeps the foreach from advancing
                        // over the changed dictionary.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when this call created the queue for responseId, which tells
        /// DownLoadTexture to send the request.
        /// </summary>
        private bool RegisterDownLoadTexture(string responseId, UtilityModuleAction<Texture2D> UtilityModuleAction)
        {
            bool firstRequest = false;
            List<UtilityModuleAction<Texture2D>> list;
            if (m_webDownLoadTextureDic.ContainsKey(responseId))
            {
                list = m_webDownLoadTextureDic[responseId];
            }
            else
            {
                list = new List<UtilityModuleAction<Texture2D>>();
                m_webDownLoadTextureDic[responseId] = list;
                firstRequest = true;
            }
            list.Add(UtilityModuleAction);
            return firstRequest;
        }
        /// <summary>
        /// 移除时间改变
        /// </summary>
        /// <param name="utilityModuleAction"></param>
        public void UnRegisterDateTime(UtilityModuleAction<DateTime> utilityModuleAction)
        {
            int index = m_webDateTimeLst.IndexOf(utilityModuleAction);
            if (index >= 0)
            {
                m_webDateTimeLst.RemoveAt(index);
            }
        }
        /// <summary>
        /// Drops every JSON listener for the key, unlike the overload below, which removes a single
        /// delegate.
        /// </summary>
        public void UnRegisterWebRequest(string responseId)
        {
            if (m_webRequestDic.ContainsKey(responseId))
            {
                m_webRequestDic.Remove(responseId);
            }
        }
        public void UnRegisterWebRequest(string responseId, UtilityModuleAction<bool, ResponseInfo, string> UtilityModuleAction)
        {
            if (m_webRequestDic.ContainsKey(responseId))
            {
                var lst = m_webRequestDic[responseId];
                int index = lst.IndexOf(UtilityModuleAction);
                if (index >= 0)
                {
                    lst.RemoveAt(index);
                }
            }
        }
        /// <summary>
        /// 移除下载协议
        /// </summary>
        /// <param name="responseId"></param>
        public void UnRegisterWebDownLoad(string responseId)
        {
            if (m_webRequestDownLoadDic.ContainsKey(responseId))
            {
                m_webRequestDownLoadDic.Remove(responseId);
            }
        }
        /// <summary>
        /// 移除外部协议
        /// </summary>
        /// <param name="responseId"></param>
        public void UnRegisterWebExternal(string responseId)
        {
            if (m_webRequestDownLoadDic.ContainsKey(responseId))
            {
                m_webRequestDownLoadDic.Remove(responseId);
            }
        }
        public void UnRegisterDownLoadTexture(string responseId)
        {
            // A response that arrives after this removal is not decoded or cached; it only clears
            // the loading sign.
            if (m_webDownLoadTextureDic.ContainsKey(responseId))
            {
                m_webDownLoadTextureDic.Remove(responseId);
            }
        }
        private void OnWebRequestHandle(object sender, GameEventArgs e)
        {
            if (e is WebRequestStartEventArgs)
            {
            }
            else if (e is WebRequestSuccessEventArgs)
            {
                WebRequestSuccessEventArgs ar = e as WebRequestSuccessEventArgs;
                string url = ar.GetWebResponseUrl();
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }
                // Lookup order is JSON listeners, then external/download callbacks, then texture
                // queues, so a key registered in several maps is served by the first one only.
                if (!m_webRequestDic.ContainsKey(url))
                {
                    if (m_webRequestDownLoadDic.ContainsKey(url))
                    {
                        m_webRequestDownLoadDic[url](ar);
                    }
                    else if (m_webDownLoadTextureDic.ContainsKey(url))
                    {
                        var lst = m_webDownLoadTextureDic[url];
                        // The 1x1 size is only the starting size; LoadImage resizes the texture to
                        // the decoded image.
                        Texture2D texture = new Texture2D(1, 1);
                        texture.LoadImage(ar.GetWebResponseBytes());
                        texture.Apply();
                        CacheInfo cacheInfo = null;
                        if (m_TextureCacheDic.ContainsKey(url))
                        {
                            cacheInfo = m_TextureCacheDic[url];
                        }
                        else
                        {
                            cacheInfo = new CacheInfo();
                            m_TextureCacheDic.Add(url, cacheInfo);
                        }
                        // An existing entry has its texture replaced and keeps its previous count,
                        // to which the new callbacks are added.
                        cacheInfo.texture = texture;
                        for (int i = 0; i < lst.Count; i++)
                        {
                            // For example, three queued callers raise count by 3, so three
                            // UnLoadTexture calls are needed before the texture is destroyed.
                            cacheInfo.count++;
                            lst[i](texture);
                            lst[i] = null;
                        }
                        lst.Clear();
                        // Removing the queue sends later DownLoadTexture calls for this key to the
                        // cache.
                        m_webDownLoadTextureDic.Remove(url);
                    }
                    // The success code is passed whatever the body holds, because these responses
                    // are not parsed as ResponseInfo.
                    ShowLoadingSign(url, true, MessageCode.API_Success_Code);
                }
                else
                {
                    var str = Encoding.UTF8.GetString(ar.GetWebResponseBytes());
                    // The body is read as UTF-8 JSON; success depends only on resp.code matching
                    // API_Success_Code.
                    var resp = Json.JsonHelper.ToObject<ResponseInfo>(str);
                    // A copy, so a listener that unregisters itself does not make the next one be skipped.
                    var lst = m_webRequestDic[url].ToArray();
                    bool success = (resp.code == MessageCode.API_Success_Code);
                    //成功之后隐藏相关的Loading
                    ShowLoadingSign(url, success, resp.code);
                    for (int i = 0; i < lst.Length; i++)
                    {
                        lst[i](success, resp, url);
                    }
                    // CHECK_TOKEN_OUT_ERROR suppresses the message, while CHECK_TOKEN_ERROR and
                    // other failure codes still show resp.message.
                    if (!success && resp.code != MessageCode.CHECK_TOKEN_OUT_ERROR)
                    {
                        m_webHelper.ShowMessage(resp.message);
                    }
                }
                ar.Clear();
                ar = null;
            }
            else if (e is WebRequestFailureEventArgs)
            {
                WebRequestFailureEventArgs ar = e as WebRequestFailureEventArgs;
                // WebExternalCache
                foreach (var item in m_webRequestDownLoadDic)
                {
                    if (IsFailureOf(ar.WebRequestUri, item.Key))
                    {
                        // The callback receives a newly constructed success-args object rather
                        // than the failure, so it is reached on both outcomes; only the first
                        // matching key is notified.
                        m_webRequestDownLoadDic[item.Key](new WebRequestSuccessEventArgs());
                        break;
                    }
                }
                // A failed image download frees its key, so a later download of it asks again.
                foreach (var item in m_webDownLoadTextureDic)
                {
                    if (IsFailureOf(ar.WebRequestUri, item.Key))
                    {
                        m_webDownLoadTextureDic.Remove(item.Key);
                        break;
                    }
                }
                // WebRequestCache
                string failed = "all";
                foreach (var item in m_webRequestDic)
                {
                    if (IsFailureOf(ar.WebRequestUri, item.Key))
                    {
                        failed = item.Key;
                        var lst = m_webRequestDic[item.Key].ToArray();
                        for (int i = 0; i < lst.Length; i++)
                        {
                            lst[i](false, null, item.Key);
                        }
                        break;
                    }
                }
                if (m_NetworkReachability == NetworkReachability.NotReachable)
                {
                    // When a sign is pending, ShowLoadingSign below reports the offline case
                    // through state 3 instead of this message.
                    if (m_LoadingSignDic.Count == 0)
                    {
                        m_webHelper.ShowMessage(MessageCode.NOT_CONNECT);
                    }
                }
                ShowLoadingSign(failed, false, MessageCode.NOT_CONNECT);
                ar.Clear();
                ar = null;
            }
        }
        /// <summary>
        /// A key without a placeholder ends its url, so a failure of ".../quescommitjson" is not
        /// taken for ".../quescommit"; a key with one matches the part before it.
        /// </summary>
        private bool IsFailureOf(string uri, string key)
        {
            // For example, the key "user/{id}" becomes "user/", which a failing uri ending in
            // "user/7" contains; a plain key such as "quescommit" must end the uri.
            var expStr = GetKey(key);
            return expStr == key ? uri.EndsWith(key) : uri.Contains(expStr);
        }

        /// <summary>
        /// Cuts a key ending in "}" at its last "{": "a/{x}/b/{y}" becomes "a/{x}/b/". Because the
        /// scan stops above index 0, a key whose only "{" is its first character comes back
        /// unchanged.
        /// </summary>
        private string GetKey(string key)
        {
            string expStr = key;
            //获得{} key
            if (key.EndsWith("}") && key.Contains("{"))
            {
                int leftIndex = -1;
                for (int i = key.Length - 1; i > 0; i--)
                {
                    if (key.Substring(i, 1).Equals("{"))
                    {
                        leftIndex = i;
                        break;
                    }
                }
                if (leftIndex > -1)
                {
                    expStr = key.Substring(0, leftIndex);
                }
            }
            return expStr;
        }
        /// <summary>
        /// 显示加载标志
        /// </summary>
        /// <param name="responseId"></param>
        /// <param name="success"></param>
        /// <param name="code"></param>
        private void ShowLoadingSign(string responseId, bool success, int code)
        {
            if (code == MessageCode.CHECK_TOKEN_OUT_ERROR || code == MessageCode.CHECK_TOKEN_ERROR)
            {
                m_LoadingSignDic.Clear();
                m_webHelper.ShowLoading();
                m_webHelper.SetLoadingState(responseId, 4);
            }
            else if (!success)
            {
                if (m_LoadingSignDic.Count > 0)
                {
                    if (m_NetworkReachability == NetworkReachability.NotReachable)
                    {
                        m_webHelper.SetLoadingState(responseId, 3);
                    }
                    else
                    {
                        m_webHelper.SetLoadingState(responseId, 2);
                    }
                    m_LoadingSignDic.Clear();
                }
            }
            else
            {
                foreach (var item in m_LoadingSignDic)
                {
                    // The break after removing from the dictionary also ends the enumeration, so
                    // only the first group holding the id is updated.
                    if (item.Value.Contains(responseId))
                    {
                        item.Value.Remove(responseId);
                        if (item.Value.Count == 0)
                        {
                            m_LoadingSignDic.Remove(item.Key);
                        }
                        if (m_LoadingSignDic.Count == 0)
                        {
                            m_webHelper.HideLoading();
                        }
                        break;
                    }
                }
            }
        }
    }
}
