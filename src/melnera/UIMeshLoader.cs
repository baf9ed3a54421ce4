/*
 * Loads a model prefab through the resource system and shows a clone of it inside a FairyGUI graph
 * through a GoWrapper. CreateInstance binds the loader to one GGraph. LoadAsset records the path
 * and transform and starts a load whose path comes back as user data. OnLoadAssetSuccess drops
 * stale or late results, releases the previous asset and hands the clone to SetHolder. The Rotate
 * methods and GetComponent act on the clone shown at the time, and Dispose releases the wrapper
 * and asset and detaches the graph.
 */
using FairyGUI;
using GameFramework.Resource;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class UIMeshLoader : System.IDisposable
    {
        private GGraph m_Holder;
        private object m_Asset;
        private GoWrapper m_GoWrapper;
        private LoadAssetCallbacks m_loadAssetCallbacks;
        private bool m_ToDOAction;
        private object m_DoActionParams;
        private Vector3 m_Rotation = Vector3.zero;
        private Vector3 m_Scale = Vector3.one;
        private Vector3 m_Position = Vector3.zero;
        /// <summary>
        /// Path of the latest request; replies for any other path are treated as stale.
        /// </summary>
        private string m_AssetPath = string.Empty;

        private UIMeshLoader(GGraph holder)
        {
            m_Holder = holder;
            m_loadAssetCallbacks = new LoadAssetCallbacks(OnLoadAssetSuccess, OnLoadAssetFailure);
        }

        public void LoadAsset(string assetPath, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            this.m_AssetPath = assetPath;
            this.m_Position = position;
            this.m_Rotation = rotation;
            this.m_Scale = scale;

            // The path goes along as user data so the reply can be matched to this request.
            GameEntry.Resource.LoadAsset(assetPath, m_loadAssetCallbacks, m_AssetPath);
        }

        private void OnLoadAssetSuccess(string assetName, object asset, float duration, object userData)
        {
            // m_Holder is null after Dispose, so a load finishing afterwards is released at once.
            if (m_Holder == null)
            {
                GameEntry.Resource.UnloadAsset(asset);
                return;
            }

            string requestedPath = userData as string;
            // Example: LoadAsset("A") then LoadAsset("B"); if A's reply arrives afterwards,
            // m_AssetPath is "B", so A is unloaded and the screen does not change.
            if (!string.IsNullOrEmpty(m_AssetPath) && !m_AssetPath.Equals(requestedPath))
            {
                GameEntry.Resource.UnloadAsset(asset);
                return;
            }

            // The asset of the model shown before is released only once its replacement has
            // arrived.
            if (m_Asset != null)
            {
                GameEntry.Resource.UnloadAsset(m_Asset);
                m_Asset = null;
            }

            // The clone, not the loaded asset, receives the stored local position, rotation and
            // scale.
            GameObject model = GameObject.Instantiate(asset as GameObject);
            model.transform.localPosition = m_Position;
            model.transform.localEulerAngles = m_Rotation;
            model.transform.localScale = m_Scale;
            SetHolder(assetName, model);
            m_Asset = asset;
        }

        private void SetHolder(string assetName, GameObject go)
        {
            if (m_Holder == null) return;
            // The first model creates the wrapper and attaches it to the graph; later models
            // destroy the previous clone and swap the wrapper's target, so the graph keeps one
            // wrapper.
            if (m_GoWrapper == null)
            {
                m_GoWrapper = new GoWrapper(go);
                m_Holder.SetNativeObject(m_GoWrapper);
            }
            else
            {
                if (m_GoWrapper.wrapTarget != null)
                {
                    GameObject.Destroy(m_GoWrapper.wrapTarget);
                }
                m_GoWrapper.wrapTarget = go;
            }
        }

        private void OnLoadAssetFailure(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            // The model shown before stays; the failure is reported.
            Log.Error(string.Format("Load model '{0}' failure, error message '{1}'.", assetName, errorMessage));
        }

        public static UIMeshLoader CreateInstance(GGraph holder)
        {
            return new UIMeshLoader(holder);
        }

        public void RotateY(float angle)
        {
            // Rotate adds to the current rotation, so two calls of 10 turn the model 20 degrees;
            // nothing happens while no model is shown.
            if (m_GoWrapper != null)
            {
                if (m_GoWrapper.wrapTarget != null)
                {
                    m_GoWrapper.wrapTarget.transform.Rotate(0, angle, 0);
                }
            }
        }

        public void RotateX(float angle)
        {
            if (m_GoWrapper != null)
            {
                if (m_GoWrapper.wrapTarget != null)
                {
                    m_GoWrapper.wrapTarget.transform.Rotate(angle, 0, 0);
                }
            }
        }

        public void RotateZ(float angle)
        {
            if (m_GoWrapper != null)
            {
                if (m_GoWrapper.wrapTarget != null)
                {
                    m_GoWrapper.wrapTarget.transform.Rotate(0, 0, angle);
                }
            }
        }

        public T GetComponent<T>()
        {
            // Returns default, null for reference types, while no model is shown.
            T component = default(T);
            if (m_GoWrapper != null)
            {
                if (m_GoWrapper.wrapTarget != null)
                {
                    component = m_GoWrapper.wrapTarget.GetComponent<T>();
                }
            }
            return component;
        }

        public void Dispose()
        {
            if (m_GoWrapper != null)
            {
                m_GoWrapper.Dispose();
                m_GoWrapper = null;
            }

            if (m_Asset != null)
            {
                GameEntry.Resource.UnloadAsset(m_Asset);
                m_Asset = null;
            }

            // With m_Holder cleared, any load still in progress unloads its asset when it arrives.
            m_Holder = null;
            m_loadAssetCallbacks = null;
            m_AssetPath = string.Empty;
        }
    }

}
