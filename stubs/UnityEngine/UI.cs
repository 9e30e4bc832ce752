// Stand-in for UnityEngine.UI (Text, Image, Button), UnityEngine.Events (UnityEvent), UnityEngine.EventSystems
// (EventSystem) and the immediate-mode GUI, which records what it draws for the screen list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }
        internal void AddPersistent(Object target, string method) { persistentCalls.Add(new PersistentCall { target = target, methodName = method }); }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try { m?.Invoke(call.target, null); }
                catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
            }
            foreach (UnityAction a in (listeners ?? new List<UnityAction>()).ToArray())
            {
                try { a(); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports whether the pointer is over a UI
        /// object, so UI never blocks world clicks here.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        /// <summary>
        /// Characters times font size here, unlike Unity, which measures with the font: "abc" at 14
        /// gives 42.
        /// </summary>
        public float preferredWidth { get { return (text ?? "").Length * fontSize; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : EventSystems.UIBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { alignment = other.alignment; fontSize = other.fontSize; }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static void Box(Rect position, string text, GUIStyle style) { Draw(text); }
        public static void Label(Rect position, string text) { Draw(text); }
        static void Draw(string text) { if (!string.IsNullOrEmpty(text)) EngineHost.guiDrawn.Add(text); }
    }
}
