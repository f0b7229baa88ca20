// Stand-in for DOTween (DG.Tweening): Transform move/scale tweens and sequences, ticked by the hidden tween runner.
using System;
using System.Collections.Generic;
using LibTweens;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear, OutSine, InOutSine, OutCubic, InQuart, OutQuart, InBack
    }

    public abstract class Tween : ITicked
    {
        internal object m_Target;
        internal bool m_Killed;
        internal TweenCallback m_OnComplete;
        internal TweenCallback m_OnKill;

        // Advances by dt; returns the time left over once the tween has reached its end, else -1.
        internal abstract float Advance(float dt);

        bool ITicked.Tick(float dt)
        {
            if (m_Killed)
                return true;
            UnityEngine.Object o = m_Target as UnityEngine.Object;
            if (!ReferenceEquals(o, null) && o == null)
            {
                Kill(false);
                return true;
            }
            if (Advance(dt) < 0)
                return false;
            Finish();
            return true;
        }

        internal void Finish()
        {
            if (m_OnComplete != null)
                m_OnComplete();
            Kill(false);
        }

        // Stops the tween where it is, without completing it.
        public void Kill(bool complete = false)
        {
            // The complete argument is never read in this stub, unlike DOTween, where Kill(true)
            // first sends the tween to its end and fires OnComplete before killing it.
            if (m_Killed)
                return;
            m_Killed = true;
            if (m_OnKill != null)
                m_OnKill();
        }
    }

    // A Vector3 value tween from its start value (read when it first runs) to an end value.
    public class Tweener : Tween
    {
        readonly Func<Vector3> m_Get;
        readonly Action<Vector3> m_Set;
        Vector3 m_Start;
        Vector3 m_End;
        float m_Duration;
        float m_Time;
        bool m_Started;
        bool m_Snapping;
        internal bool m_SpeedBased;
        internal Func<float, float> m_Ease = EaseCurve.Get("OutQuad");

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping)
        {
            m_Target = target;
            m_Get = getter;
            m_Set = setter;
            m_End = end;
            m_Duration = duration;
            m_Snapping = snapping;
            TweenRunner.Add(this);
        }

        void Startup()
        {
            if (m_Started)
                return;
            m_Started = true;
            m_Start = m_Get();
            if (m_SpeedBased)
                m_Duration = m_Duration > 0 ? Vector3.Distance(m_Start, m_End) / m_Duration : 0;
        }

        // Swaps the ends: the target jumps now to the given value (current value plus it when relative)
        // and tweens back to where it was.
        internal void MakeFrom(bool relative)
        {
            Startup();
            Vector3 from = relative ? m_Start + m_End : m_End;
            m_End = m_Start;
            m_Start = from;
            Apply(0);
        }

        void Apply(float t)
        {
            Vector3 v = m_Start + (m_End - m_Start) * m_Ease(t);
            if (m_Snapping)
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            m_Set(v);
        }

        internal override float Advance(float dt)
        {
            Startup();
            m_Time += dt;
            if (m_Time < m_Duration)
            {
                Apply(m_Time / m_Duration);
                return -1;
            }
            Apply(1);
            return m_Time - m_Duration;
        }
    }

    // Appended tweens and callbacks run one after another; the sequence completes after the last one.
    public sealed class Sequence : Tween
    {
        readonly Queue<object> m_Items = new Queue<object>();
        float m_Carry;

        internal Sequence()
        {
            TweenRunner.Add(this);
        }

        public Sequence Append(Tween t)
        {
            TweenRunner.s_Tweens.Remove(t);
            m_Items.Enqueue(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Items.Enqueue(callback);
            return this;
        }

        public Sequence Play()
        {
            return this;
        }

        internal override float Advance(float dt)
        {
            m_Carry += dt;
            while (m_Items.Count > 0 && !m_Killed)
            {
                object item = m_Items.Peek();
                Tween t = item as Tween;
                if (t == null)
                {
                    m_Items.Dequeue();
                    ((TweenCallback)item)();
                    continue;
                }
                float left = t.m_Killed ? m_Carry : t.Advance(m_Carry);
                if (left < 0)
                {
                    m_Carry = 0;
                    return -1;
                }
                m_Carry = left;
                m_Items.Dequeue();
                if (!t.m_Killed)
                    t.Finish();
            }
            return m_Killed ? -1 : m_Carry;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.m_Ease = EaseCurve.Get(ease.ToString());
            return t;
        }

        // The duration given to the tween becomes a speed in units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tweener
        {
            t.m_SpeedBased = isSpeedBased;
            return t;
        }

        // Unscaled time: the engine stand-in has no time scale, so every tween runs on Time.deltaTime.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return t;
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            t.MakeFrom(isRelative);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnKill = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.x, 0, 0),
                v => { Vector3 p = target.localPosition; p.x = v.x; target.localPosition = p; },
                new Vector3(endValue, 0, 0), duration, false);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(0, target.localPosition.y, 0),
                v => { Vector3 p = target.localPosition; p.y = v.y; target.localPosition = p; },
                new Vector3(0, endValue, 0), duration, false);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        // Kills the running tweens (not those inside sequences) whose target is this component, without completing them.
        public static int DOKill(this Component target, bool complete = false)
        {
            // Passing complete = true still stops the tweens in place here, because Tween.Kill
            // ignores it, whereas DOTween's DOKill(true) completes them first.
            return TweenRunner.Kill<Tween>(t => !t.m_Killed && ReferenceEquals(t.m_Target, target), t => t.Kill(complete));
        }
    }
}
