// Stands in for DOTween's tweens (DG.Tweening Tween, Tweener, Sequence, Ease; DG.Tweening.Core TweenerCore): a tween moves its value along its eased timeline as the frames advance it, then calls OnComplete.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutSine,
        InQuad,
        OutQuad,
        InOutCubic,
        InQuart,
        OutQuart,
        InExpo,
        InBack,
        InOutBack,
    }

    public abstract class ABSSequentiable { }

    public abstract class Tween : ABSSequentiable
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float position;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal bool started;
        internal bool active = true;
        internal bool nested;
        internal TweenCallback onComplete;

        internal float Length { get { return delay + duration; } }

        // Reads the start values when the tween first leaves its delay.
        internal virtual void Startup() { }

        // Applies the state at the given time after the delay.
        internal abstract void Apply(float elapsed);

        // Moves the tween to a time of its own timeline; at its end it stops and calls OnComplete.
        internal void Goto(float time)
        {
            if (!active)
            {
                return;
            }
            // A hair short of the end counts as the end, so summed frame steps don't leave it open.
            position = time >= Length - 0.0001f ? Length : time;
            if (position < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            Apply(position - delay);
            if (position >= Length)
            {
                active = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        internal void DoKill(bool complete)
        {
            if (complete)
            {
                Goto(Length);
            }
            active = false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f;
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.InBack: return (c1 + 1) * t * t * t - c1 * t * t;
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (2 * t) * (2 * t) * ((c2 + 1) * 2 * t - c2) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> m_Items = new List<KeyValuePair<float, Tween>>();

        // Appending takes the tween out of the frame updates: the sequence moves it from then on.
        internal void Add(float at, Tween t)
        {
            t.nested = true;
            m_Items.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.Length);
        }

        internal override void Apply(float elapsed)
        {
            foreach (var item in m_Items)
            {
                if (elapsed >= item.Key)
                {
                    item.Value.Goto(elapsed - item.Key);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> m_Getter;
        private readonly DOSetter<T1> m_Setter;
        private readonly Func<T1, T1, float, T1> m_Lerp;
        private T1 m_Start;
        private T1 m_End;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = endValue;
            m_Lerp = lerp;
            this.duration = duration;
        }

        internal override void Startup()
        {
            m_Start = m_Getter();
            if (relative)
            {
                // start + end, through the unclamped lerp: twice the midpoint.
                m_End = m_Lerp(default(T1), m_Lerp(m_Start, m_End, 0.5f), 2f);
            }
        }

        internal override void Apply(float elapsed)
        {
            m_Setter(m_Lerp(m_Start, m_End, Evaluate(ease, duration > 0 ? Math.Min(1f, elapsed / duration) : 1f)));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }

    public struct ColorOptions { }

    public struct NoOptions { }
}
