// Stands in for Unity's UnityEngine.LayerMask: layer names to numbers from a fixed table of the
// layers the game names (its numeric layers 14, 16, 17 and 25 are left free).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "3D Environment", 8 },
            { "Clicked 3D Pellano Object", 9 },
            { "Pellano Floor", 10 },
        };

        /// <summary>The layer's number, or -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && _layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        /// <summary>A bit mask of the named layers; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
