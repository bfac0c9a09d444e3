// Stand-in for UnityEngine's coroutines and yield instructions (Unity engine is not available here): resumed by the player loop on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame, m_WaitPhase, m_WaitFixed;
        internal double m_Until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = EngineCore.unscaledTime + waitTime;
                if (EngineCore.unscaledTime + 1e-6 < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in all) if (c.m_Owner == owner && match(c)) c.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = EngineCore.frame;
                co.m_WaitPhase = EngineCore.phase;
                co.m_WaitFixed = EngineCore.fixedCount;
                if (y is WaitForSeconds w) co.m_Until = EngineCore.time + w.m_Seconds;
                return;
            }
        }

        static bool After(Coroutine co, int phase) => co.m_WaitFrame < EngineCore.frame || (co.m_WaitFrame == EngineCore.frame && co.m_WaitPhase < phase);

        static bool Ready(Coroutine co, int phase)
        {
            switch (co.m_Wait)
            {
                case WaitForEndOfFrame _: return phase == EngineCore.End && After(co, phase);
                case WaitForFixedUpdate _: return phase == EngineCore.Fixed && EngineCore.fixedCount > co.m_WaitFixed;
            }
            if (phase != EngineCore.Update || !After(co, phase)) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return EngineCore.time + 1e-6 >= co.m_Until;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Resume(int phase)
        {
            int n = all.Count;
            for (int i = 0; i < n; i++)
            {
                var co = all[i];
                if (co.m_Done) continue;
                // Here only a destroyed owner ends its coroutines; Unity also stops every
                // coroutine of a MonoBehaviour when its game object is deactivated, which this
                // stub does not check.
                if (co.m_Owner == null) { co.m_Done = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
    }
}
