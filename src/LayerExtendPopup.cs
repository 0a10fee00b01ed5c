/*
 * Generic popup base whose ScreenShowPopup asks BaseScreen to show a popup typed as T.
 */
using UnityEngine;

namespace TELVILIO
{
    public class LayerExtendPopup<T> : LayerPopup where T : LayerExtendPopup<T>
    {
        public static T ScreenShowPopup(string prefabPath)
        {
            return BaseScreen.GetBaseInstance().ShowPopup<T>(prefabPath);
        }

    }
}
