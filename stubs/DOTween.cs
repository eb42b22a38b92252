// Small working replacement for the DOTween tweening library (DG.Tweening), which no package
// registry serves. Written from its callers in src/: only the members they use. Tweens really
// move their values on the engine stand-in's frame loop: the start value is taken when a tween
// starts (after its delay), then eased to the end value; loops, sequences, callbacks, shakes and
// punches work as the callers expect.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, InBack, InOutQuad, InOutSine, OutBack, OutCirc, OutElastic, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal bool playing = true;
        internal bool started;
        internal bool killed;
        internal float elapsed;
        internal int doneLoops;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete;

        /// <summary>One loop's length, and the whole length (delay and loops included).</summary>
        internal virtual float LoopLength => duration;
        internal float Length => delay + LoopLength * Math.Max(loops, 1);

        protected abstract void Startup();
        protected abstract void Apply(float loopTime, bool backwards);
        internal virtual void Rewind() { }

        /// <summary>Moves the tween on by dt seconds of its own time.</summary>
        internal void Advance(float dt)
        {
            if (killed || !playing)
            {
                return;
            }
            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                // OnPlay fires only this once in this stub, unlike DOTween, which fires it again
                // each time a paused tween is played.
                onPlay?.Invoke();
                if (killed)
                {
                    return;
                }
            }
            float t = elapsed - delay;
            float length = LoopLength;
            while (loops < 0 || doneLoops < loops)
            {
                if (length > 0 && t < (doneLoops + 1) * length)
                {
                    Apply(t - doneLoops * length, loopType == LoopType.Yoyo && doneLoops % 2 == 1);
                    onUpdate?.Invoke();
                    return;
                }
                Apply(length, loopType == LoopType.Yoyo && doneLoops % 2 == 1);
                doneLoops++;
                onUpdate?.Invoke();
                onStepComplete?.Invoke();
                if (killed)
                {
                    return;
                }
                if (loops < 0 || doneLoops < loops)
                {
                    Rewind();
                    if (length <= 0)
                    {
                        return;
                    }
                }
            }
            killed = true;
            onComplete?.Invoke();
        }

        internal void Reset()
        {
            elapsed = 0;
            doneLoops = 0;
            killed = false;
            Rewind();
        }
    }

    /// <summary>A tween of one value: its setup takes the start value and hands back how to set
    /// the value at an eased progress (0 at the start, 1 at the end).</summary>
    public class Tweener : Tween
    {
        internal Func<Action<float>> setup;
        private Action<float> set;

        protected override void Startup() => set = setup();

        protected override void Apply(float loopTime, bool backwards)
        {
            float p = duration <= 0 ? 1 : loopTime / duration;
            set(Eases.Evaluate(ease, backwards ? 1 - p : p));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> tweens = new List<(float, Tween)>();
        private readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        private float end;
        private readonly HashSet<int> fired = new HashSet<int>();

        public Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float LoopLength => end;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            tweens.Add((end, t));
            end += t.Length;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            end += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add((end, callback));
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add((atPosition, callback));
            end = Math.Max(end, atPosition);
            return this;
        }

        /// <summary>A sequence's delay is an interval before its content, so it comes again on
        /// each loop.</summary>
        internal void Prepend(float interval)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i] = (tweens[i].at + interval, tweens[i].tween);
            }
            for (int i = 0; i < callbacks.Count; i++)
            {
                callbacks[i] = (callbacks[i].at + interval, callbacks[i].callback);
            }
            end += interval;
        }

        protected override void Startup() { }

        protected override void Apply(float loopTime, bool backwards)
        {
            if (ease != Ease.Linear && end > 0)
            {
                loopTime = Eases.Evaluate(ease, loopTime / end) * end;
            }
            foreach (var (at, tween) in tweens.ToArray())
            {
                if (loopTime >= at && !tween.killed)
                {
                    tween.Advance(loopTime - at - tween.elapsed);
                }
            }
            for (int i = 0; i < callbacks.Count; i++)
            {
                if (loopTime >= callbacks[i].at && fired.Add(i))
                {
                    callbacks[i].callback();
                }
            }
        }

        internal override void Rewind()
        {
            fired.Clear();
            foreach (var (_, tween) in tweens)
            {
                tween.Reset();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Make(null, duration, () =>
            {
                int from = getter();
                return p => setter((int)Math.Round(from + (endValue - from) * p));
            });

        public static int KillAll()
        {
            int count = tweens.Count;
            foreach (var t in tweens)
            {
                t.killed = true;
            }
            tweens.Clear();
            return count;
        }

        internal static Tweener Make(object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (var t in tweens)
            {
                if (ReferenceEquals(t.target, target) && !t.killed)
                {
                    t.killed = true;
                    count++;
                }
            }
            return count;
        }

        /// <summary>Called by the engine stand-in's frame loop once a frame.</summary>
        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    internal static class Eases
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * (2.70158f * t - 1.70158f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.OutBack:
                    return 1 + 2.70158f * (float)Math.Pow(t - 1, 3) + 1.70158f * (float)Math.Pow(t - 1, 2);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - Math.Pow(t - 1, 2));
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>A shake or punch: swings about the start value and settles back on it.</summary>
        public static float Wobble(float p, int vibrato) => (float)Math.Sin(p * Math.Max(vibrato, 1) * Math.PI) * (1 - p);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t is Sequence s)
            {
                s.Prepend(delay);
            }
            else
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween =>
            Set(t, x =>
            {
                x.loops = loops;
                x.loopType = loopType;
            });

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Set(t, x => x.ease = ease);

        /// <summary>true: the tween runs on unscaled time, unslowed by Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => Set(t, x => x.unscaled = isIndependentUpdate);

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onStart = action);

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onPlay = action);

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onUpdate = action);

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onStepComplete = action);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onComplete = action);

        public static T Pause<T>(this T t) where T : Tween => Set(t, x => x.playing = false);

        public static T Play<T>(this T t) where T : Tween => Set(t, x => x.playing = true);

        public static void Kill(this Tween t) => t.killed = true;

        private static T Set<T>(T t, Action<Tween> set) where T : Tween
        {
            set(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end) =>
            DOTween.Make(target, duration, () =>
            {
                float from = get();
                return p => set(from + (end - from) * p);
            });

        private static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            DOTween.Make(target, duration, () =>
            {
                Vector3 from = get();
                return p => set(Vector3.LerpUnclamped(from, end, p));
            });

        /// <summary>
        /// Every shake here uses this swing. randomness, fadeOut and snapping are ignored, and all
        /// axes move together along one sine, unlike DOTween, whose shakes pick random directions.
        /// </summary>
        private static Tweener Wobble(object target, float duration, int vibrato, Func<Vector3> get, Action<Vector3> set, Vector3 strength) =>
            DOTween.Make(target, duration, () =>
            {
                Vector3 from = get();
                return p => set(from + strength * Eases.Wobble(p, vibrato));
            }).SetEase(Ease.Linear);

        /// <summary>
        /// complete is ignored here, so the tweens stop where they are, unlike DOTween, which with
        /// true first moves them to their end.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), endValue);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), endValue);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), endValue);

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localPosition.z, v => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v), endValue);

        /// <summary>Moves along an arc: straight to the end, lifted by jumpPower at each hop's top.
        /// As in DOTween, a sequence.</summary>
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var jump = DOTween.Make(t, duration, () =>
            {
                Vector3 from = t.position;
                return p =>
                {
                    float hop = p * Math.Max(numJumps, 1) % 1;
                    t.position = Vector3.LerpUnclamped(from, endValue, p) + new Vector3(0, jumpPower * 4 * hop * (1 - hop), 0);
                };
            }).SetEase(Ease.Linear);
            var s = DOTween.Sequence().Append(jump);
            s.target = t;
            return s;
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, Vector3.one * endValue);

        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), endValue);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue);

        public static Tweener DOScaleZ(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localScale.z, v => t.localScale = new Vector3(t.localScale.x, t.localScale.y, v), endValue);

        /// <summary>
        /// Euler angles are blended one component at a time, unlike DOTween's default mode, which
        /// takes the shortest way round. For example, 350 to 10 sweeps 340 degrees here, where
        /// DOTween turns 20.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue);

        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut) =>
            Wobble(t, duration, vibrato, () => t.localScale, v => t.localScale = v, Vector3.one * strength);

        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) =>
            Wobble(t, duration, vibrato, () => t.localPosition, v => t.localPosition = v, Vector3.one * strength);

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato) =>
            Wobble(t, duration, vibrato, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), punch);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) =>
            Float(t, duration, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), endValue);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) =>
            Float(t, duration, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), endValue);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            Float(c, duration, () => c.orthographicSize, v => c.orthographicSize = v, endValue);

        public static Tweener DOShakeRotation(this Camera c, float duration, float strength, int vibrato, float randomness, bool fadeOut) =>
            Wobble(c.transform, duration, vibrato, () => c.transform.rotation.eulerAngles, v => c.transform.rotation = Quaternion.Euler(v), Vector3.one * strength);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Float(g, duration, () => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), endValue);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            DOTween.Make(g, duration, () =>
            {
                Color from = g.color;
                return p => g.color = Color.LerpUnclamped(from, endValue, p);
            });

        public static Tweener DOFillAmount(this Image i, float endValue, float duration) =>
            Float(i, duration, () => i.fillAmount, v => i.fillAmount = v, endValue);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Float(g, duration, () => g.alpha, v => g.alpha = v, endValue);

        public static Tweener DOFade(this AudioSource s, float endValue, float duration) =>
            Float(s, duration, () => s.volume, v => s.volume = v, endValue);

        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) =>
            Float(m, duration, () => m.GetFloat(property), v => m.SetFloat(property, v), endValue);

        public static Tweener DOFade(this Material m, float endValue, string property, float duration) =>
            Float(m, duration, () => m.GetColor(property).a, v =>
            {
                var c = m.GetColor(property);
                c.a = v;
                m.SetColor(property, c);
            }, endValue);

        public static Tweener DOColor(this Material m, Color endValue, float duration) =>
            DOTween.Make(m, duration, () =>
            {
                Color from = m.color;
                return p => m.color = Color.LerpUnclamped(from, endValue, p);
            });
    }
}
