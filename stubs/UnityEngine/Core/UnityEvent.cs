// Stands in for Unity's UnityEngine.Events.UnityEvent: a serialized list of calls. Calls are wired
// in the inspector in Unity; none exist headless, so Invoke calls whatever the list holds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        internal List<Action> _calls = new List<Action>();

        public void Invoke()
        {
            foreach (Action call in _calls.ToArray())
            {
                call();
            }
        }
    }
}
