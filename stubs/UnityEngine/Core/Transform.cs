// Stands in for Unity's UnityEngine.Transform: the hierarchy (parent, ordered children, Find,
// sibling index) and the placement maths. A transform keeps local position, rotation and scale;
// world values are composed through the parents (position = parent's TransformPoint of the local
// position, rotation = parent rotation * local rotation, lossyScale = product of the scales).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition = new Vector3(0f, 0f, 0f);
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        /// <summary>The world scale, taken as the product of the local scales up the hierarchy.</summary>
        public Vector3 lossyScale
        {
            get { return (object)_parent == null ? _localScale : Mul(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
        }

        internal Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                // Unity throws a UnityException with this message when the index is out of range.
                // This stub throws ArgumentOutOfRangeException instead, so a catch for
                // UnityException will not catch it here.
                throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            }
            return _children[index];
        }

        /// <summary>The child of that name, or a path of names separated by '/'; inactive children too.</summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in current._children)
                {
                    if (!c._destroyed && c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            if ((object)_parent != null)
            {
                return _parent._children.IndexOf(this);
            }
            return Engine.RootIndex(gameObject);
        }

        /// <summary>
        /// For a transform with no parent, this stub does nothing. Unity instead moves a root
        /// object to the first place among its scene's root objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if ((object)_parent != null)
            {
                _parent._children.Remove(this);
                _parent._children.Insert(0, this);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>Moves under p (null: to the root). With worldPositionStays the world position,
        /// rotation and scale are kept, else the local ones.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Object.IsNullOrDestroyed(p))
            {
                p = null;
            }
            if (ReferenceEquals(p, _parent))
            {
                return;
            }
            for (Transform t = p; (object)t != null; t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform cannot be moved under itself or its children.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if ((object)_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = p;
            if ((object)p != null)
            {
                p._children.Add(this);
                Engine.SetSceneOfTree(gameObject, p.gameObject._scene, p.gameObject._isAsset);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                _localScale = (object)p == null ? worldScale : Div(worldScale, p.lossyScale);
            }
            Engine.RefreshActivation(gameObject);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = _localPosition + _localRotation * Mul(_localScale, p);
            return (object)_parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = (object)_parent == null ? p : _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(_localRotation) * (inParent - _localPosition), _localScale);
        }

        /// <summary>Turns angle degrees about axis, an axis of this transform's own space.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        /// <summary>Turns angle degrees about a world axis through a world point: position and rotation both move.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Points forward at the world position, up towards world up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1E-10f)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new ChildEnumerator(this);
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        /// <summary>Walks the children by index, as Unity does (a child removed meanwhile shifts the rest).</summary>
        private sealed class ChildEnumerator : IEnumerator
        {
            private readonly Transform _outer;
            private int _index = -1;

            internal ChildEnumerator(Transform outer)
            {
                _outer = outer;
            }

            public object Current
            {
                get { return _outer._children[_index]; }
            }

            public bool MoveNext()
            {
                _index++;
                return _index < _outer._children.Count;
            }

            public void Reset()
            {
                _index = -1;
            }
        }
    }
}
