// Part of the Unity stand-in's engine (no Unity type): runs coroutines and Invoke calls on the
// frame loop. A coroutine runs at once up to its first yield; then, by what it yielded: null (or
// any other value) resumes after Update on the next frame; WaitForSeconds after Update once that
// much game time has passed since the yield; WaitWhile, WWW, AsyncOperation and Coroutine after
// Update once the wait is over; WaitForFixedUpdate after the next FixedUpdate; WaitForEndOfFrame at
// the end of the frame. A yielded IEnumerator runs as a nested coroutine that is waited for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            Until,
            Fixed,
            EndOfFrame,
        }

        private sealed class PendingInvoke
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal double Due;
            internal bool Done;
        }

        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (Object.IsNullOrDestroyed(owner) || (object)owner._gameObject == null || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (ReferenceEquals(owner, null) ? "" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { _owner = owner, _routine = routine, _method = method };
            _running.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            if (c._done)
            {
                return;
            }
            bool more;
            try
            {
                more = c._routine.MoveNext();
            }
            catch (Exception e)
            {
                c._done = true;
                Messages.LogException(e, c._owner, "coroutine " + (c._method ?? c._routine.GetType().Name));
                return;
            }
            if (c._done)
            {
                return;
            }
            if (!more)
            {
                c._done = true;
                return;
            }
            Wait(c, c._routine.Current);
        }

        private static void Wait(Coroutine c, object y)
        {
            c._waitOn = null;
            c._readyFrame = Clock.Frame + 1;
            if (y is WaitForSeconds)
            {
                c._kind = WaitKind.Seconds;
                c._resumeAt = Clock.Time + ((WaitForSeconds)y)._seconds;
            }
            else if (y is WaitForFixedUpdate)
            {
                c._kind = WaitKind.Fixed;
                // Yielded from FixedUpdate itself: resumes after that same step's FixedUpdate calls.
                c._fixedStamp = Clock.InFixedUpdateCalls ? Clock.FixedStep - 1 : Clock.FixedStep;
            }
            else if (y is WaitForEndOfFrame)
            {
                c._kind = WaitKind.EndOfFrame;
                c._readyFrame = Clock.InFrame && !Clock.InEndOfFrame ? Clock.Frame : Clock.Frame + 1;
            }
            else if (y is WaitWhile || y is WWW || y is AsyncOperation || y is Coroutine)
            {
                c._kind = WaitKind.Until;
                c._waitOn = y;
            }
            else if (y is IEnumerator)
            {
                Coroutine child = new Coroutine { _owner = c._owner, _routine = (IEnumerator)y };
                _running.Add(child);
                Step(child);
                c._kind = WaitKind.Until;
                c._waitOn = child;
            }
            else
            {
                c._kind = WaitKind.NextFrame;
            }
        }

        private static bool WaitOver(Coroutine c)
        {
            object w = c._waitOn;
            WaitWhile ww = w as WaitWhile;
            if (ww != null)
            {
                return ww._predicate == null || !ww._predicate();
            }
            WWW www = w as WWW;
            if (www != null)
            {
                return www.isDone;
            }
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            Coroutine other = w as Coroutine;
            return other == null || other._done;
        }

        /// <summary>Resumes the coroutines waiting for the fixed step that has just run.</summary>
        internal static void RunFixed()
        {
            int count = _running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = _running[i];
                if (!c._done && c._kind == WaitKind.Fixed && c._fixedStamp < Clock.FixedStep)
                {
                    Step(c);
                }
            }
        }

        /// <summary>Resumes, after Update, the coroutines whose wait is over.</summary>
        internal static void RunAfterUpdate()
        {
            int count = _running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = _running[i];
                if (c._done || c._readyFrame > Clock.Frame)
                {
                    continue;
                }
                bool ready;
                switch (c._kind)
                {
                    case WaitKind.NextFrame:
                        ready = true;
                        break;
                    case WaitKind.Seconds:
                        ready = Clock.Time >= c._resumeAt;
                        break;
                    case WaitKind.Until:
                        try
                        {
                            ready = WaitOver(c);
                        }
                        catch (Exception e)
                        {
                            c._done = true;
                            Messages.LogException(e, c._owner, "WaitWhile predicate");
                            continue;
                        }
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                {
                    Step(c);
                }
            }
        }

        internal static void RunEndOfFrame()
        {
            int count = _running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = _running[i];
                if (!c._done && c._kind == WaitKind.EndOfFrame && c._readyFrame <= Clock.Frame)
                {
                    Step(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine._owner, owner))
            {
                routine._done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return;
            }
            foreach (Coroutine c in _running)
            {
                if (!c._done && ReferenceEquals(c._owner, owner) && ReferenceEquals(c._routine, routine))
                {
                    c._done = true;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in _running)
            {
                if (!c._done && ReferenceEquals(c._owner, owner) && c._method == method)
                {
                    c._done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _running)
            {
                if (ReferenceEquals(c._owner, owner))
                {
                    c._done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add(new PendingInvoke { Owner = owner, Method = method, Due = Clock.Time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            foreach (PendingInvoke p in _invokes)
            {
                if (ReferenceEquals(p.Owner, owner))
                {
                    p.Done = true;
                }
            }
        }

        /// <summary>Calls the Invoke requests that are due.</summary>
        internal static void RunInvokes()
        {
            int count = _invokes.Count;
            for (int i = 0; i < count; i++)
            {
                PendingInvoke p = _invokes[i];
                if (p.Done || p.Due > Clock.Time)
                {
                    continue;
                }
                p.Done = true;
                if (Object.IsNullOrDestroyed(p.Owner))
                {
                    continue;
                }
                MethodInfo m = Messages.Find(p.Owner.GetType(), p.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + p.Owner.GetType().Name + "." + p.Method + " couldn't be called.");
                    continue;
                }
                Messages.Call(p.Owner, m, null);
            }
        }

        /// <summary>Drops finished coroutines and invokes (end of frame).</summary>
        internal static void Compact()
        {
            _running.RemoveAll(c => c._done);
            _invokes.RemoveAll(p => p.Done);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in _running)
            {
                c._done = true;
            }
            _running.Clear();
            _invokes.Clear();
        }
    }
}
