// Stands in for Unity's UnityEngine.Ray: an origin and a unit direction.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        /// <summary>The direction is normalized, as in Unity.</summary>
        internal Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        internal Vector3 origin { get { return _origin; } }

        internal Vector3 direction { get { return _direction; } }
    }
}
