// A small working replacement of the DG.Tweening library: the shortcuts and settings the game's
// scripts call, driven each frame by a hidden object on scaled delta time. The start value is read
// when a tween starts (after its delay); OnComplete runs after the last loop; a tween whose target
// was destroyed is dropped. Sequences, paths and the rest of the library are left out.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InCubic, InBack, OutBack, OutElastic, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started, paused, killed;
        internal int bornFrame;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float eased);

        // Moves the tween on by dt seconds; true once it is over.
        internal bool Step(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object && (UnityEngine.Object)target == null) return true;
            if (paused || Time.frameCount <= bornFrame) return false;
            elapsed += dt;
            if (elapsed + 1e-5f < delay) return false;
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (killed) return true;
            }
            float t = elapsed - delay;
            bool done = loops >= 0 && t + 1e-5f >= duration * loops;
            int loop;
            float p;
            if (done)
            {
                loop = Math.Max(loops - 1, 0);
                p = 1;
            }
            else
            {
                loop = duration > 0 ? (int)(t / duration) : 0;
                p = duration > 0 ? (t - loop * duration) / duration : 1;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            Apply(Eases.Evaluate(ease, p));
            if (onUpdate != null) onUpdate();
            if (done && !killed)
            {
                killed = true;
                if (onComplete != null) onComplete();
            }
            return done;
        }
    }

    // A tween of up to three numbers, read and written through the target's getter and setter.
    public class Tweener : Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 startValue, endValue;
        // Shakes and punches: an offset from the start value at a time 0..1.
        internal Func<float, Vector3> offset;

        internal override void Startup()
        {
            startValue = getter();
            if (relative) endValue = startValue + endValue;
        }
        internal override void Apply(float eased)
        {
            if (offset != null) { setter(startValue + offset(eased)); return; }
            setter(startValue + (endValue - startValue) * eased);
        }
    }

    public static class DOTween
    {
        public static void PauseAll() { foreach (Tween t in TweenManager.All()) t.paused = true; }
        public static void PlayAll() { foreach (Tween t in TweenManager.All()) t.paused = false; }
    }

    // The hidden object that moves every tween once a frame.
    public class TweenManager : MonoBehaviour
    {
        static TweenManager own;
        List<Tween> tweens = new List<Tween>();

        static TweenManager instance
        {
            get
            {
                if (own == null)
                {
                    GameObject go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    own = go.AddComponent<TweenManager>();
                }
                return own;
            }
        }

        internal static List<Tween> All() { return own == null ? new List<Tween>() : new List<Tween>(own.tweens); }

        internal static T Add<T>(T t, object target, float duration) where T : Tween
        {
            t.target = target;
            t.duration = duration;
            t.bornFrame = Time.frameCount;
            instance.tweens.Add(t);
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in All())
            {
                if (t.killed || (target != null && !ReferenceEquals(t.target, target))) continue;
                n++;
                // Only a tween that has started gets its end value and OnComplete here, and one
                // still in its delay is just dropped; DOTween's complete also sends such a tween
                // to its end.
                if (complete && t.started)
                {
                    t.Apply(Eases.Evaluate(t.ease, t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? 0 : 1));
                    t.killed = true;
                    if (t.onComplete != null) t.onComplete();
                }
                t.killed = true;
            }
            return n;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                bool over;
                try { over = t.Step(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); over = true; }
                if (over) tweens.Remove(t);
            }
        }
    }

    static class Eases
    {
        internal static float Evaluate(Ease e, float p)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InQuad: return p * p;
                case Ease.InCubic: return p * p * p;
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: { float q = p - 1; return q * q * ((s + 1) * q + s) + 1; }
                case Ease.OutElastic:
                    if (p <= 0 || p >= 1) return p <= 0 ? 0 : 1;
                    return (float)(Math.Pow(2, -10 * p) * Math.Sin((p - 0.075) * 2 * Math.PI / 0.3) + 1);
                case Ease.OutQuad: return 1 - (1 - p) * (1 - p);
            }
            // OutBounce
            if (p < 1 / 2.75f) return 7.5625f * p * p;
            if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
            if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
            p -= 2.625f / 2.75f;
            return 7.5625f * p * p + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return TweenManager.Add(new Tweener { getter = getter, setter = setter, endValue = end }, target, duration);
        }

        /// <summary>
        /// snapping is ignored by this and every other shortcut here, whereas DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            return To(t, () => t.position, v => t.position = v, end, duration);
        }
        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            return To(t, () => new Vector3(t.position.x, 0, 0), v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(end, 0, 0), duration);
        }
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return To(t, () => new Vector3(t.position.y, 0, 0), v => t.position = new Vector3(t.position.x, v.x, t.position.z), new Vector3(end, 0, 0), duration);
        }
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            return To(t, () => new Vector3(t.localPosition.x, 0, 0), v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(end, 0, 0), duration);
        }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return To(t, () => new Vector3(t.localPosition.y, 0, 0), v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z), new Vector3(end, 0, 0), duration);
        }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, end, duration);
        }
        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return DOScale(t, new Vector3(end, end, end), duration);
        }
        public static Tweener DOScaleX(this Transform t, float end, float duration)
        {
            return To(t, () => new Vector3(t.localScale.x, 0, 0), v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), new Vector3(end, 0, 0), duration);
        }
        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return To(t, () => new Vector3(t.localScale.y, 0, 0), v => t.localScale = new Vector3(t.localScale.x, v.x, t.localScale.z), new Vector3(end, 0, 0), duration);
        }
        // Only z turns in 2D. Fast takes the shortest way to the angle; LocalAxisAdd adds the angle.
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener tw = To(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration);
            if (mode == RotateMode.LocalAxisAdd) tw.relative = true;
            else
                tw.getter = () =>
                {
                    Vector3 e = t.eulerAngles;
                    if (!tw.relative) e.z = end.z - (float)((end.z - e.z) % 360 + 540) % 360 + 180;
                    return e;
                };
            return tw;
        }
        /// <summary>
        /// Tweens the world position and ignores vibrato and randomness, drawing a fresh random x
        /// and y offset every frame, while DOTween shakes the local position and uses vibrato and
        /// randomness to shape the motion.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Tweener tw = To(t, () => t.position, v => t.position = v, Vector3.zero, duration);
            tw.ease = Ease.Linear;
            tw.offset = p => Shake(p, strength, vibrato, fadeOut);
            return tw;
        }
        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOShakePosition(c.transform, duration, strength, vibrato, randomness, false, fadeOut);
        }
        static Vector3 Shake(float p, float strength, int vibrato, bool fadeOut)
        {
            if (p >= 1) return Vector3.zero;
            float a = strength * (fadeOut ? 1 - p : 1);
            return new Vector3(UnityEngine.Random.Range(-a, a), UnityEngine.Random.Range(-a, a), 0);
        }
        /// <summary>
        /// Tweens the world position and ignores elasticity, whereas DOTween punches the local
        /// position and uses elasticity for how far it swings back past the start.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            Tweener tw = To(t, () => t.position, v => t.position = v, Vector3.zero, duration);
            tw.ease = Ease.Linear;
            tw.offset = p => punch * ((1 - p) * (float)Math.Sin(p * Math.PI * vibrato));
            return tw;
        }

        static Tweener Fade(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return To(target, () => new Vector3(get().a, 0, 0), v => { Color c = get(); c.a = v.x; set(c); }, new Vector3(end, 0, 0), duration);
        }
        public static Tweener DOFade(this Graphic g, float end, float duration) { return Fade(g, () => g.color, c => g.color = c, end, duration); }
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) { return Fade(r, () => r.color, c => r.color = c, end, duration); }
        public static Tweener DOFade(this Material m, float end, float duration) { return Fade(m, () => m.color, c => m.color = c, end, duration); }

        public static int DOKill(this Component target, bool complete = false) { return TweenManager.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return TweenManager.Kill(target, complete); }
    }
}
