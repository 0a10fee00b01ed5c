using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Scene-view drawing for debugging.
    /// </summary>
    public static class ExtDebug
    {
        /// <summary>
        /// Draws the twelve edges of a box given by its centre, half extents and rotation.
        /// </summary>
        public static void DrawBox(Vector3 pos, Vector3 halfExtents, Quaternion rot, Color color)
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < corners.Length; i++)
            {
                // Bit 0, 1 and 2 of i pick the sign on x, y and z.
                Vector3 local = new Vector3(
                    (i & 1) == 0 ? -halfExtents.x : halfExtents.x,
                    (i & 2) == 0 ? -halfExtents.y : halfExtents.y,
                    (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
                corners[i] = pos + rot * local;
            }

            // Corners one bit apart share an edge.
            for (int i = 0; i < corners.Length; i++)
            {
                for (int bit = 1; bit < corners.Length; bit <<= 1)
                {
                    if ((i & bit) == 0)
                    {
                        Debug.DrawLine(corners[i], corners[i | bit]);
                    }
                }
            }
        }
    }
}
