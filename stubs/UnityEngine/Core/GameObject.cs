// Stands in for Unity's UnityEngine.GameObject: a named node holding a Transform and components,
// with its own active flag (activeSelf) and the one it gets from its parents (activeInHierarchy).
// Activation and deactivation send Awake/OnEnable/OnDisable to its behaviours (see Engine).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        /// <summary>Whether behaviours here currently count as active (last state messages were sent for).</summary>
        internal bool _live;
        /// <summary>A Resources asset (prefab): never active in a scene, never gets messages.</summary>
        internal bool _isAsset;
        /// <summary>Made while the engine held messages back (scene build, clone, placeholders): Awake waits.</summary>
        internal bool _pending;
        internal SceneData _scene;
        internal int _order;
        private int _layer;
        private string _tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.RegisterGameObject(this);
            _transform = new Transform();
            AttachComponent(_transform);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform p = _transform._parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public int layer
        {
            get { return _layer; }
            // The setter stores any value with no range check, unlike Unity, which logs an error
            // and rejects a layer outside 0 to 31.
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            set { _tag = value ?? "Untagged"; }
        }

        public Scene scene
        {
            get { return new Scene(_scene); }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so a tag that was never defined just gives false
            // in this stub, unlike Unity, which logs an error that the tag is not defined.
            return _tag == tag;
        }

        /// <summary>Activates or deactivates the object; its behaviours get OnEnable/OnDisable (and Awake on first activation).</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            _activeSelf = value;
            Engine.RefreshActivation(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentOfType(typeof(T));
        }

        internal Component AddComponentOfType(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + type.FullName);
                return null;
            }
            // [RequireComponent(typeof(X))]: X is added first when missing, as Unity does.
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (System.Reflection.CustomAttributeData a in t.GetCustomAttributesData())
                {
                    // Only a RequireComponent built with exactly one type is honoured. One naming
                    // two or three types is skipped, unlike Unity, which adds each missing type.
                    if (a.AttributeType == typeof(RequireComponent) && a.ConstructorArguments.Count == 1)
                    {
                        Type required = a.ConstructorArguments[0].Value as Type;
                        if (required != null && FindComponent(required) == null)
                        {
                            AddComponentOfType(required);
                        }
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)FindComponent(typeof(T));
        }

        internal Component FindComponent(Type type)
        {
            for (int i = 0; i < _components.Count; i++)
            {
                Component c = _components[i];
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        internal void CollectComponents<T>(List<T> into)
        {
            for (int i = 0; i < _components.Count; i++)
            {
                Component c = _components[i];
                if (!c._destroyed && c is T)
                {
                    into.Add((T)(object)c);
                }
            }
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>The components of type T here and below, depth first; inactive objects only when includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        internal void CollectInChildren<T>(List<T> into, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(into);
            List<Transform> children = _transform._children;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].gameObject.CollectInChildren(into, includeInactive);
            }
        }

        internal Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component c = FindComponent(type);
            if (c != null)
            {
                return c;
            }
            List<Transform> children = _transform._children;
            for (int i = 0; i < children.Count; i++)
            {
                c = children[i].gameObject.FindInChildren(type, includeInactive);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
