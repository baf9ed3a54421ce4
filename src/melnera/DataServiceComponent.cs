/*
 * Keeps one lazily created instance of each data service, keyed by the requested type's full name,
 * and shuts them all down together. Later requests for a type get the cached object until Shutdown
 * empties the cache.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class DataServiceComponent : GameFrameworkComponent
    {
        private Dictionary<string, IDataService> m_DataServices = new Dictionary<string, IDataService>();

        /// <summary>
        /// 获取对应数据服务
        /// </summary>
        public T GetDataService<T>() where T : IDataService
        {
            string name = typeof(T).FullName;
            string key = string.IsNullOrEmpty(base.name) ? name : Utility.Text.Format("{0}{1}", name, string.Empty);
            return (T)InternalGetDataService(key);
        }

        private IDataService InternalGetDataService(string name)
        {
            IDataService dataService = null;          
            if (!m_DataServices.TryGetValue(name, out dataService))
            {
                // The key is passed back to Type.GetType, so the service type must resolve from
                // that string and have a public parameterless constructor. Otherwise creation
                // throws and nothing is cached.
                dataService = (IDataService)Activator.CreateInstance(Type.GetType(name));
                m_DataServices.Add(name, dataService);
            }

            return dataService;
        }

        /// <summary>
        /// 关闭并清理数据服务组件。
        /// </summary>
        public void Shutdown()
        {
            foreach (var item in m_DataServices)
            {
                item.Value.Shutdown();
            }
            // Clearing after the Shutdown calls means the next GetDataService builds a fresh
            // instance instead of returning one that was already shut down.
            m_DataServices.Clear();
        }
    }
}
