/*
 * Stand-in for the Unity engine (not Unity's code): Resources and the assets it loads, from the
 * folder Resources beside the program (src/Resources/ is copied there).
 * - TextAsset from <path>.json, .csv or .txt; null when missing.
 * - A GameObject or a component from a prefab description <path>.prefab.json when one exists,
 *   else a blank placeholder prefab named after the path. Sprites, textures, audio clips and
 *   materials are blank placeholders named after the path.
 * - Objects that come from a prefab are lenient, as a stand-in for the missing prefab: Find makes
 *   a missing child, GetComponent adds a missing concrete component (one of the project's own
 *   only to an object that has none of the project's scripts yet), and a component added there
 *   gets each null serialized field of an engine type filled with a blank placeholder.
 * A prefab description is JSON: {"name", "active", "tag", "layer", "position": [x,y,z],
 * "scale": [x,y,z], "size": [w,h], "components": {"Type": {"field": value}}, "children": [...]}.
 * A field that holds an object names a path inside the prefab ("" is its root; a missing child is
 * made), or an asset as "res:<path>"; other values are read as JSON into the field's type. A field
 * the description sets to null stays null. A second component of a type that the object already
 * has is named with a suffix after a space ("CircleCollider2D 2"). An event (a button's onClick, an
 * EventTrigger's pointerDown and pointerUp) takes the calls that the Inspector wired to it:
 * [{"target": path, "method": name, "arg": value}], a public method of a component at the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get { return new Rect(0f, 0f, texture == null ? 64f : texture.width, texture == null ? 64f : texture.height); } }
    }
    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] TextEndings = { ".json", ".csv", ".txt" };

        /// <summary>The folder Resources beside the program.</summary>
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Clear() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            if (type == typeof(TextAsset) || type == typeof(Object) && !File.Exists(file + ".prefab.json"))
            {
                string text = TextEndings.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) return Cached("text:" + path, () => new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) });
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Cached("prefab:" + path, () => Prefab.Load(path, file + ".prefab.json"));
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            return Cached(type.Name + ":" + path, () => Placeholder.Asset(type, Path.GetFileName(path)));
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!loaded.TryGetValue(key, out var o) || o == null) loaded[key] = o = make();
            return o;
        }

        /// <summary>What exists under the folder, in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            var names = Directory.GetFiles(dir).Select(Path.GetFileName)
                .Select(n => n.EndsWith(".prefab.json") ? n.Substring(0, n.Length - 12) : typeof(T) == typeof(TextAsset) ? Path.GetFileNameWithoutExtension(n) : null)
                .Where(n => n != null).Distinct().OrderBy(n => n, StringComparer.Ordinal);
            return names.Select(n => Load(path + "/" + n, typeof(T)) as T).Where(o => o != null).ToArray();
        }
    }

    /// <summary>Blank placeholders for missing assets and for the empty fields of lenient
    /// components.</summary>
    internal static class Placeholder
    {
        internal static Object Asset(Type type, string name)
        {
            if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(64, 64) { name = name } };
            var o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
            o.name = name;
            return o;
        }

        /// <summary>Fills each null serialized field of an engine type with a blank placeholder:
        /// a child object for a GameObject or a component, a blank asset, an empty array or list.
        /// Fields of the project's own types are left as they are.</summary>
        internal static void Fill(Component c, IEnumerable<string> described = null)
        {
            foreach (var f in Serialization.Fields(c.GetType()))
            {
                if (f.GetValue(c) != null && !(f.GetValue(c) is Object o && o == null) || described != null && described.Contains(f.Name)) continue;
                if (f.DeclaringType.Assembly == Serialization.Engine) continue;
                object value = Make(f.FieldType, f.Name, c.gameObject);
                if (value != null) f.SetValue(c, value);
            }
        }

        static object Make(Type t, string name, GameObject owner)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.Assembly != Serialization.Engine || t.IsAbstract || t.IsInterface || t.IsValueType) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Transform child = owner.transform.Find(name);
                if (t == typeof(GameObject)) return child.gameObject;
                if (t == typeof(Transform) || t == typeof(RectTransform)) return child;
                return child.gameObject.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Asset(t, name);
            return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
        }
    }

    /// <summary>Builds a prefab from its description, or a blank one.</summary>
    internal static class Prefab
    {
        internal static GameObject Load(string path, string file)
        {
            if (!File.Exists(file))
                return new GameObject(Path.GetFileName(path), false, true);
            var spec = JObject.Parse(File.ReadAllText(file));
            var fields = new List<(Component, JObject)>();
            GameObject root = Build(spec, null, fields, Path.GetFileName(path));
            foreach (var (component, values) in fields)
            {
                foreach (var p in values.Properties())
                {
                    FieldInfo f = Serialization.Field(component.GetType(), p.Name);
                    PropertyInfo prop = f == null ? component.GetType().GetProperty(p.Name) : null;
                    if (f == null && prop == null) throw new InvalidDataException(file + ": " + component.GetType().Name + " has no field " + p.Name);
                    if (f != null) f.SetValue(component, Value(f.FieldType, p.Value, root));
                    else prop.SetValue(component, Value(prop.PropertyType, p.Value, root));
                }
            }
            foreach (var (component, values) in fields) Placeholder.Fill(component, values.Properties().Select(x => x.Name));
            return root;
        }

        static GameObject Build(JObject spec, GameObject parent, List<(Component, JObject)> fields, string name)
        {
            var go = new GameObject((string)spec["name"] ?? name, false, true);
            if (parent != null) go.transform.SetParentRaw(parent.transform);
            go.activeSelfValue = (bool?)spec["active"] ?? true;
            go.tag = (string)spec["tag"] ?? go.tag;
            go.layer = (int?)spec["layer"] ?? 0;
            if (spec["position"] is JArray p) go.transform.localPosition = new Vector3((float)p[0], (float)p[1], p.Count > 2 ? (float)p[2] : 0f);
            if (spec["scale"] is JArray s) go.transform.localScale = new Vector3((float)s[0], (float)s[1], s.Count > 2 ? (float)s[2] : 1f);
            if (spec["size"] is JArray z) ((RectTransform)go.transform).sizeDelta = new Vector2((float)z[0], (float)z[1]);
            if (spec["components"] is JObject comps)
                foreach (var c in comps.Properties())
                {
                    Type type = FindType(c.Name.Split(' ')[0]) ?? throw new InvalidDataException("No component type " + c.Name);
                    Component component = type == typeof(RectTransform) || type == typeof(Transform) ? go.transform : go.AddComponentUnfilled(type);
                    fields.Add((component, (JObject)c.Value));
                }
            if (spec["children"] is JArray children)
                foreach (JObject child in children) Build(child, go, fields, "GameObject");
            return go;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return types[name] = t;
        }

        static object Value(Type type, JToken token, GameObject root)
        {
            if (token.Type == JTokenType.Null) return null;
            if (type.IsArray)
            {
                var items = ((JArray)token).Select(x => Value(type.GetElementType(), x, root)).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var x in (JArray)token) list.Add(Value(type.GetGenericArguments()[0], x, root));
                return list;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var events = (Events.UnityEventBase)Activator.CreateInstance(type);
                foreach (JObject call in (JArray)token)
                {
                    var target = root.transform.Find((string)call["target"]).GetComponents<MonoBehaviour>()
                        .Select(b => (b, method: b.GetType().GetMethod((string)call["method"]))).First(x => x.method != null);
                    ParameterInfo[] parameters = target.method.GetParameters();
                    events.persistent.Add((target.b, target.method, parameters.Length == 0 ? null : new[] { call["arg"].ToObject(parameters[0].ParameterType) }));
                }
                return events;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = (string)token;
                if (path.StartsWith("res:")) return Resources.Load(path.Substring(4), type);
                Transform t = root.transform.Find(path);
                if (type == typeof(GameObject)) return t.gameObject;
                if (type == typeof(Transform) || type == typeof(RectTransform)) return t;
                return t.gameObject.GetComponent(type);
            }
            return token.ToObject(type);
        }
    }
}
