// Stand-in for HOTween (Holoville.HOTween): Vector3 field tweens with loops, ticked by the hidden tween runner.
using System;
using System.Collections.Generic;
using System.Reflection;
using LibTweens;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseOutQuad, EaseInOutSine
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, Vector3>> m_Props = new List<KeyValuePair<string, Vector3>>();
        internal EaseType m_Ease = EaseType.EaseOutQuad;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;

        // A Vector3 field of the target, tweened to endValue.
        public TweenParms Prop(string propName, Vector3 endValue)
        {
            m_Props.Add(new KeyValuePair<string, Vector3>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            m_Ease = easeType;
            return this;
        }

        // loops: how many times the tween plays (-1: for ever); Yoyo plays every other time backwards.
        public TweenParms Loops(int loops, LoopType loopType)
        {
            m_Loops = loops;
            m_LoopType = loopType;
            return this;
        }
    }

    public class Tweener : ITicked
    {
        internal readonly object m_Target;
        internal bool m_Killed;
        readonly float m_Duration;
        readonly TweenParms m_Parms;
        readonly Func<float, float> m_Ease;
        FieldInfo[] m_Fields;
        Vector3[] m_From;
        float m_Time;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            m_Target = target;
            m_Duration = duration;
            m_Parms = parms;
            m_Ease = EaseCurve.Get(parms.m_Ease.ToString());
            TweenRunner.Add(this);
        }

        Vector3 Get(int i)
        {
            return (Vector3)m_Fields[i].GetValue(m_Target);
        }

        void Set(int i, Vector3 v)
        {
            m_Fields[i].SetValue(m_Target, v);
        }

        bool ITicked.Tick(float dt)
        {
            UnityEngine.Object o = m_Target as UnityEngine.Object;
            if (m_Killed || (!ReferenceEquals(o, null) && o == null))
                return true;
            if (m_Fields == null)
            {
                Type type = m_Target.GetType();
                // Names are looked up with Type.GetField only, so a property name matches nothing
                // in this stub, while HOTween tweens public properties as well as fields.
                m_Fields = m_Parms.m_Props.ConvertAll(kv => type.GetField(kv.Key)).ToArray();
                m_From = new Vector3[m_Fields.Length];
                for (int i = 0; i < m_Fields.Length; i++)
                    m_From[i] = Get(i);
            }
            float t = m_Time += dt;
            int cycle = m_Duration > 0 ? (int)(t / m_Duration) : int.MaxValue;
            bool done = m_Parms.m_Loops >= 0 && cycle >= Math.Max(1, m_Parms.m_Loops);
            if (done)
                cycle = Math.Max(1, m_Parms.m_Loops) - 1;
            float f = done ? 1 : (t - cycle * m_Duration) / m_Duration;
            if (m_Parms.m_LoopType == LoopType.Yoyo && cycle % 2 == 1)
                f = 1 - f;
            for (int i = 0; i < m_Fields.Length; i++)
                Set(i, m_From[i] + (m_Parms.m_Props[i].Value - m_From[i]) * m_Ease(f));
            return done;
        }
    }

    public static class HOTween
    {
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return new Tweener(target, duration, parms);
        }

        // Stops the tweens of this target where they are; returns how many there were.
        public static int Kill(object target)
        {
            return TweenRunner.Kill<Tweener>(t => !t.m_Killed && ReferenceEquals(t.m_Target, target), t => t.m_Killed = true);
        }
    }
}
