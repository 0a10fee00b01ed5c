// Stands in for Unity's yield instructions: YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, WaitWhile and AsyncOperation. They only carry what the
// coroutine scheduler (Scheduler) reads; a WaitForSeconds holds its length, and the wait is timed
// from each yield, so one instance can be yielded again and again.
using System;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A handle on a running coroutine (see MonoBehaviour.StartCoroutine).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal System.Collections.IEnumerator _routine;
        internal string _method;
        internal bool _done;
        internal Scheduler.WaitKind _kind;
        internal int _readyFrame;
        internal double _resumeAt;
        internal long _fixedStamp;
        internal object _waitOn;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>Waits while the predicate answers true (asked once a frame, after Update).</summary>
    public sealed class WaitWhile : YieldInstruction
    {
        internal readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }
    }

    /// <summary>A scene load or unload, or an asset clean-up, that completes on a later frame. A scene
    /// load reaches progress 0.9 and stays there while allowSceneActivation is false; once it is true
    /// the scene is built, progress becomes 1 and isDone true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private float _progress;
        private bool _isDone;
        private bool _allowSceneActivation = true;
        internal Action _complete;

        internal AsyncOperation(Action complete)
        {
            _complete = complete;
        }

        public float progress
        {
            get { return _progress; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public bool allowSceneActivation
        {
            get { return _allowSceneActivation; }
            set { _allowSceneActivation = value; }
        }

        /// <summary>One frame's step; true once done.</summary>
        internal bool Advance()
        {
            if (_isDone)
            {
                return true;
            }
            if (_progress < 0.9f)
            {
                _progress = 0.9f;
            }
            if (!_allowSceneActivation)
            {
                return false;
            }
            Action complete = _complete;
            _complete = null;
            _progress = 1f;
            _isDone = true;
            if (complete != null)
            {
                complete();
            }
            return true;
        }
    }
}
