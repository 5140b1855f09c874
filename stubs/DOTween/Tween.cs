// Stand-in for DOTween's Tweener and Ease (the DOTween asset is not available here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad
    }

    public sealed class Tweener
    {
        private static readonly List<Tweener> active = new List<Tweener>();

        internal bool isIndependentUpdate;
        private readonly Transform target;
        private readonly Vector3 end;
        private readonly float duration;
        private Vector3 start;
        private float elapsed;
        private bool started;

        static Tweener()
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

        internal Tweener(Transform target, Vector3 end, float duration)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
            active.Add(this);
        }

        internal static void Kill(Transform target)
        {
            active.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        private bool Advance()
        {
            if (!started)
            {
                started = true;
                start = target.localPosition;
            }

            elapsed += isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            // Always the out-quad curve t(2 - t), whatever ease was set, where DOTween applies the
            // chosen ease; at half the duration, t = 0.5 puts the target 75% along.
            target.localPosition = Vector3.Lerp(start, end, t * (2f - t));
            return t >= 1f;
        }
    }
}
