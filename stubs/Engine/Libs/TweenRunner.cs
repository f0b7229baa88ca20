// Shared frame driver for the tween stand-ins (DOTween, HOTween, iTween) and the plug-in stand-ins' later answers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LibTweens
{
    internal interface ITicked
    {
        // Advances by dt seconds; true when the tween is over (finished or killed).
        bool Tick(float dt);
    }

    // One hidden runner object ticks every live tween once a frame, from the engine's loop. It is made
    // on first use and made again after it was destroyed (e.g. by Engine.Reset), dropping old tweens.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner s_Runner;
        internal static readonly List<ITicked> s_Tweens = new List<ITicked>();

        internal static void Add(ITicked tween)
        {
            if (s_Runner == null)
            {
                s_Tweens.Clear();
                s_Runner = new GameObject("[Tweens]").AddComponent<TweenRunner>();
            }
            s_Tweens.Add(tween);
        }

        // Runs the action at the runner's next update (the plug-in stand-ins answer a frame later).
        internal static void Later(Action action)
        {
            Add(new Deferred { m_Action = action });
        }

        // Kills (by the given action) the live tweens of type T that match; returns how many.
        internal static int Kill<T>(Func<T, bool> match, Action<T> kill) where T : class
        {
            int count = 0;
            foreach (ITicked i in s_Tweens.ToArray())
            {
                T t = i as T;
                if (t != null && match(t))
                {
                    kill(t);
                    count++;
                }
            }
            return count;
        }

        sealed class Deferred : ITicked
        {
            internal Action m_Action;

            public bool Tick(float dt)
            {
                m_Action();
                return true;
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (ITicked t in s_Tweens.ToArray())
                if (t.Tick(dt))
                    s_Tweens.Remove(t);
        }
    }

    // Ease curves by name: "Linear", "[ease]In|Out|InOut" + Sine, Quad, Cubic, Quart, Circ or Back.
    internal static class EaseCurve
    {
        internal static Func<float, float> Get(string name)
        {
            if (name.StartsWith("ease", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(4);
            Func<float, float> f;
            if (name.StartsWith("InOut"))
            {
                f = Basic(name.Substring(5));
                return t => t < 0.5f ? f(2 * t) / 2 : 1 - f(2 - 2 * t) / 2;
            }
            if (name.StartsWith("In"))
                return Basic(name.Substring(2));
            if (name.StartsWith("Out"))
            {
                f = Basic(name.Substring(3));
                return t => 1 - f(1 - t);
            }
            return t => t;
        }

        static Func<float, float> Basic(string kind)
        {
            switch (kind)
            {
                case "Sine": return t => 1 - (float)Math.Cos(t * Math.PI / 2);
                case "Quad": return t => t * t;
                case "Cubic": return t => t * t * t;
                case "Quart": return t => t * t * t * t;
                case "Circ": return t => 1 - (float)Math.Sqrt(1 - t * t);
                case "Back": return t => t * t * (2.70158f * t - 1.70158f);
                default: return t => t;
            }
        }
    }
}
