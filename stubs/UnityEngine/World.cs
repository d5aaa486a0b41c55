// Stand-in for the Unity engine, written for this project: the frame loop, time, coroutines and
// the log. World is the stand-in's own entry point for the host program and the tests; Unity
// has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class World
    {
        /// <summary>Unscaled seconds one frame lasts.</summary>
        public const float FrameLength = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(GameObject target, float due)> destroys = new List<(GameObject, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        /// <summary>Empties the scene and unfreezes time, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            Time.timeScale = 1f;
            fixedTime = 0f;
        }

        /// <summary>A GameObject outside the scene: never updated or found; its clones are live.
        /// Objects parented under it belong to it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Runs as many frames as the given unscaled seconds hold.</summary>
        public static void Run(float seconds)
        {
            for (int frames = (int)MathF.Round(seconds / FrameLength); frames > 0; frames--) Frame();
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime) FixedStep();
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "Update");
            foreach (var c in coroutines.ToArray()) c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "LateUpdate");
            foreach (var d in destroys.Where(d => Time.time >= d.due - 1e-4f).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        static void FixedStep()
        {
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "FixedUpdate");
            foreach (var body in LiveComponents<Rigidbody2D>())
                body.transform.position += (Vector3)(body.linearVelocity * Time.fixedDeltaTime);

            var colliders = LiveComponents<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.Overlaps(b.transform.position, b.WorldRadius)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var m in a.gameObject.components.OfType<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", b);
                    foreach (var m in b.gameObject.components.OfType<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", a);
                }
            touching = now;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.live && g.activeInHierarchy).ToArray();

        internal static IEnumerable<T> LiveComponents<T>() => Live().SelectMany(g => g.components).OfType<T>();

        static MonoBehaviour[] Behaviours() => LiveComponents<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToArray();

        /// <summary>Calls Awake once on each component of an active scene object and its active children.</summary>
        internal static void Awaken(GameObject root)
        {
            if (!root.live) return;
            foreach (var component in root.components.ToArray().Where(c => !c.awoken))
            {
                component.awoken = true;
                if (component is MonoBehaviour b) Send(b, "Awake");
            }
            foreach (var child in root.transform.children.ToArray())
                if (child.gameObject.activeSelf) Awaken(child.gameObject);
        }

        static void DestroyNow(GameObject target)
        {
            if (target.destroyed) return;
            foreach (var child in target.transform.children.ToArray()) DestroyNow(child.gameObject);
            target.destroyed = true;
            foreach (var b in target.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Send(b, "OnDestroy");
            target.transform.SetParent(null);
            objects.Remove(target);
        }

        /// <summary>Calls the named message if the behaviour's class has it; like Unity, an exception
        /// inside it is logged and the loop goes on.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>Scaled seconds since the program started.</summary>
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        /// <summary>Runs the routine to its next yield.</summary>
        internal void Step()
        {
            if (!routine.MoveNext()) { done = true; return; }
            yieldFrame = Time.frameCount;
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
        }

        /// <summary>Goes on from a yield made in an earlier frame once its wait is over.</summary>
        internal void Resume()
        {
            if (owner.gameObject.destroyed) done = true;
            else if (!done && Time.frameCount > yieldFrame && Time.time >= resumeAt - 1e-4f) Step();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Editor drawing; nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
