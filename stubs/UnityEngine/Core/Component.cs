// Stands in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part attached to a
// GameObject, reaching the object, its transform and its other components; a Behaviour can be
// enabled and disabled (OnEnable/OnDisable through Engine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return (object)_gameObject == null ? null : _gameObject._transform; }
        }

        /// <summary>The GameObject's name.</summary>
        public override string name
        {
            get { return (object)_gameObject == null ? base.name : _gameObject.name; }
            set
            {
                if ((object)_gameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    _gameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            _gameObject.CollectComponents(list);
            return list.ToArray();
        }

        /// <summary>The first T here or below (active objects only), depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            return (T)(object)_gameObject.FindInChildren(typeof(T), false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of the GameObject.</summary>
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method of that name (any access, no parameter) on every MonoBehaviour of
        /// the GameObject, disabled ones too; nothing is sent to an inactive object. Without a receiver
        /// an error is logged unless options is DontRequireReceiver.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            if (_gameObject.activeInHierarchy)
            {
                List<MonoBehaviour> targets = new List<MonoBehaviour>();
                _gameObject.CollectComponents(targets);
                foreach (MonoBehaviour mb in targets)
                {
                    MethodInfo m = Messages.Find(mb.GetType(), methodName);
                    if (m != null && !mb._destroyed)
                    {
                        received = true;
                        Messages.Call(mb, m, null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>Enabled behaviours get Update and the other per-frame messages; changing it sends OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null)
                {
                    Engine.EnabledChanged(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && (object)_gameObject != null && _gameObject.activeInHierarchy; }
        }
    }
}
