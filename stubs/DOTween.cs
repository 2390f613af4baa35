// Stand-in for DOTween: tweens that change their targets over the frames of the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear, InBack }

    public enum LoopType { Yoyo }

    public enum PathType { Linear }

    public enum PathMode { Full3D }

    public class Tween
    {
        internal object target;
        float duration, delay, elapsed;
        int loops = 1;
        Ease ease;
        Func<Action<float>> begin;
        Action<float> apply;
        TweenCallback onUpdate, onComplete;
        bool killed;

        internal Tween(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.tweens.Add(this);
        }

        public Tween SetEase(Ease ease) => Set(() => this.ease = ease);
        public Tween SetDelay(float delay) => Set(() => this.delay = delay);
        /// <summary>
        /// The loop type is ignored and odd loops always run backwards, as with Yoyo; -1, which
        /// DOTween treats as endless, makes the tween jump to its end value and complete on its
        /// first update.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType) => Set(() => this.loops = loops);
        public Tween OnUpdate(TweenCallback action) => Set(() => onUpdate = action);
        public Tween OnComplete(TweenCallback action) => Set(() => onComplete = action);

        Tween Set(Action set)
        {
            set();
            return this;
        }

        internal void Kill()
        {
            killed = true;
            DOTween.tweens.Remove(this);
        }

        internal void Update(float deltaTime)
        {
            if (killed || (elapsed += deltaTime) < delay)
                return;
            apply ??= begin();
            float time = Math.Min(elapsed - delay, duration * loops);
            int loop = Math.Min((int)(time / duration), loops - 1);
            float t = time / duration - loop;
            bool done = time >= duration * loops;
            if (done)
                DOTween.tweens.Remove(this);
            apply(Eased(loop % 2 == 1 ? 1 - t : t));
            onUpdate?.Invoke();
            if (done)
                onComplete?.Invoke();
        }

        float Eased(float t) => ease == Ease.Linear ? t : ease == Ease.InBack ? 2.70158f * t * t * t - 1.70158f * t * t : t * (2 - t);
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static void Init()
        {
        }

        public static void KillAll() => tweens.ToList().ForEach(t => t.Kill());

        internal static void Update(float deltaTime) => tweens.ToList().ForEach(t => Engine.Safe(() => t.Update(deltaTime)));
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) => new Tween(null, delay, () => t => { }).OnComplete(callback);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform transform, Vector3 endValue, float duration) => To(transform, duration, () => transform.position, v => transform.position = v, endValue);

        public static Tween DOScale(this Transform transform, Vector3 endValue, float duration) => To(transform, duration, () => transform.localScale, v => transform.localScale = v, endValue);

        /// <summary>
        /// Path type, mode and resolution are ignored: the tween moves along straight segments from
        /// the current position, each given an equal share of the time.
        /// </summary>
        public static Tween DOPath(this Transform transform, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution) => new Tween(transform, duration, () =>
        {
            Vector3[] points = path.Prepend(transform.position).ToArray();
            return t =>
            {
                float f = t * (points.Length - 1);
                int i = Math.Min((int)f, points.Length - 2);
                transform.position = points[i] + (points[i + 1] - points[i]) * (f - i);
            };
        });

        /// <summary>
        /// Vibrato and randomness are ignored: each update picks a new random x and y offset of up
        /// to strength, shrinking to zero when fadeOut is set.
        /// </summary>
        public static Tween DOShakeScale(this Transform transform, float duration, float strength, int vibrato, float randomness, bool fadeOut) => new Tween(transform, duration, () =>
        {
            Vector3 start = transform.localScale;
            return t => transform.localScale = t < 1 ? start + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * strength * (fadeOut ? 1 - t : 1) : start;
        });

        public static void DOKill(this Transform transform) => DOTween.tweens.Where(t => t.target == transform).ToList().ForEach(t => t.Kill());

        public static Tween DOFade(this SpriteRenderer target, float endValue, float duration) => Fade(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tween DOFade(this Text target, float endValue, float duration) => Fade(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tween DOFade(this Material target, float endValue, float duration) => Fade(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) => To(target, duration, () => target.alpha, a => target.alpha = a, endValue);

        static Tween Fade(object target, float duration, Func<Color> get, Action<Color> set, float endValue) => To(target, duration, () => get().a, a =>
        {
            Color c = get();
            c.a = a;
            set(c);
        }, endValue);

        static Tween To(object target, float duration, Func<float> get, Action<float> set, float endValue) => new Tween(target, duration, () =>
        {
            float start = get();
            return t => set(start + (endValue - start) * t);
        });

        static Tween To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue) => new Tween(target, duration, () =>
        {
            Vector3 start = get();
            return t => set(start + (endValue - start) * t);
        });
    }
}
