/*
 * Implements IJsonHelper by handing the JSON text straight to Newtonsoft.Json's
 * JsonConvert.DeserializeObject.
 */
using Newtonsoft.Json;

namespace UtilityModuleRuntime
{
    /// <summary>
    /// 使用Newtonsoft.Json解析JSON数据的辅助类。
    /// </summary>
    public class NewtonJsonHelper : UtilityModule.IJsonHelper
    {
        public T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
