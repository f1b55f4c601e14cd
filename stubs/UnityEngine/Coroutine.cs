// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int Frame = 0, Seconds = 1, Fixed = 2, EndOfFrame = 3, Child = 4, Async = 5;

        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static int phase;

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        Coroutine waiter;
        object current;
        int kind, frame, yieldPhase;
        float until;

        Coroutine() { }

        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            all.Add(co);
            co.Resume();
            return co;
        }

        void Resume()
        {
            bool more = false;
            try { more = routine.MoveNext(); }
            catch (Exception e) { EngineHost.Report(e); }
            if (done) return;
            if (!more)
            {
                done = true;
                if (waiter != null && !waiter.done) waiter.Resume();
                return;
            }
            current = routine.Current;
            frame = Time.frameCount;
            yieldPhase = phase;
            kind = Frame;
            if (current is WaitForSeconds)
            {
                kind = Seconds;
                until = Time.time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is WaitForFixedUpdate) kind = Fixed;
            else if (current is WaitForEndOfFrame) kind = EndOfFrame;
            else if (current is WWW || current is AsyncOperation) kind = Async;
            else if (current is IEnumerator) current = Begin(owner, (IEnumerator)current, null);
            if (current is Coroutine && !((Coroutine)current).done)
            {
                kind = Child;
                ((Coroutine)current).waiter = this;
            }
        }

        bool Ready(int which)
        {
            if (kind == Fixed || kind == EndOfFrame) return kind == which && yieldPhase < phase;
            if (which != Frame || frame >= Time.frameCount) return false;
            if (kind == Seconds) return Time.time >= until;
            if (kind == Async) return current is WWW ? ((WWW)current).isDone : ((AsyncOperation)current).isDone;
            return kind == Frame;
        }

        // Resumes every coroutine waiting for this point of the frame.
        internal static void Run(int which)
        {
            phase++;
            foreach (Coroutine co in all.ToArray())
                if (!co.done && co.Ready(which)) co.Resume();
            all.RemoveAll(c => c.done);
        }
    }
}
