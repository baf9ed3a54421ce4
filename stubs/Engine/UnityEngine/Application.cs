// Stand-in for UnityEngine's player services: Application, Time, Debug, Screen, SystemInfo, QualitySettings, LayerMask and attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string version
        {
            get { return EngineHost.Version; }
        }

        public static RuntimePlatform platform
        {
            // Always WindowsPlayer, whatever machine runs it, unlike Unity, which reports the
            // platform the player is actually running on.
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static string persistentDataPath
        {
            get { return EngineHost.DataPath; }
        }

        // The device's network: the web request stand-in takes it down when a connection is refused
        // and brings it back with any reply.
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // The URL is only printed, never opened, unlike Unity, which hands it to the system to
            // open.
            EngineHost.Print("OpenURL " + url);
        }

        public static void Quit()
        {
            EngineHost.Print("Quit");
            // Only sets a flag for the host to read, unlike Unity, which ends the player.
            EngineHost.QuitRequested = true;
        }

        /// <summary>
        /// Returns an operation that has already completed, without asking the user, unlike Unity,
        /// which asks the user for permission.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            // Always true, unlike Unity, which reports whether the user actually granted the
            // permission.
            return true;
        }
    }

    public static class Time
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)s_Clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    // Logs go to stderr so that stdout stays the host's.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1920x1080 at 96 dpi, unlike Unity, which reports the real display
        /// or window size.
        /// </summary>
        private static int s_Width = 1920;
        private static int s_Height = 1080;
        private static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static float dpi
        {
            get { return 96f; }
        }

        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set
            {
                s_Orientation = value;
                bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
                int longSide = Math.Max(s_Width, s_Height);
                int shortSide = Math.Min(s_Width, s_Height);
                s_Width = portrait ? shortSide : longSide;
                s_Height = portrait ? longSide : shortSide;
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static int processorFrequency
        {
            // A fixed value, unlike Unity, which reports the device's real processor frequency.
            get { return 2400; }
        }

        // Megabytes, as in Unity.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int graphicsMemorySize
        {
            // A fixed value, unlike Unity, which reports the device's real graphics memory.
            get { return 1024; }
        }

        // Stable for one data folder: a GUID kept in a file there.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = System.IO.Path.Combine(EngineHost.DataPath, "device-id");
                if (!System.IO.File.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(EngineHost.DataPath);
                    System.IO.File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return System.IO.File.ReadAllText(path).Trim();
            }
        }
    }

    public static class QualitySettings
    {
        private static int s_Level = 2;

        /// <summary>
        /// Only stores the index and applies nothing, unlike Unity, which switches to that quality
        /// level's settings.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
            s_Level = index;
        }
    }

    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones plus the user layers src names.
        private static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "WebCam" };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : s_Layers.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    // The extensions UnityGameFramework adds to UnityEngine types that src calls.
    public static class UnityExtension
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
