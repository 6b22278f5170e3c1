/*
 * Stand-in for the Unity engine (not Unity's code): Unity's field serialization rules, used by
 * Instantiate to copy components and by JsonUtility, which hands the JSON work on to
 * Newtonsoft.Json. A field is serialized when it is public or [SerializeField], not static,
 * readonly or [NonSerialized], and of a type Unity serializes: primitives, enums, strings,
 * engine objects, [Serializable] types, and arrays or lists of those.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly Engine = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The fields Instantiate copies: Unity's serialized fields, and the state of the
        /// engine's own components.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (t.Assembly == Engine && typeof(Component).IsAssignableFrom(t) ? EngineState(f) : IsSerialized(f)) list.Add(f);
            return cache[type] = list.ToArray();
        }

        static bool EngineState(FieldInfo f)
        {
            return !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && !f.IsDefined(typeof(NonSerializedAttribute)) && !(f.FieldType.IsGenericType && !IsList(f.FieldType));
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            Type t = f.FieldType;
            // An array of more than one dimension counts here by its element type, so an int[,]
            // field is serialized in this stub, unlike Unity, whose serializer skips
            // multidimensional arrays.
            if (t.IsArray) t = t.GetElementType();
            else if (IsList(t)) t = t.GetGenericArguments()[0];
            return IsSerializable(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);
        }

        /// <summary>A copy as Unity's serializer makes it: references into the copied hierarchy
        /// point at the copies, other engine objects stay shared, the rest is copied deeply.</summary>
        internal static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case Events.UnityEventBase e:
                    // The calls wired in the prefab, not the listeners added in code.
                    var events = (Events.UnityEventBase)Activator.CreateInstance(e.GetType());
                    events.persistent = e.persistent.Select(c => ((Object)Copy(c.target, map), c.method, c.args)).ToList();
                    return events;
                case IList l when IsList(value.GetType()):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(Copy(item, map));
                    return list;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Assembly == Engine) return value;
            if (!IsSerializable(t)) return value;
            object clone = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(IsSerialized))
                f.SetValue(clone, Copy(f.GetValue(value), map));
            return clone;
        }

        internal static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Declared);
                if (f != null) return f;
            }
            return null;
        }
    }

    /// <summary>JSON of the serialized fields of [Serializable] types, as Unity writes it.</summary>
    public static class JsonUtility
    {
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => Serialization.IsSerialized(f) && !typeof(Object).IsAssignableFrom(ElementType(f.FieldType)))
                    .Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            static Type ElementType(Type t)
            {
                return t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;
            }
        }

        static JsonSerializerSettings Settings(bool pretty)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new UnityFields(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Formatting = pretty ? Formatting.Indented : Formatting.None,
                Culture = System.Globalization.CultureInfo.InvariantCulture,
            };
        }

        /// <summary>
        /// This stub has only this form, with prettyPrint required, unlike Unity, which also has
        /// ToJson(object) writing compact JSON.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        }
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            // Any type goes to Newtonsoft.Json here, unlike Unity's FromJson, which throws for
            // types derived from MonoBehaviour or ScriptableObject; those go through
            // FromJsonOverwrite there, which this stub lacks.
            return JsonConvert.DeserializeObject<T>(json, Settings(false));
        }
    }
}
