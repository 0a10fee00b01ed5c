// Stands in for Unity's UnityEngine.MonoBehaviour: the base of game scripts. The engine finds its
// messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy,
// OnApplicationPause, OnApplicationQuit) by reflection, private ones too, and never calls Reset.
// Coroutines and Invoke run on the frame loop (see Scheduler and EngineLoop).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _onEnableSent;
        internal bool _started;
        internal bool _startQueued;
        internal Messages.Set _messages;

        /// <summary>Runs the coroutine now up to its first yield, then on the frame loop. Like Unity,
        /// nothing starts (an error is logged, null returned) while the GameObject is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine, null);
        }

        /// <summary>Starts the coroutine method of that name (any access, no parameter).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, null);
            return Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Scheduler.Stop(this, routine);
        }

        /// <summary>Stops the coroutine started from that same iterator object.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Scheduler.Stop(this, routine);
        }

        /// <summary>Stops every coroutine this behaviour started by that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            Scheduler.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Scheduler.StopAll(this);
        }

        /// <summary>Calls the method of that name (any access, no parameter) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Scheduler.AddInvoke(this, methodName, time);
        }
    }
}
