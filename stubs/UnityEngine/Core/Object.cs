// Stands in for Unity's UnityEngine.Object: the base of every engine object. A destroyed object
// compares equal to null (== / != / implicit bool); Destroy is carried out at the end of the
// frame (EngineLoop), DestroyImmediate at once; Instantiate makes a deep copy (see Cloner).
using System;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;

        private int _instanceId;
        private string _name;
        internal bool _destroyed;
        /// <summary>Set while OnDisable/OnDestroy run for a destruction, so it happens once.</summary>
        internal bool _dying;

        public Object()
        {
            _instanceId = Interlocked.Increment(ref _lastId);
        }

        /// <summary>The object's name (a component's is its GameObject's).</summary>
        public virtual string name
        {
            get { return _name ?? string.Empty; }
            set { _name = value; }
        }

        /// <summary>A number unique to this object for the whole run.</summary>
        public int GetInstanceID()
        {
            if (_instanceId == 0)
            {
                // Objects made without their constructor (placeholders of odd types) get one late.
                _instanceId = Interlocked.Increment(ref _lastId);
            }
            return _instanceId;
        }

        /// <summary>A field-by-field copy with a new instance id (Instantiate of a plain asset).</summary>
        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy._instanceId = Interlocked.Increment(ref _lastId);
            copy._destroyed = false;
            copy._dying = false;
            return copy;
        }

        internal static bool IsNullOrDestroyed(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNullOrDestroyed(x);
            bool yNull = IsNullOrDestroyed(y);
            if (xNull && yNull)
            {
                // Two distinct destroyed objects are still two objects.
                return ReferenceEquals(x, null) || ReferenceEquals(y, null) || ReferenceEquals(x, y);
            }
            if (xNull || yNull)
            {
                return false;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNullOrDestroyed(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the first frame at least t seconds (game time) from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNullOrDestroyed(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>Destroys the object now (OnDisable and OnDestroy run before this returns).</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (IsNullOrDestroyed(obj))
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        /// <summary>Keeps a root GameObject (or a component's root GameObject) through single-mode scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNullOrDestroyed(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
            {
                go = c.gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            Engine.MoveToDontDestroy(go);
        }

        /// <summary>A copy of original: a GameObject or component clones the whole GameObject hierarchy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, false, default(Vector3), default(Quaternion));
        }

        /// <summary>A copy of original placed under parent, keeping its local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, false, default(Vector3), default(Quaternion));
        }

        /// <summary>A copy of original at a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, true, position, rotation);
        }
    }
}
