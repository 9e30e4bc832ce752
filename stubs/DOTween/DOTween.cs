// Stands in for DOTween (DG.Tweening): transform tweens advanced every frame by a hidden "[DOTween]" object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InOutBack }

    public enum AxisConstraint { None, X, Y, Z }

    /// <summary>One running tween: applies the eased progress to its target each frame until its duration is over.</summary>
    public class Tweener
    {
        readonly Transform target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        Ease ease = Ease.OutQuad;
        Action onComplete;

        internal Tweener(Transform target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            DOTweenComponent.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        public Tweener OnComplete(Action action) { onComplete = action; return this; }

        /// <summary>Advances by dt; returns false when the tween is over (finished or its target destroyed).</summary>
        internal bool Step(float dt)
        {
            if (target == null) return false;
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Min(elapsed / duration, 1f);
            apply(Evaluate(ease, t));
            if (t < 1f) return true;
            if (onComplete != null) onComplete();
            return false;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                default:
                    return t;
            }
        }
    }

    /// <summary>The "[DOTween]" object's behaviour: steps every live tween each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            // Also anew when the engine was reset, which destroys the old object.
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        void Update()
        {
            // A copy: completion callbacks may start new tweens, which begin on the next frame.
            foreach (var tween in tweens.ToArray())
                if (!tween.Step(Time.deltaTime))
                    tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration,
            AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Vector3 dir = towards - target.position;
            if (axisConstraint == AxisConstraint.X) dir.x = 0f;
            else if (axisConstraint == AxisConstraint.Y) dir.y = 0f;
            else if (axisConstraint == AxisConstraint.Z) dir.z = 0f;
            Quaternion from = target.rotation;
            Quaternion to = Quaternion.LookRotation(dir, up ?? Vector3.up);
            return new Tweener(target, duration, e => target.rotation = Quaternion.Slerp(from, to, e));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
            return new Tweener(target, duration, e => target.localRotation = Quaternion.Slerp(from, to, e));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = target.position.x;
            return new Tweener(target, duration, e =>
            {
                Vector3 p = target.position;
                p.x = Value(from, endValue, e, snapping);
                target.position = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = target.localPosition.y;
            return new Tweener(target, duration, e =>
            {
                Vector3 p = target.localPosition;
                p.y = Value(from, endValue, e, snapping);
                target.localPosition = p;
            });
        }

        static float Value(float from, float to, float e, bool snapping)
        {
            float v = from + (to - from) * e;
            return snapping ? Mathf.Round(v) : v;
        }
    }
}
