// Stand-in for DOTween (DG.Tweening): the tweens the project starts move their value over the
// simulated clock and call OnComplete at the end.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, OutBack }

    public class Tween
    {
        internal TweenCallback onComplete;
        internal Ease ease = Ease.Unset;
    }

    public class Tweener : Tween
    {
        internal static Tweener Run(float duration, Action<float> apply)
        {
            var t = new Tweener();
            float start = UnityEngine.Time.time;
            Engine.EveryFrame(() =>
            {
                float k = duration <= 0 ? 1 : Math.Min(1, (UnityEngine.Time.time - start) / duration);
                apply(k);
                if (k < 1) return true;
                t.onComplete?.Invoke();
                return false;
            });
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// The ease is kept but no tween reads it, so every tween here moves linearly; DOTween
        /// applies the ease, OutQuad by default.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k) { return a + (b - a) * k; }

        /// <summary>
        /// snapping is ignored by each shortcut here.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.position;
            return Tweener.Run(duration, k => target.position = Vector3.Lerp(from, endValue, k));
        }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 p = target.position;
            return Tweener.Run(duration, k => target.position = new Vector3(target.position.x, Lerp(p.y, endValue, k), target.position.z));
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 p = target.localPosition;
            return Tweener.Run(duration, k => target.localPosition = new Vector3(Lerp(p.x, endValue, k), target.localPosition.y, target.localPosition.z));
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 p = target.localPosition;
            return Tweener.Run(duration, k => target.localPosition = new Vector3(target.localPosition.x, Lerp(p.y, endValue, k), target.localPosition.z));
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 s = target.localScale;
            return Tweener.Run(duration, k => target.localScale = Vector3.Lerp(s, new Vector3(endValue, endValue, endValue), k));
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            Color c = target.color;
            return Tweener.Run(duration, k => target.color = new Color(c.r, c.g, c.b, c.a + (endValue - c.a) * k));
        }
    }
}
