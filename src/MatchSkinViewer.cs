/*
 * Drives the match character's animator by weapon animation type. A weapon ID is looked up to its
 * AnimType, which is written to the "AnimType" integer parameter, and a separate idle flag can be
 * toggled.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchSkinViewer : MonoBehaviour
    {
        public Animator Anim;

        public void SetWeaponAnim(string weaponID)
        {
            var weaponData = CollectionWeapons.GetInstance().GetData(weaponID);
            int weaponAnimType = weaponData.AnimType;

            SetWeaponAnim(weaponAnimType);
        }

        public void SetWeaponAnim(int animType)
        {
            Anim.SetInteger("AnimType", animType);

            // Trigger transition
            if (animType == 0)
            {
                // Only type 0 also fires TriggerNoEquip; other types set the integer alone.
                Anim.SetTrigger("TriggerNoEquip");
            }
        }

        public void SetIdleAnim(bool isActive)
        {
            Anim.SetBool("Idle", isActive);
        }

    }
}
