// Stand-in for DOTween (not DOTween): colour tweens of uGUI graphics on scaled time, driven by the
// player loop, with OnComplete. See README.md.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal Graphic target;
        internal Color from, to;
        internal float duration, elapsed;
        internal Action onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Tweener t = new Tweener { target = target, from = target.color, to = endValue, duration = duration };
            DOTween.tweens.Add(t);
            return t;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>Moves every tween on by the scaled seconds of a frame; a tween whose target is destroyed is dropped.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float progress = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.target.color = Color.Lerp(t.from, t.to, progress);
                if (progress < 1) continue;
                tweens.Remove(t);
                if (t.onComplete != null) t.onComplete();
            }
        }
    }
}
