/*
 * Hands out colors from a static palette and paints a cube's renderer with a material cached per
 * color. RetrieveColor takes one color out of a shared set and refills the set when it is empty or
 * not yet created, while ReturnColor puts a color back. SetColor gives the renderer a material
 * cloned from the default material and tinted once for each color.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
    public class MatchGroupCube : MonoBehaviour
    {
        #region MATERIAL
        private static HashSet<Color> ColorList; 
        /// <summary>
        /// Shared across all instances, so every cube with the same color uses one material object.
        /// </summary>
        private static Dictionary<Color, Material> ColoredMaterial; 

        [SerializeField] private Material _defaultMaterial;
        [SerializeField] private MeshRenderer _renderer;

        /// <summary>
        /// The dictionary is created on first use, and a clone is made only for a color not seen
        /// before; later calls for that color get the cached material even if a different
        /// defaultMaterial is passed.
        /// </summary>
        private static Material GetMaterial(Color color, Material defaultMaterial)
        {
            if(ColoredMaterial == null)
                ColoredMaterial = new Dictionary<Color, Material>();

            if(!ColoredMaterial.ContainsKey(color))
            {
                var material   = new Material(defaultMaterial);
                material.color = color;

                ColoredMaterial.Add(color, material);
            }

            return ColoredMaterial[color];
        }

        public static Color RetrieveColor()
        {
            // Refilling when the set is empty makes the colors cycle again once all of them have
            // been taken.
            if(ColorList == null || (ColorList != null && ColorList.Count == 0))
            {
                ColorList = new HashSet<Color>();

                ColorList.Add(Color.red);
                ColorList.Add(Color.green);
                ColorList.Add(Color.blue);
                ColorList.Add(Color.green);
                ColorList.Add(Color.cyan);
                ColorList.Add(Color.magenta);
                ColorList.Add(Color.yellow);
                ColorList.Add(Color.gray);
                ColorList.Add(Color.black);
                ColorList.Add(Color.white);
                ColorList.Add(new Color32(255, 165, 0, 255));
                ColorList.Add(new Color32(0, 0, 160, 255));
                ColorList.Add(new Color32(173, 216, 230, 255));
                ColorList.Add(new Color32(128, 0, 128, 255));
                ColorList.Add(new Color32(0, 128, 0, 255));
                ColorList.Add(new Color32(128, 128, 0, 255));
            }

            // Takes the first color in the set's enumeration order and removes it, so later calls
            // get other colors until the set refills.
            var color = ColorList.ElementAt(0);
            ColorList.Remove(color);
            return color;
        }

        public static void ReturnColor(Color color)
        {
            // RetrieveColor must have run first so that the set exists.
            ColorList.Add(color);
        }

        public void SetColor(Color color)
        {
            // Assigning sharedMaterial keeps the renderer on the cached material instead of
            // creating its own copy.
            _renderer.sharedMaterial = GetMaterial(color, _defaultMaterial);
        }
        #endregion
    }
}
