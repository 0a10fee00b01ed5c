/*
 * Sprite names looked up in atlases, for team, gender, badge and button icons.
 */
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Derives from MonoBehaviour but holds only consts, which are read as ConstSprite.IconT
    /// without any instance or component.
    /// </summary>
    public class ConstSprite : MonoBehaviour
    {

        #region Atlases // Debug
        public const string IconT = "icon_tr";
        public const string IconCT = "icon_ct";

        public const string IconMale = "icon_male";
        public const string IconFemale = "icon_female";

        public const string IconBadgeTR = "icon_badgetr";
        public const string IconBadgeCT = "icon_badgect";
            
        /// <summary>
        /// Button sprites for normal and premium styles.
        /// </summary>
        public const string SpriteNormal = "btn_general";
        public const string SpritePremium = "btn_general2";


        #endregion


    }
}
