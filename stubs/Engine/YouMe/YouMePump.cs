// Stand-in for the YouMe SDK's native callback thread: delivers queued callbacks to the callback object by SendMessage on a later frame.
using System.Collections.Generic;
using UnityEngine;

namespace YouMe
{
    internal sealed class YouMePump : MonoBehaviour
    {
        private static YouMePump s_Instance;
        private readonly List<string[]> m_Messages = new List<string[]>();

        public static void Send(string objectName, string method, string message)
        {
            if (s_Instance == null)
            {
                GameObject host = new GameObject("YouMeSDKCallbacks");
                Object.DontDestroyOnLoad(host);
                s_Instance = host.AddComponent<YouMePump>();
            }
            s_Instance.m_Messages.Add(new string[] { objectName, method, message });
        }

        private void Update()
        {
            string[][] messages = m_Messages.ToArray();
            m_Messages.Clear();
            foreach (string[] message in messages)
            {
                GameObject target = GameObject.Find(message[0]);
                if (target != null)
                {
                    target.SendMessage(message[1], message[2]);
                }
            }
            YouMeTexture.GetInstance().DeliverFrames();
        }
    }
}
