/*
 * Switches a match character between a male and a female figure, activating only the chosen one
 * and remembering it as Current. It then applies a costume and, optionally, a weapon, taken from a
 * MatchPool or looked up by ID. The weapon and pose methods act on Current, so one of the
 * costume-changing methods must run first to set it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class MatchSkinContainer : MonoBehaviour
    {
        public MatchSkinController MaleSkin;
        public MatchSkinController FemaleSkin;

        private MatchSkinController _currentController;
        public MatchSkinController Current
        {
            get
            {
                return _currentController;
            }
        }

        private void ChangeSkin(bool isMale, CharaSkin costumeSkin)
        {
            _currentController = GetFigure(isMale);

            _currentController.ChangeSkin(costumeSkin);
        }

        public void ChangeSet(GameMatchCostumeData costumeData, MatchPool matchPool)
        {
            var costumeSkin = matchPool.GetCostume(costumeData.CostumeID);

            // A Gender value of true selects the male figure. The weapon is then hidden, so this
            // overload shows the costume alone.
            ChangeSkin(costumeData.Gender, costumeSkin);
            _currentController.HideWeapon();
        }

        public void ChangeSet(GameMatchCostumeData costumeData, string weaponID, MatchPool matchPool)
        {
            var costumeSkin = matchPool.GetCostume(costumeData.CostumeID);
            var weapon = matchPool.GetWeapon(weaponID);

            ChangeSkin(costumeData.Gender, costumeSkin);
            _currentController.ChangeWeapon(weapon);
        }

        public void ChangeWeaponSkin(string weaponID, MatchPool matchPool)
        {
            var matchCount = new Dictionary<string, int>();
            // The pool is given an empty count dictionary to prepare its weapons before the weapon
            // is looked up.
            matchPool.PrepareWeapon(matchCount);
            var weapon = matchPool.GetWeapon(weaponID);

            _currentController.ChangeWeapon(weapon);
        }

        public void SetWeaponPose(string weaponID)
        {
            _currentController.Viewer.SetWeaponAnim(weaponID);
        }

        public void ChangeCostume(string costumeID, bool isHideWeapon = true)
        {
            bool isMale = true;

            // Default costumes use the male figure; any other costume takes its gender from the
            // costume collection. The skin is then loaded by ID through the controller.
            if (!UtilCostume.IsDefaultMatchCostume(costumeID))
            {
                isMale = CollectionMatchCostumes.GetInstance().GetData(costumeID).Gender;
            }

            _currentController = GetFigure(isMale);

            _currentController.ChangeSkin(costumeID);
        }

        public MatchSkinController GetFigure(bool isMale)
        {
            MaleSkin.gameObject.SetActive(isMale);
            FemaleSkin.gameObject.SetActive(!isMale);

            return isMale ? MaleSkin : FemaleSkin;
        }
    }
}
