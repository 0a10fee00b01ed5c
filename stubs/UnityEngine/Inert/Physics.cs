// Stands in for Unity's physics: Collider, BoxCollider, Collider2D, Collision, ContactPoint,
// Physics, RaycastHit, QueryTriggerInteraction and Rigidbody. Nothing is simulated headless.
// Queries are answered against the BoxColliders that exist (each registers itself when made),
// keeping those that are not destroyed, enabled, on an active GameObject of a scene (not a
// Resources asset) and on a layer in the mask, each taken as its world-space axis-aligned box.
// As in Unity, a ray that starts inside a box does not hit that box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the 3D colliders. Its own bounds are an empty box at its transform.</summary>
    public class Collider : Component
    {
        public Collider()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        public bool isTrigger { get; set; }

        /// <summary>World-space box; empty (centre and size zero) while disabled or inactive, as in Unity.</summary>
        public Bounds bounds
        {
            get
            {
                if (!IsLive())
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                Vector3 min, max;
                WorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool IsLive()
        {
            return this != null && enabled && (object)gameObject != null && gameObject.activeInHierarchy;
        }

        internal virtual void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    /// <summary>A box collider: centre and size in local space, made world-space through its transform.</summary>
    public class BoxCollider : Collider
    {
        private static readonly List<BoxCollider> Registry = new List<BoxCollider>();

        public BoxCollider()
        {
            size = Vector3.one;
            lock (Registry)
            {
                Registry.Add(this);
            }
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        /// <summary>The axis-aligned box around the eight transformed corners.</summary>
        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 half = size * 0.5f;
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = new Vector3(
                    center.x + ((i & 1) == 0 ? -half.x : half.x),
                    center.y + ((i & 2) == 0 ? -half.y : half.y),
                    center.z + ((i & 4) == 0 ? -half.z : half.z));
                Vector3 p = t.TransformPoint(local);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        /// <summary>The registered colliders a query may meet; destroyed ones are dropped.</summary>
        internal static List<BoxCollider> Live(int layerMask, bool hitTriggers)
        {
            List<BoxCollider> result = new List<BoxCollider>();
            lock (Registry)
            {
                Registry.RemoveAll(c => c == null);
                foreach (BoxCollider c in Registry)
                {
                    // A Resources asset (prefab) is in no scene, so queries never meet it.
                    if (c.IsLive() && !c.gameObject._isAsset && (hitTriggers || !c.isTrigger) && ((layerMask >> c.gameObject.layer) & 1) != 0)
                    {
                        result.Add(c);
                    }
                }
            }
            return result;
        }
    }

    /// <summary>A 2D collider: only its enabled state is used.</summary>
    public class Collider2D : Behaviour
    {
        public Collider2D()
        {
        }
    }

    /// <summary>A contact of a collision.</summary>
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    /// <summary>A collision report; none is raised headless.</summary>
    public class Collision
    {
        public Collision()
        {
            contacts = new ContactPoint[0];
        }

        public ContactPoint[] contacts { get; internal set; }
    }

    /// <summary>A rigid body that is not simulated.</summary>
    public class Rigidbody : Component
    {
        public Rigidbody()
        {
        }

        public void AddForce(Vector3 force)
        {
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>Where a ray met a collider.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider collider { get; internal set; }
        internal float distance { get; set; }
    }

    /// <summary>Ray and box queries against the registered BoxColliders.</summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, maxDistance, layerMask, true, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, maxDistance, layerMask, true, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, true, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore, out hit);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Cast(start, d, d.magnitude, layerMask, true, out hitInfo);
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = AllHits(origin, direction, maxDistance, layerMask, true);
            return hits.ToArray();
        }

        /// <summary>The colliders whose world box overlaps the given box (orientation ignored).</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            Vector3 qMin = center - halfExtents;
            Vector3 qMax = center + halfExtents;
            foreach (BoxCollider c in BoxCollider.Live(layerMask, true))
            {
                Vector3 min, max;
                c.WorldBox(out min, out max);
                if (min.x < qMax.x && max.x > qMin.x && min.y < qMax.y && max.y > qMin.y && min.z < qMax.z && max.z > qMin.z)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool hitTriggers, out RaycastHit hitInfo)
        {
            List<RaycastHit> hits = AllHits(origin, direction, maxDistance, layerMask, hitTriggers);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        private static List<RaycastHit> AllHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool hitTriggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float length = direction.magnitude;
            if (length <= 0f || float.IsNaN(length))
            {
                return hits;
            }
            Vector3 dir = direction / length;
            foreach (BoxCollider c in BoxCollider.Live(layerMask, hitTriggers))
            {
                Vector3 min, max;
                c.WorldBox(out min, out max);
                float enter;
                Vector3 normal;
                if (Slab(origin, dir, min, max, out enter, out normal) && enter <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = c });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Ray against an axis-aligned box: the entry distance (>= 0) and the face normal there.
        private static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out Vector3 normal)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] mins = { min.x, min.y, min.z };
            float[] maxs = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (ds[axis] == 0f)
                {
                    if (os[axis] < mins[axis] || os[axis] > maxs[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mins[axis] - os[axis]) / ds[axis];
                float t2 = (maxs[axis] - os[axis]) / ds[axis];
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
                }
                if (t2 < exit)
                {
                    exit = t2;
                }
                if (enter > exit)
                {
                    return false;
                }
            }
            return enter >= 0f && exit >= enter;
        }
    }
}
