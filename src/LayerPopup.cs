/*
 * Popup with its own cameras, each given a render order and a world position per layer depth.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TELVILIO
{
    public class LayerPopup : BasePopup
    {
        public Transform PrefabParent;
        public Camera[] CameraList;

        public override void SetDepth(int depth, Transform parent)
        {
            base.SetDepth(depth, parent);
            // Depth 120 gives realDepth 20, so the cameras get depths 92, 92.001 and 92.002 in
            // list order and the popup moves to x = 20000, keeping layers apart.
            int realDepth = depth - 100;

            for (int i = 0; i < CameraList.Length; i++)
            {
                CameraList[i].depth = 90 + ((realDepth) / 10f) + (i / 1000f);
            }
            transform.position = new Vector3(realDepth * 1000, 0, 0);
        }

        [ContextMenu("Quick Setup")]
        void QuickSetup()
        {
            List<Camera> comp = UtilGeneral.GetComponentRecursive<Camera>(transform);

            CameraList = comp.OrderBy(camera => camera.depth).ToArray();
        }

    }
}
