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
    bool m_Local;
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

    // Arguments: "position" (Vector3 or Transform), "x", "y", "z", "islocal", "time" (default 1) or
    // "speed" (units per second), "delay", "easetype" (default easeOutExpo), "oncomplete",
    // "oncompletetarget" (default the moved object), "oncompleteparams". A new move stops the
    // object's running ones.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Stop(target);
        new iTween(target, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (ITicked t in TweenRunner.Tweens)
        {
            iTween it = t as iTween;
            if (it != null && it.m_Target == target)
                it.m_Killed = true;
        }
    }

    float Arg(string key, float def)
    {
        return m_Args.Contains(key) ? Convert.ToSingle(m_Args[key]) : def;
    }

    void Startup()
    {
        m_Started = true;
        Transform tr = m_Target.transform;
        m_Local = m_Args.Contains("islocal") && (bool)m_Args["islocal"];
        m_From = m_Local ? tr.localPosition : tr.position;
        Vector3 to = m_From;
        object pos = m_Args["position"];
        if (pos is Transform)
            to = m_Local ? ((Transform)pos).localPosition : ((Transform)pos).position;
        else if (pos is Vector3)
            to = (Vector3)pos;
        to = new Vector3(Arg("x", to.x), Arg("y", to.y), Arg("z", to.z));
        m_To = to;
        m_Duration = m_Args.Contains("speed") ? Vector3.Distance(m_From, m_To) / Arg("speed", 1) : Arg("time", 1);
        m_Ease = EaseCurve.Get(m_Args.Contains("easetype") ? m_Args["easetype"].ToString() : "easeOutExpo");
    }

    bool ITicked.Tick(float dt)
    {
        if (m_Killed || m_Target == null)
            return true;
        m_Elapsed += dt;
        float t = m_Elapsed - Arg("delay", 0);
        if (t < 0)
            return false;
        if (!m_Started)
            Startup();
        float f = m_Duration > 0 ? Math.Min(1, t / m_Duration) : 1;
        Vector3 v = m_From + (m_To - m_From) * m_Ease(f);
        if (m_Local)
            m_Target.transform.localPosition = v;
        else
            m_Target.transform.position = v;
        if (f < 1)
            return false;
        m_Killed = true;
        if (m_Args.Contains("oncomplete"))
        {
            GameObject receiver = m_Args["oncompletetarget"] as GameObject ?? m_Target;
            receiver.SendMessage((string)m_Args["oncomplete"], m_Args["oncompleteparams"]);
        }
        return true;
    }
}
