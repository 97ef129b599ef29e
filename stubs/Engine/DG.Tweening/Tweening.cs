// Stand-in for the DOTween library (DG.Tweening): tweens that move their value over the frames of EngineLoop.Step (every ease is linear).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's ease values are declared here; DOTween itself has many more.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InOutQuad
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Delay;
        internal float m_Elapsed;
        internal int m_Loops = 1;
        internal int m_LoopsDone;
        internal Ease m_Ease;
        internal TweenCallback m_OnComplete;
        internal bool m_Killed;

        public void Kill(bool complete = false)
        {
            if (!m_Killed && complete && m_Loops != -1)
            {
                Apply(1f);
                m_OnComplete?.Invoke();
            }
            m_Killed = true;
        }

        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        private Func<Action<float>> m_Setup;
        private Action<float> m_Apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            m_Target = target;
            m_Duration = duration;
            m_Setup = setup;
        }

        internal override void Apply(float t)
        {
            m_Apply ??= m_Setup();
            m_Apply(t);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Step(float dt)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                try
                {
                    Advance(tween, dt);
                }
                catch (Exception e)
                {
                    tween.m_Killed = true;
                    Debug.LogException(e);
                }
            }
            s_Tweens.RemoveAll(t => t.m_Killed);
        }

        private static void Advance(Tween tween, float dt)
        {
            if (tween.m_Target is UnityEngine.Object o && !o)
            {
                tween.m_Killed = true;
            }
            float delay = Math.Min(dt, tween.m_Delay);
            tween.m_Delay -= delay;
            if (tween.m_Killed || tween.m_Delay > 0)
            {
                return;
            }
            tween.m_Elapsed += dt - delay;
            while (tween.m_Elapsed >= tween.m_Duration)
            {
                tween.Apply(1f);
                tween.m_LoopsDone++;
                if (tween.m_Loops != -1 && tween.m_LoopsDone >= tween.m_Loops)
                {
                    tween.m_Killed = true;
                    tween.m_OnComplete?.Invoke();
                    return;
                }
                if (tween.m_Duration <= 0 || tween.m_Killed)
                {
                    return;
                }
                tween.m_Elapsed -= tween.m_Duration;
            }
            tween.Apply(tween.m_Elapsed / tween.m_Duration);
        }

        internal static Tweener To<TV>(object target, float duration, Func<TV> getter, Action<TV> setter, Func<TV, TV> endOf, Func<TV, TV, float, TV> lerp)
        {
            Tweener tween = new Tweener(target, duration, () =>
            {
                TV start = getter();
                TV end = endOf(start);
                return t => setter(lerp(start, end, t));
            });
            s_Tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target, bool complete)
        {
            List<Tween> found = s_Tweens.FindAll(t => !t.m_Killed && ReferenceEquals(t.m_Target, target));
            found.ForEach(t => t.Kill(complete));
            return found.Count;
        }

        internal static void KillAll()
        {
            s_Tweens.ForEach(t => t.m_Killed = true);
            s_Tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Loop counts below -1 are kept as given, so they end the tween after its first cycle,
            // whereas DOTween turns them into -1, an endless loop.
            t.m_Loops = loops == 0 ? 1 : loops;
            return t;
        }

        /// <summary>
        /// The ease is stored but never read; DOTween shapes the progress with it and uses OutQuad
        /// when none is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return TweenManager.To(target, duration, () => target.localPosition, v => target.localPosition = v, s => new Vector3(s.x, endValue, s.z), Vector3.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenManager.To(target, duration, () => target.localScale, v => target.localScale = v, s => Vector3.one * endValue, Vector3.Lerp);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            bool add = mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd;
            // Euler angles are lerped straight from the current ones, so Fast does not take the
            // shortest route as in DOTween (350 to 10 degrees turns back through 340 degrees), and
            // WorldAxisAdd adds on local axes just like LocalAxisAdd.
            return TweenManager.To(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, s => add ? s + endValue : endValue, Vector3.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return TweenManager.To(target, duration, () => target.color, c => target.color = c, s => endValue, Color.Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenManager.To(target, duration, () => target.color, c => target.color = c, s => new Color(s.r, s.g, s.b, endValue), Color.Lerp);
        }
    }
}
