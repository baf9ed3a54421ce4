// Stand-in for UnityEngine.JsonUtility: public fields and [SerializeField] private fields, over Newtonsoft.Json.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private class FieldResolver : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(System.Type objectType)
            {
                var members = new System.Collections.Generic.List<MemberInfo>();
                for (System.Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Public fields marked [NonSerialized] are still included here, whereas
                        // Unity's JsonUtility skips them.
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }
    }
}
