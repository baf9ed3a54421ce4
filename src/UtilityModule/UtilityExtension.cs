/*
 * Helpers for response data. ToData deserializes a ResponseInfo's data into T. If T has a property
 * named token, ToData passes a non-empty value to UtilityManager.webRequest.UpdateToken and calls
 * QuestServeTime even when the value is empty. The Pack overloads wrap arguments in anonymous
 * objects.
 */
using System.Reflection;
using UnityEngine;

namespace UtilityModule
{
    /// <summary>
    /// 扩展
    /// </summary>
    public static class UtilityExtension
    {
        /// <summary>
        /// 将该数据模型转换成游戏数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="responseInfo"></param>
        public static T ToData<T>(this ResponseInfo responseInfo)
        {
            // Null data yields default(T), null for reference types, and skips all token handling.
            if (responseInfo.data == null)
            {
                return default(T);
            }
            T result = Json.JsonHelper.ToObject<T>(responseInfo.data.ToString());
            PropertyInfo[] publics = result.GetType().GetProperties();
            foreach (PropertyInfo info in publics)
            {
                // The name match is case-sensitive, and only the first property named token is
                // handled.
                if (info.Name.Equals("token"))
                {
                    string token = (string)info.GetValue(result);
                    if (!string.IsNullOrEmpty(token))
                        UtilityManager.webRequest.UpdateToken(token);
                    UtilityManager.webRequest.QuestServeTime();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 手机号登录参数
        /// </summary>
        public static object Pack(string phoneNumber, int identitier)
        {
            return new { phoneNumber, identitier };
        }

        /// <summary>
        /// 学生id，填入url的{stuId}
        /// </summary>
        public static object Pack(int stuId)
        {
            return new { stuId };
        }
    }
}
