// Stand-in for the tween library (DG.Tweening): tweens and sequences that really play, frame by
// frame, advanced by a behaviour that the library creates for itself. A tween takes its start
// value when it starts and eases out-quad; a sequence runs its own time linearly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative;
        internal bool started;
        internal float elapsed;

        internal abstract float CycleDuration();

        internal abstract void Startup();

        /// <summary>
        /// Sets the tween to where it stands at p (0 to 1) of one cycle.
        /// </summary>
        internal abstract void Apply(float p);

        internal float FullDuration() => loops < 0 ? float.PositiveInfinity : CycleDuration() * loops;

        /// <summary>
        /// Sets the tween to time t from its start; returns whether it has completed.
        /// </summary>
        internal bool Goto(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float d = CycleDuration();
            bool complete = t >= FullDuration();
            int loop;
            float p;
            if (complete || d <= 0)
            {
                loop = Math.Max(loops, 1) - 1;
                p = 1;
            }
            else
            {
                loop = (int)(t / d);
                p = (t - loop * d) / d;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1 - p;
            }
            Apply(p);
            return complete;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 endValue;
        private readonly bool[] axes;
        private readonly bool angles;
        private readonly float duration;
        private Vector3 from;
        private Vector3 to;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool[] axes, bool angles = false)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.axes = axes;
            this.angles = angles;
            DOTween.Add(this);
        }

        internal override float CycleDuration() => duration;

        internal override void Startup()
        {
            from = getter();
            to = from;
            for (int i = 0; i < 3; i++)
            {
                if (axes[i])
                {
                    to[i] = relative ? from[i] + endValue[i] : endValue[i];
                    if (angles)
                    {
                        // The shortest way round
                        float delta = (to[i] - from[i]) % 360f;
                        to[i] = from[i] + (delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta);
                    }
                }
            }
        }

        internal override void Apply(float p)
        {
            float eased = p * (2 - p);
            Vector3 value = getter();
            for (int i = 0; i < 3; i++)
            {
                if (axes[i])
                {
                    value[i] = from[i] + (to[i] - from[i]) * eased;
                }
            }
            setter(value);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private float lastAt;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        internal override float CycleDuration()
        {
            float d = 0;
            foreach ((float at, Tween tween) in items)
            {
                d = Math.Max(d, at + tween.FullDuration());
            }
            return d;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float p)
        {
            float t = p * CycleDuration();
            foreach ((float at, Tween tween) in items)
            {
                if (t >= at || tween.started)
                {
                    tween.Goto(Math.Max(0, t - at));
                }
            }
        }

        public Sequence Append(Tween t) => Insert(CycleDuration(), t);

        public Sequence Join(Tween t) => Insert(lastAt, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            items.Add((atPosition, t));
            lastAt = atPosition;
            return this;
        }

        public float Duration() => FullDuration();
    }

    public static class DOTween
    {
        private static readonly List<Tween> playing = new List<Tween>();
        private static DOTweenComponent driver;

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            // All three arguments are ignored, and the call only makes sure the driver object
            // exists. DOTween's Init applies the recycling, safe mode and logging settings.
            Driver();
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(getter, setter, endValue, duration, new[] { true, true, true });
        }

        public static Sequence Sequence() => new Sequence();

        private static void Driver()
        {
            if (!driver)
            {
                playing.Clear();
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
        }

        internal static void Add(Tween t)
        {
            Driver();
            playing.Add(t);
        }

        internal static void Remove(Tween t) => playing.Remove(t);

        internal static void Update(float dt)
        {
            foreach (Tween t in playing.ToArray())
            {
                t.elapsed += dt;
                if (t.Goto(t.elapsed))
                {
                    playing.Remove(t);
                }
            }
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, endValue, duration, true, true, true);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, new Vector3(endValue, 0, 0), duration, true, false, false);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, new Vector3(0, endValue, 0), duration, false, true, false);
        }

        private static Tweener Move(Transform target, Vector3 endValue, float duration, bool x, bool y, bool z)
        {
            return new Tweener(() => target.position, v => target.position = v, endValue, duration, new[] { x, y, z });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(() => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, new[] { true, true, true }, true);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(() => target.localScale, v => target.localScale = v, new Vector3(0, endValue, 0), duration, new[] { false, true, false });
        }
    }
}
