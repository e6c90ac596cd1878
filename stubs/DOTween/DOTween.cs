// Stands in for DOTween (DG.Tweening.DOTween): makes the tweens and advances every running one by Time.deltaTime at each EngineLoop.Tick.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only the To overloads and Sequence are public here; DOTween's Init, KillAll and global
    /// settings such as timeScale are absent from this stub.
    /// </summary>
    public class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static bool s_Hooked;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t), null);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)System.Math.Round(a + (b - a) * t)), null);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, Color.LerpUnclamped), null);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence { ease = Ease.Linear }, null);
        }

        internal static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target)
        {
            return Add(To(getter, setter, endValue, duration), target);
        }

        internal static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, object target)
        {
            return Add(To(getter, setter, endValue, duration), target);
        }

        internal static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, object target)
        {
            return Add(new TweenerCore<Vector2, Vector2, NoOptions>(getter, setter, endValue, duration, Vector2.LerpUnclamped), target);
        }

        internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
        {
            return Add(new TweenerCore<Vector3, Vector3, NoOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped), target);
        }

        private static T Add<T>(T tween, object target) where T : Tween
        {
            tween.target = target ?? tween.target;
            if (!s_Tweens.Contains(tween))
            {
                s_Tweens.Add(tween);
            }
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineLoop.Tick += Update;
                // The scene's tweens go with the scene.
                EngineLoop.Unloaded += s_Tweens.Clear;
            }
            return tween;
        }

        // Kills (optionally completing) or completes the running tweens of a target; answers how many.
        internal static int ForTarget(object target, System.Action<Tween> action)
        {
            int count = 0;
            foreach (var tween in s_Tweens.ToArray())
            {
                if (tween.active && !tween.nested && tween.target == target)
                {
                    action(tween);
                    count++;
                }
            }
            return count;
        }

        // A tween whose target object was destroyed is dropped, as DOTween's safe mode does.
        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var tween in s_Tweens.ToArray())
            {
                if (tween.target is Object obj && obj == null)
                {
                    tween.active = false;
                }
                if (tween.active && !tween.nested)
                {
                    // A tween that throws is dropped and the others go on, as DOTween's safe mode does.
                    try
                    {
                        tween.Goto(tween.position + dt);
                    }
                    catch (System.Exception e)
                    {
                        tween.active = false;
                        EngineLoop.Report(e);
                    }
                }
            }
            s_Tweens.RemoveAll(t => !t.active || t.nested);
        }
    }
}
