/*
 * Switches Unity's quality level by index. IndexSimple and IndexFantastic only fit if the
 * project's quality list has those levels at positions 0 and 1.
 */
using UnityEngine;
namespace TELVILIO
{
    public static class UtilQuality
    {
        public const int IndexSimple = 0;
        public const int IndexFantastic = 1;

        public static void SetQualitySettings(int qualityIndex)
        {
            // true makes Unity apply expensive changes at once.
            QualitySettings.SetQualityLevel(qualityIndex, true);
        }
    }
}
