// Stand-in for DOTween: move/scale/rotate/alpha tweens stepped by UnityEngine.EngineLoop.TweenStep.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only two eases exist in this stub, while DOTween defines many more. Any other value passed
    /// in plays as linear.
    /// </summary>
    public enum Ease { Linear = 1, InSine = 2 }
    /// <summary>
    /// DOTween also has Restart and Incremental. Here the default 0 is unnamed and simply replays
    /// forward each loop, like Restart.
    /// </summary>
    public enum LoopType { Yoyo = 1 }

    public abstract class Tween
    {
        internal object id;
        internal float delay, duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        /// <summary>
        /// Tweens default to Linear in this stub, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool started, killed;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal bool TargetGone { get { return !ReferenceEquals(target, null) && target == null; } }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                default: return t;
            }
        }

        void Show(float p)
        {
            bool back = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
            Apply(Eased(back ? 1f - p : p));
        }

        internal void Step(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
            }
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            while (elapsed >= duration)
            {
                Show(1f);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops) { Complete(); return; }
                if (duration <= 0f) { elapsed = 0f; return; }
                elapsed -= duration;
            }
            Show(elapsed / duration);
        }

        internal void Complete()
        {
            killed = true;
            if (onComplete != null) onComplete();
        }
    }

    public abstract class Tweener : Tween { }

    class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T> endFrom;
        T start, end;

        public ValueTweener(UnityEngine.Object target, Func<T> get, Action<T> set, Func<T, T> endFrom, Func<T, T, float, T> lerp, float duration)
        {
            this.target = target; this.get = get; this.set = set; this.endFrom = endFrom; this.lerp = lerp; this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Begin() { start = get(); end = endFrom(start); }
        internal override void Apply(float t) { set(lerp(start, end, t)); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Tweens advance only when EngineLoop.TweenStep fires, not from DOTween's own update
        /// component.
        /// </summary>
        static DOTween() { EngineLoop.TweenStep += Step; }

        internal static void Add(Tween t) { tweens.Add(t); }

        static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) t.killed = true;
                else t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !(Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))) continue;
                n++;
                t.killed = true;
                if (complete)
                {
                    if (!t.started) { t.started = true; t.Begin(); }
                    t.Apply(t.loopType == LoopType.Yoyo && t.loops > 0 && t.loops % 2 == 0 ? 0f : 1f);
                    t.Complete();
                }
            }
            tweens.RemoveAll(t => t.killed);
            return n;
        }

        public static void Clear() { tweens.Clear(); }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new ValueTweener<Color>(null, () => getter(), c => setter(c),
                s => new Color(s.r, s.g, s.b, endValue), Color.Lerp, duration);
        }

        internal static Tweener Vec(Transform t, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            return new ValueTweener<Vector3>(t, get, set, end, Vector3.LerpUnclamped, duration);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Vec(t, () => t.position, v => t.position = v, s => endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.Vec(t, () => t.localPosition, v => t.localPosition = v, s => new Vector3(endValue, s.y, s.z), duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.Vec(t, () => t.localPosition, v => t.localPosition = v, s => new Vector3(s.x, endValue, s.z), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Vec(t, () => t.localScale, v => t.localScale = v, s => endValue, duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Vec(t, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v),
                s => s + new Vector3(Turn(endValue.x - s.x), Turn(endValue.y - s.y), Turn(endValue.z - s.z)), duration);
        }

        static float Turn(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
