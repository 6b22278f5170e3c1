/*
 * Stand-in for the Unity engine (not Unity's code): the object model. Object, GameObject,
 * Component, Behaviour and MonoBehaviour (the hierarchy itself is in Transform.cs), with Find,
 * GetComponent, Instantiate, Destroy, coroutines and Invoke, and the attributes of serialized
 * fields; the player loop (Player.cs) sends the messages.
 * Objects that come from a prefab description or placeholder are lenient (see Resources.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextID = 1;
        readonly int instanceID = nextID++;
        internal bool destroyed;
        string nameValue = string.Empty;
        /// <summary>A component's name is its object's name.</summary>
        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : nameValue; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else nameValue = value; }
        }


        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return instanceID; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Clone(original, parent, false, false);
            Transform t = clone is GameObject go ? go.transform : ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            Lifecycle.Activate(t.gameObject);
            return clone;
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, bool activate = true)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            // An Object that is neither a GameObject nor a Component comes back as the same
            // instance, where Unity would make a copy of it, as it does for a ScriptableObject.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneHierarchy(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) if (pair.Value is Component comp) comp.CopySerializedFrom((Component)pair.Key, map);
            copy.transform.SetParentRaw(parent);
            copy.EnterScene();
            if (worldPositionStays)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            if (activate) Lifecycle.Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0f) { Player.Later(t, () => Destroy(obj)); return; }
            Player.EndOfFrame(() => DestroyImmediate(obj));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            // A Transform passed here is removed like any other component; Unity refuses to
            // destroy a Transform and logs an error telling the caller to destroy its object
            // instead.
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
            // For a child object this marks its root; Unity warns that DontDestroyOnLoad works
            // only for root objects.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool inScene;
        internal bool lenient;
        internal bool keepOnLoad;
        static readonly List<GameObject> roots = new List<GameObject>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            inScene = true;
            // Every object gets a RectTransform here, whereas a GameObject made in Unity gets a
            // plain Transform.
            var t = new RectTransform();
            t.Attach(this);
            this.components.Add(t);
            roots.Add(this);
            foreach (var type in components) AddComponent(type);
        }
        internal GameObject(string name, bool inScene, bool lenient)
        {
            this.name = name;
            this.inScene = inScene;
            this.lenient = lenient;
            var t = new RectTransform();
            t.Attach(this);
            components.Add(t);
            if (inScene) roots.Add(this);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var r in roots.ToArray())
                foreach (var go in r.transform.Descendants()) yield return go.gameObject;
        }
        internal static List<GameObject> Roots { get { return roots; } }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
        }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy) Lifecycle.Activate(this);
            else if (was && !activeInHierarchy) Lifecycle.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = AddComponentUnfilled(type);
            if (lenient) Placeholder.Fill(c);
            Lifecycle.Added(c);
            return c;
        }
        internal Component AddComponentUnfilled(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.Attach(this);
            components.Add(c);
            return c;
        }
        internal void EnterScene()
        {
            inScene = transform.parent == null || transform.parent.gameObject.inScene;
            if (transform.parent == null && !roots.Contains(this)) roots.Add(this);
        }
        internal void RemoveComponent(Component c)
        {
            if (!components.Contains(c)) return;
            Lifecycle.Destroyed(c);
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            // Unity's GetComponent only looks and returns null when nothing matches; adding the
            // missing component to a lenient object happens only in this stub.
            if (lenient && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !OwnScriptElsewhere(type)) return AddComponent(type);
            return null;
        }
        /// <summary>True when type is one of the project's own and this object already has
        /// another of the project's scripts: that script tells what the object is, so the
        /// missing one is not added.</summary>
        bool OwnScriptElsewhere(Type type)
        {
            return type.Assembly != Serialization.Engine && components.Any(c => c.GetType().Assembly != Serialization.Engine);
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Finds an active object by name, or by a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string first = name.TrimStart('/').Split('/')[0];
                foreach (var r in roots.ToArray())
                    if (r.name == first && r.activeInHierarchy)
                    {
                        var t = r.transform.FindStrict(name.TrimStart('/').Substring(first.Length).TrimStart('/'));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return SceneObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false, lenient);
            copy.activeSelfValue = activeSelfValue;
            copy.tag = tag;
            copy.layer = layer;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyLocal(transform);
            foreach (var c in components.Skip(1)) map[c] = copy.AddComponentUnfilled(c.GetType());
            foreach (Transform child in transform.children.ToArray())
            {
                var cc = child.gameObject.CloneHierarchy(map);
                cc.transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        internal void DestroyHierarchy()
        {
            if (destroyed) return;
            if (activeInHierarchy) Lifecycle.Deactivate(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyHierarchy();
            foreach (var c in components.ToArray()) { Lifecycle.Destroyed(c); c.destroyed = true; }
            transform.SetParentRaw(null);
            roots.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject go) { owner = go; }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        /// <summary>Copies the serialized fields (public or [SerializeField]) as Instantiate does,
        /// pointing references inside the copied hierarchy at their copies.</summary>
        internal virtual void CopySerializedFrom(Component source, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialization.Fields(GetType()))
                f.SetValue(this, Serialization.Copy(f.GetValue(source), map));
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour m && gameObject.activeInHierarchy && m.awoken)
                    Lifecycle.Call(m, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }

        /// <summary>A copy is enabled or disabled as its original is.</summary>
        internal override void CopySerializedFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopySerializedFrom(source, map);
            enabledValue = ((Behaviour)source).enabledValue;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Player.Timer> invokes = new List<Player.Timer>();


        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive; Unity refuses and logs an
            // error in that case.
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            c.method = methodName;
            return c;
        }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.method == methodName).ToArray()) StopCoroutine(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) StopCoroutine(c); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(Player.Later(time, () => Lifecycle.Call(this, methodName), repeatRate, this));
        }
        public void CancelInvoke() { foreach (var t in invokes) t.cancelled = true; invokes.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    /// <summary>
    /// The required type is dropped, so AddComponent here adds only the named component; Unity adds
    /// any missing required components along with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
