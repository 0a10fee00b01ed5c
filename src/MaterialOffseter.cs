/*
 * Scrolls the main texture of each listed material every frame, each by its own speed per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialOffseter : MonoBehaviour {

    public List<MaterialGroup> MatsGroup = new List<MaterialGroup>();

    void Update() {
        foreach (var mat in MatsGroup) {
            // pos keeps the running offset, so speed (0.5, 0) moves the offset 0.5 along x each
            // second.
            mat.material.SetTextureOffset("_MainTex", mat.pos += mat.speed * Time.deltaTime);
        }
    }

    [System.Serializable]
    public class MaterialGroup {
        public Material material;
        public Vector2 speed;

        [HideInInspector]
        public Vector2 pos;
    }
}
