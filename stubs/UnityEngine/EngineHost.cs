// Stand-in for the Unity player loop: the host drives frames; this runs the lifecycle messages, coroutines,
// end-of-frame destruction and scene loads, and lists what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int yieldedFrame;
        internal bool done;
    }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame;
        /// <summary>
        /// This turns true once frameCount reaches readyFrame, with no real loading behind it.
        /// Unity's isDone follows the actual operation.
        /// </summary>
        public virtual bool isDone { get { return Time.frameCount >= readyFrame; } }
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static readonly List<string> guiDrawn = new List<string>();

        /// <summary>Every line the scripts logged, as printed.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown out of a message, a coroutine or a callback (logged and swallowed, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool EchoLog = true;
        public static bool QuitRequested { get; internal set; }
        /// <summary>The object the host app registers as its Android activity (UnityPlayer.currentActivity).</summary>
        public static object AndroidActivity;
        public static string ActiveScene { get; internal set; } = "";

        internal static void Write(string prefix, object message)
        {
            string line = prefix + message;
            lock (Log) Log.Add(line);
            if (EchoLog) Console.WriteLine(line);
        }

        /// <summary>Destroys every object and clears the engine's state, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in allObjects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            allObjects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); scenes.Clear(); guiDrawn.Clear();
            pendingScene = null; ActiveScene = ""; QuitRequested = false; AndroidActivity = null;
            lock (Log) Log.Clear();
            Exceptions.Clear();
            Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.ClearHandlers();
            Screen.width = 1280; Screen.height = 720;
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Runs one frame: Start for new behaviours, Update, animators, coroutines, OnGUI, then destruction and scene loads.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            // FixedUpdate and LateUpdate are never sent in this loop. Animators also tick before
            // coroutines resume, whereas Unity resumes yield-null coroutines after Update and
            // before animation and LateUpdate.
            foreach (MonoBehaviour mb in LiveBehaviours().Where(b => !b.started).ToList())
                if (Alive(mb)) { mb.started = true; Invoke(mb, "Start"); }
            foreach (MonoBehaviour mb in LiveBehaviours().Where(b => b.started).ToList())
                if (Alive(mb)) Invoke(mb, "Update");
            foreach (Animator a in Object.FindObjectsOfType<Animator>()) if (a.enabled) a.Tick();
            RunCoroutines();
            guiDrawn.Clear();
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
                if (Alive(mb)) Invoke(mb, "OnGUI");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames of dt until done() or the game time limit; sleeps a little each frame so real I/O can finish.</summary>
        public static bool RunUntil(Func<bool> done, float seconds, float dt = 1f / 30f, int sleepMs = 2)
        {
            float end = Time.time + seconds;
            while (!done())
            {
                if (Time.time >= end || QuitRequested) return done();
                Frame(dt);
                if (sleepMs > 0) System.Threading.Thread.Sleep(sleepMs);
            }
            return true;
        }

        public static void RunFor(float seconds, float dt = 1f / 30f, int sleepMs = 2) { RunUntil(() => false, seconds, dt, sleepMs); }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static IEnumerable<GameObject> SceneObjects() { return allObjects.Where(g => !g.destroyed); }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => !b.destroyed && b.enabled && b.awoken);
        }

        /// <summary>A live object by name, active or not.</summary>
        public static GameObject FindAny(string name) { return SceneObjects().FirstOrDefault(g => g.name == name); }

        // ---- lifecycle ----
        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
                if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                if (t != go.transform && !t.gameObject.activeSelf) continue;
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active)
                    {
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Invoke(mb, "OnEnable");
                    }
                    else if (mb.awoken && mb.enabled)
                    {
                        Invoke(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void WakeTree(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (Transform t in root.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToList()) Wake(c);
        }

        static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
                ActiveScene = name;
                // An unregistered name still becomes the active scene, with the old root objects
                // already destroyed and RaiseLoaded still called. Unity refuses to load a scene
                // that is not in the build and logs an error instead.
                if (scenes.TryGetValue(name, out Action build)) build();
                SceneManagement.SceneManager.RaiseLoaded(name);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                }
                go.transform.parentRef?.children.Remove(go.transform);
                allObjects.RemoveAll(g => g.destroyed);
            }
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken && !c.go.isAsset)
            {
                if (mb.enabled && c.go.activeInHierarchy) Invoke(mb, "OnDisable");
                Invoke(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        // ---- messages ----
        /// <summary>Calls the message method of that name on the most derived type that declares it, whatever its access.</summary>
        internal static bool Invoke(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return false;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Write("exception: ", e);
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Sends OnApplicationFocus / OnApplicationPause / OnApplicationQuit to every live behaviour.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours().ToList()) if (!mb.destroyed) Invoke(mb, message, args);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Report(e); return; }
            object y = co.routine.Current;
            co.waitFor = y;
            co.yieldedFrame = Time.frameCount;
            if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (y is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case null: return Time.frameCount > co.yieldedFrame;
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
                case Coroutine inner: return inner.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                // Any other yielded object resumes on the next frame. Unity gives types such as
                // WaitForEndOfFrame, WaitForFixedUpdate and CustomYieldInstruction their own
                // timing.
                default: return Time.frameCount > co.yieldedFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (!co.owner.gameObject.activeInHierarchy) continue;
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- screen ----
        /// <summary>What a person would see: texts of active objects whose scales are not zero, then what GUI drew.</summary>
        public static List<string> ScreenTexts()
        {
            var list = new List<string>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                var text = go.GetComponent<UI.Text>();
                if (text == null || !text.enabled || string.IsNullOrEmpty(text.text)) continue;
                bool visible = true;
                for (Transform t = go.transform; t != null; t = t.parent)
                    if (t.localScale.x == 0 || t.localScale.y == 0) { visible = false; break; }
                if (visible) list.Add(text.text);
            }
            list.AddRange(guiDrawn);
            return list;
        }
    }
}
