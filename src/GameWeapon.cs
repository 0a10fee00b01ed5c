/*
 * Describes weapon records as a base type with shared stats plus general and explosive subtypes.
 * All three are marked Serializable and keyed by WeaponID through DataID.
 */
namespace TELVILIO
{
    using UnityEngine;

    [System.Serializable]
    public class GameWeaponBase : BaseDataSystem
    {
        #region Json Override

        public string WeaponID;
        public string Name;
        public int Rarity;
        public string Model;
        public int RefillPrice;
        public int WeaponType;
        public int AnimType;
        public string AccGrade;
        public int Damage;
        public string RangeGrade;
        public int MoveBoost;

        public float SoundDistance;
        #endregion

        #region Get Value

        public string DataID => WeaponID;

        /// <summary>
        /// This falls back to WeaponID when Model is null or empty, so a weapon without its own
        /// model uses its id as the model key.
        /// </summary>
        public string ModelID => !string.IsNullOrEmpty(Model) ? Model : WeaponID;

        #endregion
    }

    [System.Serializable]
    public class GameWeaponGeneral : GameWeaponBase
    {
        /// <summary>
        /// Short, Best and Long hold one value per range band, and the same shape serves both
        /// Accuracy and Range.
        /// </summary>
        [System.Serializable]
        public class RangeData
        {
            public float Short;
            public float Best;
            public float Long;
        }

        public int Magazine;
        public int MaxAmmo;
        public int Weight;

        public float ReloadTime;
        public float FireRate;

        public RangeData Accuracy;
        public RangeData Range;
    }

    [System.Serializable]
    public class GameWeaponExplosive : GameWeaponBase
    {
        public int ExplosiveType;
        public int EffectType;
    }
}
