// Stand-in for the Unity player: the host contract (paths, device files) and the player loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ProjectPath = System.IO.Directory.GetCurrentDirectory();
        public static string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EngineData");
        public static string MicrophoneWav;
        public static string GalleryImage;
        public static string Version = "1.0";
        public static bool QuitRequested;
        public static Action<string> Print = Console.WriteLine;

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Action> s_MainThreadPolls = new List<Action>();

        // Runs one frame of the player loop.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour b in Snapshot())
            {
                if (b.IsRunnable && !b.m_Started)
                {
                    b.m_Started = true;
                    b.CallMessage("Start");
                }
            }
            foreach (Action poll in s_MainThreadPolls.ToArray())
            {
                poll();
            }
            // FixedUpdate runs exactly once per Step whatever deltaTime is, whereas Unity calls it
            // zero or more times per frame to keep pace with its fixed timestep.
            foreach (MonoBehaviour b in Snapshot())
            {
                if (b.IsRunnable && b.m_Started)
                {
                    b.CallMessage("FixedUpdate");
                }
            }
            foreach (MonoBehaviour b in Snapshot())
            {
                if (b.IsRunnable && b.m_Started)
                {
                    b.CallMessage("Update");
                }
            }
            foreach (MonoBehaviour b in Snapshot())
            {
                b.StepCoroutines(false);
            }
            foreach (MonoBehaviour b in Snapshot())
            {
                if (b.IsRunnable && b.m_Started)
                {
                    b.CallMessage("LateUpdate");
                }
            }
            foreach (MonoBehaviour b in Snapshot())
            {
                b.StepCoroutines(true);
            }
            FlushDestroyed();
        }

        // Sends OnApplicationQuit to every live behaviour (the host calls it when it stops).
        public static void ApplicationQuit()
        {
            foreach (MonoBehaviour b in Snapshot())
            {
                if (!b.m_Destroyed)
                {
                    b.CallMessage("OnApplicationQuit");
                }
            }
        }

        internal static MonoBehaviour[] Snapshot()
        {
            return s_Behaviours.ToArray();
        }

        internal static void FlushDestroyed()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    Object.DestroyNow(o);
                }
            }
        }
    }
}
