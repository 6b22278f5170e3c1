/*
 * Stand-in for the Unity player (not Unity's code): the frame loop and the messages it sends.
 * A frame is a fixed step of 1/60 s scaled by Time.timeScale: what was queued for it (NextFrame),
 * Start for the new behaviours, FixedUpdate and the 2D physics, Start for those made there,
 * Update, the coroutines and Invoke timers, LateUpdate, then the end-of-frame work
 * (WaitForEndOfFrame, Destroy). A message that throws is logged and the frame goes on, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 60f;
        public static float time { get; internal set; }
        /// <summary>
        /// Always the fixed step times timeScale, set at the start of each Frame; in Unity
        /// deltaTime is the measured time of the last frame, so it varies from frame to frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = Step;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Runs the frames. Used by the start (play/) and by the tests.</summary>
    public static class Player
    {
        internal class Timer
        {
            public float due, repeat;
            public Action action;
            public bool cancelled;
            public MonoBehaviour owner;
        }

        static readonly List<Timer> timers = new List<Timer>();
        static List<Action> endOfFrame = new List<Action>();
        public static bool Quitting { get; internal set; }

        internal static Timer Later(float delay, Action action, float repeat = -1f, MonoBehaviour owner = null)
        {
            var t = new Timer { due = Time.time + delay, repeat = repeat, action = action, owner = owner };
            timers.Add(t);
            return t;
        }
        internal static void EndOfFrame(Action action) { endOfFrame.Add(action); }

        static List<Action> nextFrame = new List<Action>();
        /// <summary>Runs an action at the start of the next frame, as a service that answers later
        /// does.</summary>
        public static void NextFrame(Action action) { nextFrame.Add(action); }

        /// <summary>Forgets every object and timer and resets the clock and the static state of
        /// the stand-in, as a fresh start of the player does.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.Roots.ToArray()) go.DestroyHierarchy();
            GameObject.Roots.Clear();
            timers.Clear();
            endOfFrame.Clear();
            nextFrame.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Quitting = false;
            Input.Clear();
            Screen.width = 1080;
            Screen.height = 1920;
            Resources.Clear();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Quitting; i++) Frame();
        }

        public static void Frame()
        {
            Time.deltaTime = Time.Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            var answers = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in answers) Lifecycle.Guard(a);
            var behaviours = Active().ToList();
            // As in Unity, a behaviour starts before its first FixedUpdate and physics message.
            foreach (var b in behaviours)
                if (Live(b) && !b.started) { b.started = true; Lifecycle.Call(b, "Start"); }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once per frame with the frame's
                // deltaTime, unlike Unity, which runs them zero or more times per frame at
                // Time.fixedDeltaTime.
                foreach (var b in behaviours) if (Live(b)) Lifecycle.Call(b, "FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            foreach (var b in Active().ToList())
                if (Live(b) && !b.started) { b.started = true; Lifecycle.Call(b, "Start"); }
            foreach (var b in Active().ToList()) if (Live(b) && b.started) Lifecycle.Call(b, "Update");
            RunTimers();
            foreach (var b in Active().ToList())
                foreach (var c in b.coroutines.ToArray()) if (Live(b) && c.waitsFrame) c.Step();
            foreach (var b in Active().ToList()) if (Live(b)) Lifecycle.Call(b, "LateUpdate");
            Input.EndFrame();
            foreach (var b in Active().ToList())
                foreach (var c in b.coroutines.ToArray()) if (Live(b) && c.waitsEndOfFrame) c.Step();
            var work = endOfFrame;
            endOfFrame = new List<Action>();
            foreach (var a in work) Lifecycle.Guard(a);
            SceneManagement.SceneManager.Advance();
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static IEnumerable<MonoBehaviour> Active()
        {
            return GameObject.SceneObjects().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken);
        }

        static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (t.cancelled || (t.owner != null && t.owner.destroyed)) { timers.Remove(t); continue; }
                if (Time.time + 1e-5f < t.due) continue;
                if (t.repeat > 0f) t.due += t.repeat; else timers.Remove(t);
                Lifecycle.Guard(t.action);
                if (t.repeat <= 0f && t.owner != null) t.owner.invokes.Remove(t);
            }
        }

        /// <summary>Sends OnApplicationPause and OnApplicationFocus, as the device does when the app
        /// goes to the background (paused) or comes back.</summary>
        public static void Pause(bool paused)
        {
            Lifecycle.Broadcast("OnApplicationPause", paused);
            Lifecycle.Broadcast("OnApplicationFocus", !paused);
        }

        internal static void Quit()
        {
            if (Quitting) return;
            Lifecycle.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Quitting = true;
        }
    }

    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static List<MonoBehaviour> deferred;

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message if the behaviour has it; false when it has none.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result = null;
            Guard(() => result = m.Invoke(b, args));
            // A message that returns an IEnumerator is started as a coroutine whatever its name,
            // Update included, whereas Unity runs only some messages, such as Start, as
            // coroutines.
            if (result is IEnumerator routine) b.StartCoroutine(routine);
            return true;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (var go in GameObject.SceneObjects().Where(o => o.activeInHierarchy).ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (b.enabled && b.awoken && !b.destroyed) Call(b, name, arg);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (deferred != null) { if (!deferred.Contains(b)) deferred.Add(b); return; }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        /// <summary>Holds back Awake and OnEnable while a scene is built, then sends them in the
        /// order the objects were made, as a scene load does once every object exists.</summary>
        internal static void Deferred(Action build)
        {
            var outer = deferred;
            deferred = new List<MonoBehaviour>();
            var mine = deferred;
            try { build(); }
            finally { deferred = outer; }
            foreach (var b in mine) if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.Descendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.destroyed && t.gameObject.activeInHierarchy) Wake(b);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (deferred != null) deferred.Remove(b);
                if (!b.awoken || b.destroyed) continue;
                b.StopAllCoroutines();
                if (b.enabled) Call(b, "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Destroyed(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (deferred != null) deferred.Remove(b);
            if (b.awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            b.StopAllCoroutines();
            b.CancelInvoke();
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal string method;
        internal bool done, waitsFrame, waitsEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine to its next yield, and decides when it goes on.</summary>
        internal void Step()
        {
            waitsFrame = waitsEndOfFrame = false;
            if (done) return;
            bool more = false;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); Finish(); return; }
            // Any other yielded value, a Coroutine or a nested IEnumerator included, only waits
            // one frame here, unlike Unity, which waits until that coroutine has finished.
            if (!more) Finish();
            else if (routine.Current is WaitForEndOfFrame) waitsEndOfFrame = true;
            else if (routine.Current is WaitForSeconds w) Player.Later(w.seconds, Resume);
            else waitsFrame = true;
        }

        void Resume() { if (!done && !owner.destroyed && owner.gameObject.activeInHierarchy) Step(); }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
