// Stand-in for Unity's MonoBehaviour, coroutines (Coroutine, WaitForSeconds) and Invoke timers; Engine drives them.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Live;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Engine.s_Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.s_Invokes.Add(new Engine.InvokeTimer { owner = this, method = methodName, due = Time.time + time, rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.s_Invokes.Add(new Engine.InvokeTimer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.s_Invokes.RemoveAll(t => t.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.s_Invokes.RemoveAll(t => t.owner == this && t.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.s_Invokes.Exists(t => t.owner == this && t.method == methodName);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // A running coroutine: what it waits for (next frame, a time, a WWW, another coroutine) and whether it ended.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        int m_ResumeFrame;
        float m_ResumeTime;
        WWW m_WaitWWW;
        Coroutine m_WaitCoroutine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (Time.frameCount < m_ResumeFrame || Time.time < m_ResumeTime)
                    return false;
                if (m_WaitWWW != null)
                    return m_WaitWWW.isDone;
                return m_WaitCoroutine == null || m_WaitCoroutine.m_Done;
            }
        }

        internal void Advance()
        {
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                m_Done = true;
                return;
            }
            object wait = m_Routine.Current;
            m_ResumeFrame = Time.frameCount + 1;
            m_ResumeTime = 0f;
            m_WaitWWW = wait as WWW;
            m_WaitCoroutine = wait as Coroutine;
            if (wait is WaitForSeconds)
                m_ResumeTime = Time.time + ((WaitForSeconds)wait).m_Seconds;
            if (m_WaitWWW != null || m_WaitCoroutine != null)
                m_ResumeFrame = Time.frameCount;
        }
    }
}
