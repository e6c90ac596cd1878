// Stand-in for UnityEngine.JsonUtility, handing on to Newtonsoft.Json with the engine's rules: the fields it would
// serialise (public or [SerializeField], of serialisable types: [Serializable] classes, lists and arrays), no properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialized.Fields(objectType)
                    .Where(f => Serialized.IsKept(f) && Kept(f.FieldType))
                    .GroupBy(f => f.Name).Select(g => (MemberInfo)g.First()).ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            private static bool Kept(Type type)
            {
                Type element = Serialized.ListElement(type);
                // A field whose type is an engine object is dropped here, while Unity's
                // JsonUtility writes such references as instance IDs.
                return element != null ? Serialized.ListElement(element) == null && Kept(element)
                    : type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                        && (type.IsValueType || Serialized.IsSerializableClass(type));
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
