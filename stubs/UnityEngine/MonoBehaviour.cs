// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions: scripts with Invoke and coroutines.
// EngineLoop calls the life-cycle methods by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's StopCoroutine and the string-named StartCoroutine have no counterpart in this stub.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;

        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.Invocation { m_Target = this, m_Method = methodName, m_Time = Time.time + time, m_Repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.Invocation { m_Target = this, m_Method = methodName, m_Time = Time.time + time, m_Repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.m_Target == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.m_Target == this && i.m_Method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.s_Invokes.Exists(i => i.m_Target == this && i.m_Method == methodName);
        }

        /// <summary>Runs to the first yield now; an inactive object cannot start one (null, as the engine logs it).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { m_Owner = this };
            coroutine.m_Stack.Push(routine);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            EngineLoop.s_Coroutines.ForEach(c => c.m_Done |= c.m_Owner == this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal bool m_Done;

        /// <summary>Whether what the coroutine waits for has come in this phase of the frame.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || m_Frame >= Time.frameCount)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_Until;
            }
            return !(m_Wait is Coroutine other) || other.m_Done;
        }

        /// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested.</summary>
        internal void Step()
        {
            m_Frame = Time.frameCount;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    m_Done = m_Stack.Count == 0;
                    m_Wait = null;
                    continue;
                }
                m_Wait = top.Current;
                if (m_Wait is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (m_Wait is WaitForSeconds w)
                {
                    m_Until = Time.time + w.m_Seconds;
                }
                return;
            }
        }
    }
}
