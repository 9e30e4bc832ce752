// Stands in for EasyAR's base behaviours (EasyAR.*BaseBehaviour, targets and image tracker).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EasyAR
{
    public enum StorageType { App, Assets, Absolute }

    public class Target
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
    }

    public class TargetAbstractBehaviour : MonoBehaviour
    {
        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;

        Target target;
        public Target Target { get { return target ?? (target = new Target()); } protected set { target = value; } }

        internal void RaiseFound() { if (TargetFound != null) TargetFound(this); }
        internal void RaiseLost() { if (TargetLost != null) TargetLost(this); }
    }

    public class ImageTargetBaseBehaviour : TargetAbstractBehaviour
    {
        static int nextId;
        string imagePath;
        byte[] image;

        protected virtual void Awake() { }

        /// <summary>Registers with the tracker; false when there is none.</summary>
        public bool Bind(ImageTrackerBaseBehaviour tracker)
        {
            if (tracker == null) return false;
            if (!tracker.Targets.Contains(this)) tracker.Targets.Add(this);
            return true;
        }

        /// <summary>Loads the target image; false (and an error) when the file is missing.</summary>
        public bool SetupWithImage(string path, StorageType storageType, string name, Vector2 size)
        {
            string full = storageType == StorageType.App ? Path.Combine(Application.persistentDataPath, path)
                : storageType == StorageType.Assets ? Path.Combine(Application.streamingAssetsPath, path) : path;
            if (string.IsNullOrEmpty(full) || !File.Exists(full))
            {
                Debug.LogError("[EasyAR] target image not found: " + full);
                return false;
            }
            image = File.ReadAllBytes(full);
            imagePath = full;
            Target = new Target { Id = ++nextId, Name = name };
            return true;
        }

        internal bool Matches(string name)
        {
            if (image == null || string.IsNullOrEmpty(name)) return false;
            return Target.Name == name || Path.GetFileNameWithoutExtension(Target.Name) == name
                || Path.GetFileNameWithoutExtension(imagePath) == name;
        }
    }

    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        public readonly List<ImageTargetBaseBehaviour> Targets = new List<ImageTargetBaseBehaviour>();
    }

    public class ObjectTargetBaseBehaviour : TargetAbstractBehaviour { }
    public class ARCameraBaseBehaviour : MonoBehaviour { }
    public class ARSceneBaseBehaviour : MonoBehaviour { }
    public class ARSceneTrackerBaseBehaviour : MonoBehaviour { }
    public class CameraDeviceBaseBehaviour : MonoBehaviour { }
    public class CloudRecognizerBaseBehaviour : MonoBehaviour { }
    public class ObjectTrackerBaseBehaviour : MonoBehaviour { }
    public class QRCodeScannerBaseBehaviour : MonoBehaviour { }
    public class RecorderBaseBehaviour : MonoBehaviour { }
    public class RealityPlaneBaseBehaviour : MonoBehaviour { }
    public class RenderCameraBaseBehaviour : MonoBehaviour { }
    public class VideoPlayerBaseBehaviour : MonoBehaviour { }
}
