// Stand-in for the Unity engine (not Unity): time, the player loop that the host drives frame by
// frame, coroutines and the WWW request. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f, fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingFor;
        internal float resumeAt;
        internal int steppedInFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A real HTTP GET; text is the body, or empty when the request fails.</summary>
    public class WWW
    {
        readonly Task<string> request;
        public WWW(string url) { request = Get(url); }

        static async Task<string> Get(string url)
        {
            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                    return await client.GetStringAsync(url);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return isDone ? request.Result : string.Empty; } }
        internal void Wait() { request.Wait(); }
        // The stand-in holds no native buffers; the HTTP client is released when the answer comes.
        public void Dispose() { }
    }

    /// <summary>
    /// The engine's player loop. The host calls Frame for each frame: Start for new behaviours, then
    /// FixedUpdate, bodies moved by their velocity, Update, coroutines, tweens, LateUpdate, and last
    /// the destroys of the frame. A coroutine waiting for a WWW holds the frame until the answer comes.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int frame;

        /// <summary>Forgets every object, coroutine and tween and restarts time, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear(); toDestroy.Clear(); behaviours.Clear(); bodies.Clear(); coroutines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.time = Time.unscaledTime = 0;
        }

        internal static void Register(Component c)
        {
            if (c is Transform) objects.Add(c.gameObject);
            if (c is Rigidbody body) bodies.Add(body);
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            // Awake runs at once, even on an inactive game object, whereas Unity waits until the
            // object is first active.
            Call(b, "Awake");
        }

        static void Call(MonoBehaviour b, string message)
        {
            string key = b.GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(b, null);
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b)) Call(b, message);
        }

        /// <summary>Runs frames of 0.02 real seconds for the given real seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.001f; t += 0.02f) Frame(0.02f);
        }

        public static void Frame(float realSeconds)
        {
            frame++;
            Time.unscaledDeltaTime = realSeconds;
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.unscaledTime += realSeconds;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!Live(b) || b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs once per frame, not in steps of fixedDeltaTime as in Unity, and
            // bodies move only by their velocity times deltaTime, with no gravity, collisions or
            // angular velocity.
            Each("FixedUpdate");
            foreach (Rigidbody body in bodies)
                if (!body.destroyed) body.transform.position += body.velocity * Time.deltaTime;
            Each("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            Each("LateUpdate");
            EndOfFrame();
        }

        static bool Ready(Coroutine c)
        {
            // A coroutine ends with its owner.
            if (c.owner.destroyed)
            {
                c.done = true;
                return false;
            }
            if (c.waitingFor is WaitForSeconds) return Time.time >= c.resumeAt;
            if (c.waitingFor is WaitForSecondsRealtime) return Time.unscaledTime >= c.resumeAt;
            if (c.waitingFor is WWW www) www.Wait();
            // Any other yielded value, a nested enumerator or Coroutine included, waits just one
            // frame, whereas Unity waits until a nested coroutine finishes.
            return c.steppedInFrame < frame;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedInFrame = frame;
            bool more = c.routine.MoveNext();
            // The routine may have stopped itself while it ran.
            if (c.done) return;
            c.done = !more;
            c.waitingFor = more ? c.routine.Current : null;
            if (c.waitingFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (c.waitingFor is WaitForSecondsRealtime r) c.resumeAt = Time.unscaledTime + r.seconds;
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (methodName == null || c.methodName == methodName)) c.done = true;
        }

        /// <summary>
        /// No OnDestroy or OnDisable is called on what is destroyed here, unlike Unity.
        /// </summary>
        static void EndOfFrame()
        {
            Object[] dying = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object o in dying)
            {
                if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else if (o is GameObject go && !go.destroyed)
                {
                    go.transform.SetParent(null);
                    Kill(go);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            for (int i = 0; i < go.transform.childCount; i++) Kill(go.transform.GetChild(i).gameObject);
            objects.Remove(go);
        }
    }
}
