// Stands in for EasyAR's engine and builder (EasyAR.Engine, EasyAR.ARBuilder); the host plays the camera with SeeImage/LoseImage.
using System;
using UnityEngine;

namespace EasyAR
{
    public static class Engine
    {
        public static event Action<string> ExceptionEvent;

        public static bool Paused { get; private set; }

        public static void Pause() { Paused = true; }
        public static void Resume() { Paused = false; }
        public static void OnApplicationQuit() { Paused = false; Debug.Log("[EasyAR] stopped"); }

        internal static void RaiseException(string message)
        {
            if (ExceptionEvent != null) ExceptionEvent(message);
        }

        /// <summary>The camera sees the image: raises TargetFound on each live bound target of that name. False if none.</summary>
        public static bool SeeImage(string name) { return Raise(name, true); }

        /// <summary>The camera loses the image: raises TargetLost on each live bound target of that name. False if none.</summary>
        public static bool LoseImage(string name) { return Raise(name, false); }

        static bool Raise(string name, bool found)
        {
            if (Paused) { Debug.Log("[EasyAR] paused, the camera sees nothing"); return false; }
            bool any = false;
            foreach (var tracker in UnityEngine.Object.FindObjectsOfType<ImageTrackerBaseBehaviour>())
                foreach (var target in tracker.Targets.ToArray())
                {
                    if (target == null || !target.enabled || !target.gameObject.activeInHierarchy || !target.Matches(name)) continue;
                    any = true;
                    if (found) target.RaiseFound(); else target.RaiseLost();
                }
            return any;
        }
    }

    public class ARBuilder
    {
        static ARBuilder instance;
        public static ARBuilder Instance { get { return instance ?? (instance = new ARBuilder()); } }

        public string Key { get; private set; }
        public bool Initialized { get; private set; }

        public void InitializeEasyAR(string key)
        {
            Key = key;
            Initialized = !string.IsNullOrEmpty(key);
            if (!Initialized) Engine.RaiseException("EasyAR: invalid key");
        }

        public bool EasyBuild()
        {
            if (!Initialized) return false;
            Engine.Resume();
            Debug.Log("[EasyAR] started with key " + Key);
            return true;
        }
    }
}

namespace EasyAR.Info
{
    public static class Version
    {
        public const string Name = "EasyAR stand-in";
    }
}
