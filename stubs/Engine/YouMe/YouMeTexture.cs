// Stand-in for YouMe.YouMeTexture: the per-user video render list; a capturing local user gets a frame texture through its update callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace YouMe
{
    public class YouMeTexture
    {
        private sealed class Render
        {
            public string UserId;
            public Action<Texture2D> Callback;
            public Texture2D Texture;
            public bool Paused;
            public bool Delivered;
        }

        private static YouMeTexture s_Instance;
        private readonly Dictionary<int, Render> m_Renders = new Dictionary<int, Render>();
        private int m_NextRenderId;

        public static YouMeTexture GetInstance()
        {
            return s_Instance ?? (s_Instance = new YouMeTexture());
        }

        public int CreateTexture(string userId)
        {
            m_NextRenderId++;
            m_Renders.Add(m_NextRenderId, new Render { UserId = userId });
            return m_NextRenderId;
        }

        public void SetVideoRenderUpdateCallback(int renderId, Action<Texture2D> callback)
        {
            Render render;
            if (m_Renders.TryGetValue(renderId, out render))
            {
                render.Callback = callback;
            }
        }

        public void PauseVideoRender(string userId)
        {
            foreach (Render render in m_Renders.Values)
            {
                if (render.UserId == userId)
                {
                    render.Paused = true;
                }
            }
        }

        public void ResumeVideoRender(string userId)
        {
            foreach (Render render in m_Renders.Values)
            {
                if (render.UserId == userId)
                {
                    render.Paused = false;
                    render.Delivered = false;
                }
            }
        }

        public void DeleteRender(string userId)
        {
            foreach (KeyValuePair<int, Render> pair in new List<KeyValuePair<int, Render>>(m_Renders))
            {
                if (pair.Value.UserId == userId)
                {
                    m_Renders.Remove(pair.Key);
                }
            }
        }

        public void DeleteAllTexture()
        {
            m_Renders.Clear();
        }

        // Called every frame by the callback pump: each running render gets its frame once after it starts or resumes.
        internal void DeliverFrames()
        {
            foreach (Render render in new List<Render>(m_Renders.Values))
            {
                int width;
                int height;
                if (!render.Paused && !render.Delivered && render.Callback != null && YouMeVoiceAPI.GetInstance().ProducesVideo(render.UserId, out width, out height))
                {
                    render.Delivered = true;
                    render.Texture = render.Texture ?? new Texture2D(width, height);
                    render.Callback(render.Texture);
                }
            }
        }
    }
}
