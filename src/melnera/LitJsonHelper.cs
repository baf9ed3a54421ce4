/*
 * Adapts LitJson's JsonMapper to the framework's IJsonHelper. Serialising and generic
 * deserialising pass straight through, while the Type-based ToObject overload always throws
 * NotSupportedException.
 */
namespace melnera
{
    /// <summary>
    /// 使用LitJson解析JSON数据的辅助类。
    /// </summary>
    public class LitJsonHelper : GameFramework.Utility.Json.IJsonHelper
    {
        public string ToJson(object obj)
        {
            return LitJson.JsonMapper.ToJson(obj);
        }
        public T ToObject<T>(string json)
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }
        public object ToObject(System.Type objectType, string json)
        {
            throw new System.NotSupportedException("ToObject(Type objectType, string json)");
        }
    }
}
