// Stand-in for the engine's MonoBehaviour with coroutines and Invoke timers on scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.routines.Add(c);
            // The first step runs even on an inactive object, and the next Due then finishes the
            // coroutine; Unity refuses to start a coroutine on an inactive object and logs an
            // error.
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator e = Engine.Call(this, methodName, value) as IEnumerator;
            if (e == null) return null;
            Coroutine c = StartCoroutine(e);
            c.method = methodName;
            return c;
        }
        public void StopCoroutine(string methodName) { Stop(c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.first == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        void Stop(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this && which(c)).ToArray()) c.Finish();
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Invocation { owner = this, method = methodName, at = Engine.now + time, rate = repeatRate });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Any(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Invocation
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double at;
        internal float rate;
        internal void Tick()
        {
            if (owner.destroyed) { Engine.invokes.Remove(this); return; }
            if (Engine.now + 1e-6 < at) return;
            if (rate < 0) Engine.invokes.Remove(this);
            else at += Math.Max(rate, 1e-4f);
            Engine.Call(owner, method, null);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: a stack of nested IEnumerators and what the top one waits for.
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator first;
        internal string method;
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double until;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            first = routine;
            stack.Push(routine);
        }

        internal void Finish() { done = true; Engine.routines.Remove(this); }

        internal bool Due()
        {
            if (done) return false;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Finish(); return false; }
            if (wait is WaitForEndOfFrame) return false;
            if (wait is WaitForSeconds) return Engine.now + 1e-6 >= until;
            Coroutine inner = wait as Coroutine;
            if (inner != null) return inner.done;
            return Engine.frame > yieldFrame;
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                wait = y;
                yieldFrame = Engine.frame;
                if (y is WaitForSeconds) until = Engine.now + ((WaitForSeconds)y).seconds;
                if (y is WaitForEndOfFrame) Engine.endOfFrame.Add(() => { if (!done && !owner.destroyed) { wait = null; yieldFrame = -1; Step(); } });
                return;
            }
        }
    }
}
