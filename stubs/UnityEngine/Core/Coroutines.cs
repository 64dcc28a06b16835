// Stand-in for the UnityEngine engine (coroutines and yields); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Coroutines.Wait wait;
        internal float until;
        internal int frame;
        internal object waitingOn;
        // Coroutines waiting for this one to end.
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        // A bare IEnumerator yielded by this one runs as part of it.
        internal Coroutine nested;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waits while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // Waits in unscaled time (Time.realtimeSinceStartup).
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float endTime = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (endTime < 0f) endTime = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < endTime) return true;
                endTime = -1f;
                return false;
            }
        }
        public override void Reset() { endTime = -1f; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// In this stub, a handler added after Complete has run is never called. Unity calls a
        /// handler at once if it is added after the operation is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> call = completed;
            if (call == null) return;
            try { call(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    // Runs the coroutines of all behaviours at the points of the frame their yields ask for.
    internal static class Coroutines
    {
        internal enum Wait { NextFrame, Seconds, FixedUpdate, EndOfFrame, Child, Async }
        internal enum Phase { Fixed, Update, EndOfFrame }

        static List<Coroutine> running = new List<Coroutine>();
        // Behaviours that may have coroutines running (rebuilt each frame), so stopping is cheap.
        static HashSet<MonoBehaviour> owners = new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance);

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.go == null || !owner.go.IsLive || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            owners.Add(owner);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    more = false;
                }
                if (c.done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                if (!SetWait(c, c.routine.Current)) return;
            }
        }

        // Returns true when the routine can go on at once (it yielded something already over).
        static bool SetWait(Coroutine c, object current)
        {
            c.frame = Time.frameCount;
            c.waitingOn = null;
            c.nested = null;
            switch (current)
            {
                case null:
                    c.wait = Wait.NextFrame;
                    return false;
                case WaitForSeconds ws:
                    c.wait = Wait.Seconds;
                    c.until = Time.time + ws.seconds;
                    return false;
                case WaitForFixedUpdate _:
                    c.wait = Wait.FixedUpdate;
                    return false;
                case WaitForEndOfFrame _:
                    c.wait = Wait.EndOfFrame;
                    return false;
                case Coroutine child:
                    if (child.done) { c.wait = Wait.NextFrame; return false; }
                    c.wait = Wait.Child;
                    c.waitingOn = child;
                    child.waiters.Add(c);
                    return false;
                case AsyncOperation op:
                    c.wait = Wait.Async;
                    c.waitingOn = op;
                    return false;
                case IEnumerator inner:
                    // Runs as part of this one; if it is over at once, this one goes on.
                    var sub = new Coroutine { owner = c.owner, routine = inner };
                    running.Add(sub);
                    Advance(sub);
                    if (sub.done) return true;
                    c.wait = Wait.Child;
                    c.waitingOn = sub;
                    c.nested = sub;
                    sub.waiters.Add(c);
                    return false;
                default:
                    c.wait = Wait.NextFrame;
                    return false;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine w in c.waiters.ToArray())
            {
                if (!w.done && w.waitingOn == c) Advance(w);
            }
            c.waiters.Clear();
        }

        // A stopped coroutine's waiters go on at the next chance.
        static void Kill(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            if (c.nested != null) Kill(c.nested);
            foreach (Coroutine w in c.waiters)
            {
                if (!w.done && w.waitingOn == c)
                {
                    w.wait = Wait.NextFrame;
                    w.frame = -1;
                    w.waitingOn = null;
                }
            }
            c.waiters.Clear();
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null) Kill(c);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner && c.methodName == methodName) Kill(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (!owners.Contains(owner)) return;
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner) Kill(c);
            }
        }

        // Resumes the coroutines whose wait is over at this point of the frame.
        internal static void Run(Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.IsLive)
                {
                    Kill(c);
                    continue;
                }
                if (Ready(c, phase)) Advance(c);
            }
            running.RemoveAll(c => c.done);
            if (phase == Phase.EndOfFrame)
            {
                owners.Clear();
                foreach (Coroutine c in running) owners.Add(c.owner);
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.wait)
            {
                case Wait.FixedUpdate: return phase == Phase.Fixed && c.frame >= 0;
                case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
                case Wait.NextFrame: return phase == Phase.Update && c.frame < Time.frameCount;
                case Wait.Seconds: return phase == Phase.Update && c.frame < Time.frameCount && Time.time >= c.until;
                case Wait.Async: return phase == Phase.Update && ((AsyncOperation)c.waitingOn).isDone;
                default: return false;
            }
        }

        internal static void Clear()
        {
            running = new List<Coroutine>();
            owners.Clear();
        }
    }
}
