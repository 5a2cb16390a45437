// Stand-in for DG.Tweening (DOTween), written from the app's calls: tweens advance with PlayerLoop frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only a few eases exist here; DOTween defines many more, such as OutSine, InOutQuad and the
    /// Back, Elastic and Bounce families.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, InQuad, OutQuad, InQuart, Flash }
    /// <summary>
    /// DOTween also has the WorldAxisAdd and LocalAxisAdd modes, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal object m_Target;
        internal float m_Duration, m_Elapsed;
        internal int m_Loops = 1, m_LoopsDone;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal bool m_Active = true, m_Started, m_SkipFirstTick;

        internal virtual void Begin() { }
        internal virtual void Apply(float t) { }
        internal virtual void ApplyEnd() { Apply(1); }

        internal float Eased(float t)
        {
            switch (m_Ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                // Flash is eased linearly here, unlike DOTween, where the Flash ease makes the
                // value flash back and forth over the tween. Unset also falls to linear.
                default: return t; // Linear, Flash: the curve only shapes intermediate values
            }
        }

        // Returns false once the tween has ended.
        internal bool Step(float dt)
        {
            if (m_Target is UnityEngine.Object uo && uo == null) { m_Active = false; return false; } // target destroyed
            if (!m_Started) { m_Started = true; Begin(); }
            m_Elapsed += dt;
            if (m_Duration > 0)
                while (m_Elapsed >= m_Duration && (m_Loops < 0 || m_LoopsDone < m_Loops - 1))
                {
                    m_Elapsed -= m_Duration; // restart from the start value
                    m_LoopsDone++;
                }
            if (m_Duration > 0 && m_Elapsed < m_Duration) { Apply(Eased(m_Elapsed / m_Duration)); return true; }
            Complete();
            return false;
        }

        internal void Complete()
        {
            if (!m_Active) return;
            if (!m_Started) { m_Started = true; Begin(); }
            ApplyEnd();
            m_Active = false;
            TweenCallback cb = m_OnComplete;
            m_OnComplete = null;
            if (cb != null) cb();
        }
    }

    public class Tweener : Tween { }

    // Tweens a Vector3 from the getter's value at start to the end value.
    sealed class Vector3Tweener : Tweener
    {
        readonly DOGetter<Vector3> m_Getter;
        readonly DOSetter<Vector3> m_Setter;
        readonly bool m_Shortest;
        Vector3 m_End;
        Vector3 m_Start;

        internal Vector3Tweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration, object target, bool shortest = false)
        {
            m_Getter = getter; m_Setter = setter; m_End = end; m_Duration = duration; m_Target = target; m_Shortest = shortest;
        }

        // Angles that take the shortest way end less than half a turn from the start on each axis.
        internal override void Begin()
        {
            m_Start = m_Getter();
            if (m_Shortest) m_End = new Vector3(m_Start.x + Shortest(m_End.x - m_Start.x), m_Start.y + Shortest(m_End.y - m_Start.y), m_Start.z + Shortest(m_End.z - m_Start.z));
        }

        static float Shortest(float degrees) { return degrees - 360f * (float)Math.Round(degrees / 360f); }
        internal override void Apply(float t) { m_Setter(Vector3.Lerp(m_Start, m_End, t)); }
        internal override void ApplyEnd() { m_Setter(m_End); }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new Vector3Tweener(getter, setter, endValue, duration, null));
        }

        internal static T Add<T>(T t) where T : Tween
        {
            t.m_SkipFirstTick = PlayerLoop.s_InFrame; // made during a frame: first moves next frame
            s_Tweens.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active) { s_Tweens.Remove(t); continue; }
                if (t.m_SkipFirstTick) { t.m_SkipFirstTick = false; continue; }
                try { if (!t.Step(dt)) s_Tweens.Remove(t); }
                catch (Exception e) { s_Tweens.Remove(t); t.m_Active = false; Debug.LogException(e); }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || !ReferenceEquals(t.m_Target, target)) continue;
                n++;
                s_Tweens.Remove(t);
                t.Kill(complete);
            }
            return n;
        }

        internal static void Clear()
        {
            foreach (Tween t in s_Tweens) t.m_Active = false;
            s_Tweens.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Vector3Tweener(() => target.localPosition,
                v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z),
                new Vector3(0, endValue, 0), duration, target));
        }

        // Tweens the Euler angles from their value at start to endValue: Fast takes the shortest way, so whole
        // turns count for nothing; FastBeyond360 turns all the way.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new Vector3Tweener(() => target.localEulerAngles, v => target.localEulerAngles = v,
                endValue, duration, target, mode == RotateMode.Fast));
        }

        // Kills the target's tweens; OnComplete runs only when complete is true.
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops == 0 ? 1 : loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.m_Active; }
        // Kills the tween; OnComplete runs only when complete is true.
        public static void Kill(this Tween t, bool complete = false) { if (complete) t.Complete(); else t.m_Active = false; }
    }
}
