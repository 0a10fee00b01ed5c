/*
 * Holds a weapon's mesh parts and muzzle offset, and copies the meshes onto a player's skin
 * renderers. SwitchPart pushes MainMesh to the player's weapon renderer and MagzMesh to the
 * magazine renderer. The context-menu commands fill these fields from child objects.
 * AssignMuzzleData stores the muzzle placement relative to the weapon_r bone, and the helper and
 * spawn commands rebuild a world placement from that stored pair.
 */
using UnityEngine;

namespace TELVILIO
{
    public class WeaponSkin : CustomSkin
    {
        public SkinnedMeshRenderer MagzMesh;

        public Vector3 MuzzlePosition;
        public Quaternion MuzzleRotation;

        #region Switch Part
        /// <summary>
        /// The magazine renderer is hidden when this skin has no magazine mesh, and shown with it
        /// otherwise.
        /// </summary>
        public override void SwitchPart(PlayerSkinController playerSkin)
        {
            SwitchMesh(playerSkin.WeaponSkin, MainMesh);
            if (MagzMesh == null)
            {
                playerSkin.MagzSkin.gameObject.SetActive(false);
            }
            else
            {
                SwitchMesh(playerSkin.MagzSkin, MagzMesh);
                playerSkin.MagzSkin.gameObject.SetActive(true);
            }
        }

        [ContextMenu("Assign Default Skin")]
        public void AssignDefaultSkin()
        {
            // Takes the first SkinnedMeshRenderer found on this object or its children.
            MainMesh = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        [ContextMenu("Assign Sniper Skin")]
        public void AssignSniperSkin()
        {
            MainMesh = transform.Find("Sniper").GetComponent<SkinnedMeshRenderer>();
            MagzMesh = transform.Find("Magz_l").GetComponent<SkinnedMeshRenderer>();
        }
        
        [ContextMenu("Assign Muzzle Data")]
        public void AssignMuzzleData()
        {
            Transform muzzleBone = transform.Find("CS_Bone").Find("root").Find("pelvis").Find("spine").Find("chest").Find("shoulder_r").Find("upperarm_r").Find("lowerarm_r").Find("hand_r").Find("weapon_r");

            // The muzzle origin and aim come from the bounds centres of two marker meshes; the aim
            // is the direction from the first to the second.
            Vector3 oriPos = transform.Find("muzzle_ori").GetComponent<SkinnedMeshRenderer>().bounds.center;
            Vector3 dirPos = transform.Find("muzzle_dir").GetComponent<SkinnedMeshRenderer>().bounds.center;
            Vector3 dirVec = dirPos - oriPos;
            Quaternion dirRot = Quaternion.LookRotation(dirVec);

            // Stored in the weapon_r bone's local space, so the helper and spawn commands can
            // rebuild world placement with TransformPoint and bone.rotation * MuzzleRotation.
            MuzzlePosition = muzzleBone.InverseTransformPoint(oriPos);
            MuzzleRotation = Quaternion.Inverse(muzzleBone.rotation) * dirRot;
        }

        [ContextMenu("Create Helper Muzzle")]
        public void CreateHelperMuzzle()
        {
            Transform muzzleBone = transform.Find("CS_Bone").Find("root").Find("pelvis").Find("spine").Find("chest").Find("shoulder_r").Find("upperarm_r").Find("lowerarm_r").Find("hand_r").Find("weapon_r");

            GameObject muzzleObj = new GameObject("Helper Muzzle");
            Transform muzzle = muzzleObj.transform;

            muzzle.parent = muzzleBone;
            muzzle.position = muzzleBone.TransformPoint(MuzzlePosition);
            muzzle.rotation = muzzleBone.rotation * MuzzleRotation;

            Debug.Log("Muzzle Helper Created", muzzleObj);
        }

        [ContextMenu("Spawn Muzzle")]
        public void SpawnMuzzle()
        {
            if (!Application.isPlaying)
            {
                Debug.LogError("Can only be spawned when Playing");
                return;
            }

            Transform muzzleBone = transform.Find("CS_Bone").Find("root").Find("pelvis").Find("spine").Find("chest").Find("shoulder_r").Find("upperarm_r").Find("lowerarm_r").Find("hand_r").Find("weapon_r");

            string weaponID = string.Empty;

            // The object name's prefix picks the muzzle-flash asset suffix; with no matching
            // prefix, weaponID stays empty and the path ends at FX_MuzzleFlash_.
            if(name.StartsWith("PRG"))
            {
                weaponID = "Rifle";
            }
            else if(name.StartsWith("PLG"))
            {
                weaponID = "Sniper";
            }
            else if (name.StartsWith("PMG"))
            {
                weaponID = "SMG";
            }
            else if (name.StartsWith("PSG"))
            {
                weaponID = "Shotgun";
            }
            else if (name.StartsWith("SHG"))
            {
                weaponID = "Pistol";
            }

            GameObject muzzleObj = UtilGeneral.InstantiateObject("3D Assets/VFX/FX_MuzzleFlash_" + weaponID);
            muzzleObj.transform.position = muzzleBone.TransformPoint(MuzzlePosition);
            // Adds a -90 degree turn about Y on top of the stored muzzle rotation, and scales the
            // effect to 0.12.
            muzzleObj.transform.rotation = muzzleBone.rotation * MuzzleRotation * Quaternion.Euler(0, -90f, 0);
            muzzleObj.transform.localScale = Vector3.one * 0.12f;
            muzzleObj.SetActive(true);
        }
        #endregion
    }
}
