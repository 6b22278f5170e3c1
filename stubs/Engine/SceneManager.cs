/*
 * Stand-in for the Unity engine (not Unity's code): scenes. There are no scene files here; the
 * start (play/) registers a builder for each scene name. LoadSceneAsync loads over a few frames
 * to a progress of 0.9 and waits for allowSceneActivation; activation destroys every object
 * that is not DontDestroyOnLoad and runs the builder, Awake being sent once all its objects exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>The root objects, those kept over loads among them.</summary>
        public GameObject[] GetRootGameObjects() { return GameObject.Roots.ToArray(); }
    }

    public static class SceneManager
    {
        static string active;
        public static Scene GetActiveScene() { return new Scene { name = active }; }

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>Registers what a scene holds: the builder makes its objects.</summary>
        public static void Register(string name, Action build) { builders[name] = build; }

        /// <summary>Replaces the scene at once.</summary>
        public static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (var go in GameObject.Roots.ToArray()) if (!go.keepOnLoad) go.DestroyHierarchy();
            active = name;
            Lifecycle.Deferred(build);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            var op = new AsyncOperation { scene = name };
            loading.Add(op);
            return op;
        }

        internal static void Advance()
        {
            foreach (var op in loading.ToArray())
            {
                op.progress = Math.Min(0.9f, op.progress + 0.1f);
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                loading.Remove(op);
                LoadScene(op.scene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Reset() { loading.Clear(); active = null; }
    }
}
