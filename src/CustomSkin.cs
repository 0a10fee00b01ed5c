/*
 * MonoBehaviour base with a main skinned mesh, an empty virtual SwitchPart hook, and a helper that
 * makes one renderer share another's mesh and materials.
 */
using UnityEngine;

namespace TELVILIO
{
    public class CustomSkin : MonoBehaviour
    {
        public SkinnedMeshRenderer MainMesh;

        public virtual void SwitchPart(PlayerSkinController playerSkin)
        {
        }

        protected void SwitchMesh(SkinnedMeshRenderer target, SkinnedMeshRenderer source)
        {
            target.sharedMesh = source.sharedMesh;
            target.sharedMaterials = source.sharedMaterials;
        }
    }
}
