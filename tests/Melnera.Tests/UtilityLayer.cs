using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityGameFramework.Runtime;
using UtilityModule;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melnera.Tests
{
    /// <summary>
    /// The utility layer as ModuleComponent starts it, in this process, beside the framework
    /// components it asks for, against a small HTTP listener that answers each path with a JSON body.
    /// </summary>
    public sealed class UtilityLayer : IDisposable
    {
        private static UtilityLayer s_Instance;
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Dictionary<string, string> m_Replies = new Dictionary<string, string>();
        private readonly List<string> m_Requests = new List<string>();
        public readonly string BaseUrl;

        public static UtilityLayer Instance
        {
            get { return s_Instance ?? (s_Instance = new UtilityLayer()); }
        }

        private UtilityLayer()
        {
            EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "melnera-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(EngineHost.DataPath);
            EngineHost.ProjectPath = EngineHost.DataPath;
            int port = 20000 + new System.Random().Next(20000);
            BaseUrl = "http://127.0.0.1:" + port;
            m_Listener.Prefixes.Add(BaseUrl + "/");
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            GameObject go = new GameObject("GameFramework");
            go.SetActive(false);
            go.AddComponent<EventComponent>();
            go.AddComponent<SettingComponent>();
            go.AddComponent<WebRequestComponent>();
            go.AddComponent<ResourceComponent>();
            go.AddComponent<DataTableComponent>();
            go.AddComponent<UtilityModuleRuntime.ModuleComponent>();
            go.SetActive(true);
            // A second of frames, so the network state has been sampled once.
            Frames(40);
            melnera.GameEntry.Start();
            UtilityManager.webUrl.SetWebUrl(BaseUrl);
        }

        /// <summary>
        /// Writes a file under the project folder that the resource stand-in loads from.
        /// </summary>
        public void WriteAsset(string assetName, string text)
        {
            string path = Path.Combine(EngineHost.ProjectPath, assetName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public void Reply(string path, string json)
        {
            lock (m_Replies)
            {
                m_Replies[path] = json;
            }
        }

        /// <summary>
        /// Whether the listener has been asked for the path, read under the lock its thread writes with.
        /// </summary>
        public bool WasRequested(string path)
        {
            lock (m_Replies)
            {
                return m_Requests.Contains(path);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.Step(1f / 30f);
            }
        }

        /// <summary>
        /// Runs frames in real time until the condition holds or the seconds pass.
        /// </summary>
        public static bool FramesUntil(Func<bool> condition, double seconds = 5)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(10);
                EngineHost.Step(1f / 30f);
            }
            return true;
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                string body;
                lock (m_Replies)
                {
                    m_Requests.Add(path);
                    body = m_Replies.TryGetValue(path, out string reply) ? reply : null;
                }
                context.Response.StatusCode = body == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            m_Listener.Stop();
        }
    }
}
