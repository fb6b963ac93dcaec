// Stand-in for DOTween (namespace DG.Tweening), not the library: no in-between values and no easing.
// A tween sets its end value on its target once its duration has passed on the engine stand-in's
// clock (UnityEngine.Engine.Step); a sequence plays its tweens one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutBack, InBack }

    public enum RotateMode { FastBeyond360 }

    public class Tween
    {
        internal float duration;
        internal Action finish;
        internal bool inSequence;

        public Tween SetEase(Ease ease) => this;
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> tweens = new List<Tween>();

        public Sequence Append(Tween tween)
        {
            tween.inSequence = true;
            tweens.Add(tween);
            return this;
        }

        public Sequence Play()
        {
            float delay = 0f;
            foreach (Tween tween in tweens)
            {
                delay += tween.duration;
                Engine.Schedule(delay, tween.finish);
            }
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            Play(duration, () => target.localScale = new Vector3(endValue, endValue, endValue));

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Play(duration, () => target.localPosition = endValue);

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Play(duration, () => target.localRotation = Quaternion.Euler(endValue.x, endValue.y, endValue.z));

        // A lone tween plays at once, as DOTween's do; one appended to a sequence plays in it instead.
        private static Tween Play(float duration, Action finish)
        {
            var tween = new Tween { duration = duration, finish = finish };
            Engine.Schedule(duration, () => { if (!tween.inSequence) finish(); });
            return tween;
        }
    }
}
