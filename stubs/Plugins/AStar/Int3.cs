// Stands in for the A* Pathfinding Project's integer position (Pathfinding.Int3): a point kept in
// whole thousandths of a world unit, turned back into a Vector3 by an explicit cast.
using UnityEngine;

namespace Pathfinding
{
    public struct Int3
    {
        private const float Precision = 1000f;

        public int x;
        public int y;
        public int z;

        public Int3(Vector3 position)
        {
            x = (int)System.Math.Round(position.x * Precision);
            y = (int)System.Math.Round(position.y * Precision);
            z = (int)System.Math.Round(position.z * Precision);
        }

        public static explicit operator Vector3(Int3 p)
        {
            return new Vector3(p.x / Precision, p.y / Precision, p.z / Precision);
        }
    }
}
