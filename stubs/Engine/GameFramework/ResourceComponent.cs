// Stand-in for GameFramework.Resource and UnityGameFramework.Runtime.ResourceComponent: assets read from files under EngineHost.ProjectPath.
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.Resource
{
    /// <summary>
    /// Game Framework's LoadResourceStatus also has NotReady and DependencyError values.
    /// </summary>
    public enum LoadResourceStatus
    {
        Success = 0,
        NotExist,
        TypeError,
        AssetError
    }

    public delegate void InitResourcesCompleteCallback();
    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);
    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    /// <summary>
    /// Game Framework's LoadAssetCallbacks can also carry optional update and dependency-asset
    /// callbacks.
    /// </summary>
    public sealed class LoadAssetCallbacks
    {
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback) : this(loadAssetSuccessCallback, null)
        {
        }

        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback)
        {
            if (loadAssetSuccessCallback == null)
            {
                throw new GameFrameworkException("Load asset success callback is invalid.");
            }

            LoadAssetSuccessCallback = loadAssetSuccessCallback;
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }
        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }
    }
}

namespace UnityGameFramework.Runtime
{
    // Asset kinds by extension: text (.txt .bytes .xml .json .csv) -> TextAsset, .png/.jpg -> Texture2D,
    // .wav/.mp3 -> AudioClip (WAV data), .prefab -> GameObject with the components named one per line,
    // anything else -> TextAsset. With a current variant, "dir/{variant}/file" is preferred to "dir/file".
    // Assets are shared by path and reference counted; the last UnloadAsset destroys the asset.
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        private sealed class LoadTask
        {
            public string AssetName;
            public LoadAssetCallbacks Callbacks;
            public InitResourcesCompleteCallback InitCallback;
            public object UserData;
            public int Frame;
            public float StartTime;
        }

        private sealed class LoadedAsset
        {
            public string Path;
            public object Asset;
            public int RefCount;
        }

        private readonly List<LoadTask> m_Tasks = new List<LoadTask>();
        private readonly Dictionary<string, LoadedAsset> m_AssetsByPath = new Dictionary<string, LoadedAsset>();
        private readonly Dictionary<object, LoadedAsset> m_AssetsByObject = new Dictionary<object, LoadedAsset>();
        private string m_CurrentVariant;
        private GameObject m_PrefabRoot;

        public void SetCurrentVariant(string currentVariant)
        {
            m_CurrentVariant = currentVariant;
        }

        // Completes on a later frame: the asset files are read straight from the project folder.
        public void InitResources(InitResourcesCompleteCallback initResourcesCompleteCallback)
        {
            m_Tasks.Add(new LoadTask { InitCallback = initResourcesCompleteCallback, Frame = Time.frameCount });
        }

        // Completes on a later frame through the callbacks.
        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            if (string.IsNullOrEmpty(assetName) || loadAssetCallbacks == null)
            {
                throw new GameFrameworkException("Asset name or load asset callbacks is invalid.");
            }

            m_Tasks.Add(new LoadTask { AssetName = assetName, Callbacks = loadAssetCallbacks, UserData = userData, Frame = Time.frameCount, StartTime = Time.realtimeSinceStartup });
        }

        // Loads at once; null when the asset does not exist.
        public object LoadAssetSync(string assetName)
        {
            LoadResourceStatus status;
            string errorMessage;
            return Load(assetName, out status, out errorMessage);
        }

        public void UnloadAsset(object asset)
        {
            LoadedAsset loaded;
            if (asset == null || !m_AssetsByObject.TryGetValue(asset, out loaded))
            {
                return;
            }

            if (--loaded.RefCount > 0)
            {
                return;
            }

            m_AssetsByObject.Remove(asset);
            m_AssetsByPath.Remove(loaded.Path);
            UnityEngine.Object unityObject = asset as UnityEngine.Object;
            if (unityObject != null)
            {
                Destroy(unityObject);
            }
        }

        /// <summary>
        /// This only runs a garbage collection when asked, whereas Game Framework also schedules
        /// Resources.UnloadUnusedAssets for a later update.
        /// </summary>
        public void UnloadUnusedAssets(bool performGCCollect)
        {
            if (performGCCollect)
            {
                GC.Collect();
            }
        }

        private void Update()
        {
            int frame = Time.frameCount;
            while (true)
            {
                LoadTask task = m_Tasks.Find(t => t.Frame < frame);
                if (task == null)
                {
                    return;
                }

                m_Tasks.Remove(task);
                if (task.InitCallback != null)
                {
                    task.InitCallback();
                    continue;
                }

                LoadResourceStatus status;
                string errorMessage;
                object asset = Load(task.AssetName, out status, out errorMessage);
                if (asset != null)
                {
                    task.Callbacks.LoadAssetSuccessCallback(task.AssetName, asset, Time.realtimeSinceStartup - task.StartTime, task.UserData);
                }
                else if (task.Callbacks.LoadAssetFailureCallback != null)
                {
                    task.Callbacks.LoadAssetFailureCallback(task.AssetName, status, errorMessage, task.UserData);
                }
                else
                {
                    Debug.LogWarning(Utility.Text.Format("Load asset '{0}' failure: {1}", task.AssetName, errorMessage));
                }
            }
        }

        private object Load(string assetName, out LoadResourceStatus status, out string errorMessage)
        {
            status = LoadResourceStatus.Success;
            errorMessage = null;
            string path = ResolvePath(assetName);
            if (path == null)
            {
                status = LoadResourceStatus.NotExist;
                errorMessage = Utility.Text.Format("Can not find asset '{0}'.", assetName);
                return null;
            }

            LoadedAsset loaded;
            if (!m_AssetsByPath.TryGetValue(path, out loaded))
            {
                object asset;
                try
                {
                    asset = CreateAsset(path);
                }
                catch (Exception exception)
                {
                    status = exception is GameFrameworkException ? LoadResourceStatus.TypeError : LoadResourceStatus.AssetError;
                    errorMessage = exception.Message;
                    return null;
                }

                loaded = new LoadedAsset { Path = path, Asset = asset };
                m_AssetsByPath.Add(path, loaded);
                m_AssetsByObject.Add(asset, loaded);
            }

            loaded.RefCount++;
            return loaded.Asset;
        }

        private string ResolvePath(string assetName)
        {
            string path = Path.Combine(EngineHost.ProjectPath, assetName.Replace('/', Path.DirectorySeparatorChar));
            if (!string.IsNullOrEmpty(m_CurrentVariant))
            {
                string variantPath = Path.Combine(Path.GetDirectoryName(path), m_CurrentVariant, Path.GetFileName(path));
                if (File.Exists(variantPath))
                {
                    return variantPath;
                }
            }

            return File.Exists(path) ? path : null;
        }

        private object CreateAsset(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            byte[] bytes = File.ReadAllBytes(path);
            UnityEngine.Object asset;
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                    Texture2D texture = new Texture2D(2, 2);
                    if (!texture.LoadImage(bytes))
                    {
                        throw new InvalidDataException(Utility.Text.Format("'{0}' is not a PNG or JPEG image.", path));
                    }

                    asset = texture;
                    break;

                case ".wav":
                case ".mp3":
                    asset = AudioClip.FromWav(name, bytes);
                    break;

                case ".prefab":
                    asset = CreatePrefab(name, File.ReadAllLines(path));
                    break;

                default:
                    asset = new TextAsset(bytes);
                    break;
            }

            asset.name = name;
            return asset;
        }

        // A prefab asset lives under an inactive root, so its components stay asleep while its instances run.
        private GameObject CreatePrefab(string name, string[] componentTypeNames)
        {
            List<Type> types = new List<Type>();
            foreach (string line in componentTypeNames)
            {
                string typeName = line.Trim();
                if (typeName.Length == 0 || typeName.StartsWith("#"))
                {
                    continue;
                }

                Type type = Utility.Assembly.GetType(typeName);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    throw new GameFrameworkException(Utility.Text.Format("Can not find component type '{0}'.", typeName));
                }

                types.Add(type);
            }

            if (m_PrefabRoot == null)
            {
                m_PrefabRoot = new GameObject("Prefab Assets");
                m_PrefabRoot.SetActive(false);
                m_PrefabRoot.transform.SetParent(transform, false);
            }

            GameObject prefab = new GameObject(name);
            prefab.transform.SetParent(m_PrefabRoot.transform, false);
            foreach (Type type in types)
            {
                prefab.AddComponent(type);
            }

            return prefab;
        }
    }
}
