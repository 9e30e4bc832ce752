// Stand-in for Unity's input, cameras, physics raycasts, renderers, animation, audio, scenes and the Android bridge.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool mouseDown;
        static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host: a mouse click at a screen point during the next frame.</summary>
        public static void QueueClick(Vector2 screenPoint) { mouseDown = true; mousePosition = screenPoint; }
        /// <summary>Host: a touch that begins at a screen point during the next frame.</summary>
        public static void QueueTouch(Vector2 screenPoint) { touches.Add(new Touch { fingerId = touches.Count, position = screenPoint, phase = TouchPhase.Began }); }

        /// <summary>
        /// Only button 0 can ever be down here, unlike Unity, which also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        internal static void EndFrame() { mouseDown = false; touches.Clear(); }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Takes the first enabled camera with no tag check, unlike Unity, which requires the
        /// MainCamera tag.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * t * aspect, (2 * pos.y / Screen.height - 1) * t, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((l.x / (l.z * t * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * t) + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Any collider other than a box is never hit in this stub, unlike Unity, where every
        /// collider shape takes part in raycasts.
        /// </summary>
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Hit(Ray ray, out float distance)
        {
            // The ray in the box's own frame, against the slabs of its scaled half size.
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 o = inv * (ray.origin - transform.TransformPoint(center)), d = inv * ray.direction;
            float near = float.MinValue, far = float.MaxValue;
            distance = 0;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near > far || far < 0) return false;
            // A ray that starts inside the box hits it at distance 0 here: from the centre, near
            // is negative and far positive, so the distance is clamped to 0. Unity's raycasts do
            // not report colliders that the ray starts inside.
            distance = Math.Max(near, 0);
            return true;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.Hit(ray, out float d) || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hitInfo.collider != null;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };
    }
    public class SkinnedMeshRenderer : Renderer { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        public bool IsName(string n) { return name == n; }
    }

    /// <summary>A state of the stand-in's controller: its behaviours (by type name), length, and an optional next state taken at its end.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public string next;
        public List<string> behaviours = new List<string>();
    }

    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public string defaultState;
        readonly Dictionary<string, List<StateMachineBehaviour>> attached = new Dictionary<string, List<StateMachineBehaviour>>();
        string current;
        float enteredAt;

        /// <summary>Host: attaches a behaviour to a state.</summary>
        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!attached.TryGetValue(state, out var list)) attached[state] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }

        AnimatorState State(string n) { return states.FirstOrDefault(s => s.name == n); }

        public void Play(string stateName)
        {
            current = stateName;
            enteredAt = Time.time;
            AnimatorState st = State(stateName);
            if (st != null)
                foreach (string typeName in st.behaviours)
                    if (!attached.TryGetValue(stateName, out var l) || !l.Any(b => b.GetType().Name == typeName))
                        AddStateBehaviour(stateName, (StateMachineBehaviour)Activator.CreateInstance(PrefabLoader.FindAny(typeName)));
            if (!attached.TryGetValue(stateName, out var list)) return;
            foreach (StateMachineBehaviour b in list.ToArray())
            {
                try { b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = State(current)?.length ?? 1f;
            return new AnimatorStateInfo { name = current, normalizedTime = current == null ? 0 : (Time.time - enteredAt) / length };
        }

        internal void Tick()
        {
            if (current == null && defaultState != null) { Play(defaultState); return; }
            AnimatorState st = State(current);
            if (st?.next != null && GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) Play(st.next);
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Animation : Behaviour
    {
        /// <summary>The clips played, in order (the last is the one playing).</summary>
        public List<string> played = new List<string>();
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        /// <summary>
        /// Records any name, ignores the mode and returns true, unlike Unity, which returns false
        /// for a clip the component doesn't have.
        /// </summary>
        public bool Play(string animation, PlayMode mode) { played.Add(animation); return true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); } }
        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay) { playing = true; startedAt = Time.time + delay; }
        public void Stop() { playing = false; }
    }

    public class AndroidJavaObject
    {
        internal object target;
        internal AndroidJavaObject(object target) { this.target = target; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Convert.ChangeType(Invoke(methodName, args), typeof(T)); }

        object Invoke(string methodName, object[] args)
        {
            if (target == null) throw new Exception("AndroidJavaException: no activity registered");
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) : base((object)null) { this.className = className; }
        public T GetStatic<T>(string fieldName)
        {
            // Only UnityPlayer.currentActivity is served, wrapping EngineHost.AndroidActivity; any
            // other static field throws, unlike Unity, where GetStatic reads the actual Java
            // field.
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject(EngineHost.AndroidActivity);
            throw new Exception("AndroidJavaException: no static field " + className + "." + fieldName);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Loads at the end of the frame: destroys every root not kept by DontDestroyOnLoad, runs the host's builder.</summary>
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
        internal static void RaiseLoaded(string name)
        {
            try { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
            catch (Exception e) { EngineHost.Report(e); }
        }
        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
