// Stand-in for DOTween's ShortcutExtensions and TweenSettingsExtensions (the DOTween asset is not available here).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOKill(this Transform target)
        {
            Tweener.Kill(target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            // The ease is ignored, unlike DOTween; every stub tween runs an out-quad curve.
            return t;
        }

        public static Tweener SetUpdate(this Tweener t, bool isIndependentUpdate)
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }
}
