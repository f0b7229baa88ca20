// Stand-in for iTween: MoveTo with Hashtable arguments, ticked by the hidden tween runner; oncomplete is sent by SendMessage.
using System;
using System.Collections;
using LibTweens;
using UnityEngine;

public class iTween : ITicked
{
    public enum EaseType
    {
        linear, easeOutCirc
    }

    readonly GameObject m_Target;
    readonly Hashtable m_Args;
    bool m_Started;
    bool m_Killed;
    float m_Elapsed;
    float m_Duration;
    Vector3 m_From;
    Vector3 m_To;
    Func<float, float> m_Ease;

    iTween(GameObject target, Hashtable args)
    {
        m_Target = target;
        m_Args = args;
        TweenRunner.Add(this);
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i]] = args[i + 1];
        return h;
    }

    // Arguments: "x", "y", "z" (world position; an axis not given stays), "time" (default 1) or "speed"
    // (units per second), "easetype", "oncomplete" (a method of the moved object).
    // A new move stops the object's running ones.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Stop(target);
        new iTween(target, args);
    }

    public static void Stop(GameObject target)
    {
        TweenRunner.Kill<iTween>(it => it.m_Target == target, it => it.m_Killed = true);
    }

    float Arg(string key, float def)
    {
        return m_Args.Contains(key) ? Convert.ToSingle(m_Args[key]) : def;
    }

    void Startup()
    {
        m_Started = true;
        m_From = m_Target.transform.position;
        m_To = new Vector3(Arg("x", m_From.x), Arg("y", m_From.y), Arg("z", m_From.z));
        m_Duration = m_Args.Contains("speed") ? Vector3.Distance(m_From, m_To) / Arg("speed", 1) : Arg("time", 1);
        m_Ease = EaseCurve.Get(m_Args["easetype"].ToString());
    }

    bool ITicked.Tick(float dt)
    {
        if (m_Killed || m_Target == null)
            return true;
        float t = m_Elapsed += dt;
        if (!m_Started)
            Startup();
        float f = m_Duration > 0 ? Math.Min(1, t / m_Duration) : 1;
        m_Target.transform.position = m_From + (m_To - m_From) * m_Ease(f);
        if (f < 1)
            return false;
        m_Killed = true;
        if (m_Args.Contains("oncomplete"))
            m_Target.SendMessage((string)m_Args["oncomplete"]);
        return true;
    }
}
