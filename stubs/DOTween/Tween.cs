// Stand-in for DOTween's Tween, Tweener and Ease (the DOTween asset is not available here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public abstract class Tween
    {
        private static readonly List<Tween> active = new List<Tween>();

        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal Object target;
        private readonly float duration;
        private float elapsed;
        private bool started;

        static Tween()
        {
            Host.AfterUpdate += () =>
            {
                foreach (var tween in active.ToArray())
                {
                    if (!tween.target || tween.Advance())
                    {
                        active.Remove(tween);
                    }
                }
            };
            Host.Resetting += active.Clear;
        }

        protected Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            active.Add(this);
        }

        internal static int Kill(Object target)
        {
            return active.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        private bool Advance()
        {
            if (!started)
            {
                started = true;
                Begin();
            }

            elapsed += isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            Apply(ease == Ease.OutQuad ? t * (2f - t) : t);
            return t >= 1f;
        }

        protected abstract void Begin();

        protected abstract void Apply(float progress);
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(Object target, float duration) : base(target, duration)
        {
        }
    }

    internal sealed class LocalMoveTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3 end;
        private Vector3 start;

        internal LocalMoveTweener(Transform transform, Vector3 end, float duration) : base(transform, duration)
        {
            this.transform = transform;
            this.end = end;
        }

        protected override void Begin()
        {
            start = transform.localPosition;
        }

        protected override void Apply(float progress)
        {
            transform.localPosition = Vector3.Lerp(start, end, progress);
        }
    }
}
