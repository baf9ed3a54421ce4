using System;
using UnityEngine;

namespace UtilityModule
{
    //模块运行时助手：协程
    public interface IModuleHelper
    {
        void Coroutine(System.Collections.IEnumerator routine);
    }

    //Json序列化助手
    public interface IJsonHelper
    {
        T ToObject<T>(string json);
    }

    //助手标记
    public interface IHelper
    {
    }

    /// <summary>
    /// 按类型名创建助手
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// A helper given in the scene is used as it is; otherwise a GameObject named after the
        /// type is made with that component.
        /// </summary>
        public static T CreateHelper<T>(string helperTypeName, T customHelper) where T : MonoBehaviour
        {
            if (customHelper != null)
            {
                return customHelper;
            }
            Type helperType = GetType(helperTypeName);
            GameObject go = new GameObject(helperType.Name);
            return (T)go.AddComponent(helperType);
        }

        public static T CreateHelper<T>(string helperTypeName)
        {
            return (T)Activator.CreateInstance(GetType(helperTypeName));
        }

        private static Type GetType(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type == null)
            {
                throw new Exception(string.Format("Can not find helper type '{0}'.", typeName));
            }
            return type;
        }
    }
}
