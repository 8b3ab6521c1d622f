// A small working replacement for DOTween (DG.Tweening): tweens that move a RectTransform's anchored
// position or a Graphic's alpha from where it is to the target over the duration, frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only OutBack exists here, while DOTween's Ease offers many curves.
    /// </summary>
    public enum Ease { OutBack }

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();

        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action<float> apply;
        internal Ease? ease;
        float elapsed;

        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        /// <summary>OutBack overshoots the target a little before it settles; the default eases out.</summary>
        float Curve(float t)
        {
            if (ease == null) return 1 - (1 - t) * (1 - t);
            const float overshoot = 1.70158f;
            return 1 + (overshoot + 1) * MathF.Pow(t - 1, 3) + overshoot * MathF.Pow(t - 1, 2);
        }

        internal static void StepAll(float deltaTime)
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.target == null)
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                tween.apply(tween.Curve(t));
                if (t >= 1) running.Remove(tween);
            }
        }

        internal static void KillAll() => running.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return new Tweener(target, duration, k => target.anchoredPosition = start + (endValue - start) * k);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return new Tweener(target, duration, k =>
            {
                Color color = target.color;
                color.a = start + (endValue - start) * k;
                target.color = color;
            });
        }

        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.ease = ease;
            return tween;
        }
    }
}
