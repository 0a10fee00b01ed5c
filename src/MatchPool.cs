/*
 * Keeps one persistent set of object pools, cached prefab references and sound clips for a match,
 * reached through a static instance. CreateInstance instantiates a prefab by path when no instance
 * exists, and Awake sets the instance, keeps it across scene loads and builds the fixed pools and
 * the sound lookup from inspector arrays. Before play, PrepareCostume and PrepareWeapon load
 * character and weapon references and size the muzzle and explosive pools from weapon counts. Get
 * methods hand out pooled objects or cached references, Store methods return damage and explosive
 * objects, and RetrieveAllUsedPool recalls outstanding objects in bulk.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
    public class MatchPool : MonoBehaviour {

        #region VARIABLE COLLECTIONS
        /// <summary>
        /// The values start at 1 and are matched against the integer weapon type from weapon data
        /// in PrepareWeapon; explosives use 7, which has no member here.
        /// </summary>
        public enum Weapon
        {
            Rifle  = 1,
            Sniper = 2,
            SMG    = 3,
            Shotgun= 4,
            Pistol = 5,
            Knife  = 6,
        }

        /// <summary>
        /// These are the keys of _soundPool, which Awake fills from the Sounds array.
        /// </summary>
        public enum Sound
        {
            Shoot, Reload, Kill, RoundWin, RoundLose, StepLeft, StepRight,
            BombTick, BombPlanting, BombExploded,
            ExplosiveThrow, ExplosiveFall, ExplosiveExplode, RoundStart,
            RoundFinal, TacticSelect, BattleStart, 
            WinTerrorist, WinCounterTerrorist,
            BombPlanted, BombDefused, ApplauseShort, ApplauseLong,
            TraitPositive, TraitNegative,
            KillKnife, KillFirst, KillDouble, KillTriple, KillQuad, KillPenta,
            DiedMale, DiedFemale, MatchWin, MatchLose,
            EXP,
        };

        /// <summary>
        /// Each entry in Muzzles maps a weapon type to the muzzle prefab whose pool Awake builds.
        /// </summary>
        [System.Serializable]
        public class MuzzleObject
        {
            public Weapon      WeaponType;
            public GameObject  Object;
        }

        [System.Serializable]
        public class SoundData
        {
            public Sound      SoundType;
            public AudioClip  Clip;
        }

        /// <summary>
        /// WeaponSubType is the key that GetBlood uses to pick a pool.
        /// </summary>
        [System.Serializable]
        public class BloodObject
        {
            public int        WeaponSubType;
            public GameObject Object;
        }
        #endregion

        #region PER DEVICE VARIABLES
        /// <summary>
        /// Weapons of this type get their own projectile and effect pools instead of sharing a
        /// muzzle pool.
        /// </summary>
        const int WeaponTypeExplosive = 7;

        /// <summary>
        /// Set in Awake and cleared by Destroy.
        /// </summary>
        static MatchPool Instance;

        public Transform          Pool3D;
        public Transform          Pool2D;
        public MatchDamage        DamageNormal;
        public MatchDamage        DamageMiss;
        public MatchDamage        DamageCrit;
        public ExplosiveController ExplosiveFocus;
        public LineRenderer       TraitTarget;
        public WeaponSkin         BombWeapon;
        public MuzzleObject[]     Muzzles;
        public SoundData[]        Sounds;
        public BloodObject[]      Bloods;

        // POOLING
        ObjectPool<MatchDamage>    _poolDamageNormal;
        ObjectPool<MatchDamage>    _poolDamageMiss;
        ObjectPool<MatchDamage>    _poolDamageCrit;
        ObjectPool<ExplosiveController>
                                   _poolExplosiveFocus;
        ObjectPool<LineRenderer>   _poolTraitTarget;
        /// <summary>
        /// Holds one pool per Muzzles entry, keyed by the weapon type cast to int.
        /// </summary>
        Dictionary<int, ObjectPool> 
                                   _poolMuzzle;
        /// <summary>
        /// Keyed by weapon ID and filled lazily in PrepareWeapon.
        /// </summary>
        Dictionary<string, ObjectPool>
                                   _poolExplosiveProjectile;
        /// <summary>
        /// Keyed by explosive effect type, so explosives with the same effect share one pool.
        /// </summary>
        Dictionary<int, ObjectPool>
                                   _poolExplosiveEffect;
        Dictionary<int, ObjectPool>
                                   _poolBlood;

        /// <summary>
        /// Prefab references are cached here by ID, not pooled.
        /// </summary>
        Dictionary<string, CharaSkin>
                                   _costumes;

        Dictionary<string, WeaponSkin>
                                   _weapons;

        // SOUND
        Dictionary<Sound, AudioClip> _soundPool;

        public static MatchPool GetInstance() {
            return Instance;
        }

        /// <summary>
        /// The inner call takes an argument, so it resolves to UnityEngine.Object.Destroy; clearing
        /// Instance lets CreateInstance build a new one.
        /// </summary>
        public static void Destroy()
        {
            if(Instance != null)
            {
                Destroy(Instance.gameObject);
                Instance = null;
            }
        }

        /// <summary>
        /// Instance is set only when the new object's Awake runs.
        /// </summary>
        public static void CreateInstance()
        {
            // Load only when instance is null
            if(Instance == null)
            {
                var path = "Prefab 3D/Match Pool";
                UtilGeneral.InstantiateObject(path);
            }
        }

        void Awake()
        {
            // If more than one of these objects exists, the last one to run Awake becomes the
            // instance.
            Instance = this;

            // Make sure not dispose when level is loaded
            DontDestroyOnLoad(gameObject); 

            // Initialize pooling distionary
            _costumes = new Dictionary<string, CharaSkin>();
            _weapons  = new Dictionary<string, WeaponSkin>();

            // Initialize sound pool
            _soundPool = new Dictionary<Sound, AudioClip>();
            // A later entry with the same SoundType overwrites an earlier one.
            foreach(var soundData in Sounds)
            {
                _soundPool[soundData.SoundType] = soundData.Clip;
            }

            // Initialize resource pooling
            _poolExplosiveProjectile = new Dictionary<string, ObjectPool>();
            _poolExplosiveEffect     = new Dictionary<int, ObjectPool>();

            // The damage pools start with 20, 15 and 5 objects, and the explosive focus pool
            // starts empty until PrepareWeapon sizes it.
            _poolDamageNormal        = new ObjectPool<MatchDamage>(DamageNormal, 20, Pool2D);
            _poolDamageMiss          = new ObjectPool<MatchDamage>(DamageMiss,   15, Pool2D);
            _poolDamageCrit          = new ObjectPool<MatchDamage>(DamageCrit,    5, Pool2D);
            _poolExplosiveFocus      = new ObjectPool<ExplosiveController>(ExplosiveFocus, 0, Pool3D);
            _poolTraitTarget         = new ObjectPool<LineRenderer>(TraitTarget, 5, Pool3D);

            _poolMuzzle              = new Dictionary<int, ObjectPool>();
            foreach(var muzzleData in Muzzles)
               _poolMuzzle[(int)(muzzleData.WeaponType)] = new ObjectPool(muzzleData.Object, 0, Pool3D);

            _poolBlood               = new Dictionary<int, ObjectPool>();
            foreach(var bloodData in Bloods)
                _poolBlood[bloodData.WeaponSubType] = new ObjectPool(bloodData.Object, 0, Pool3D);
        }

        /// <summary>
        /// Loads the reference once per ID, so repeat calls do nothing; GetCostume throws
        /// KeyNotFoundException for an ID that was never prepared.
        /// </summary>
        public void PrepareCostume(string costumeID)
        {
            if(!_costumes.ContainsKey(costumeID))
            {
                string    path   = string.Format("3D Assets/Chara/{0}", costumeID);
                CharaSkin target = UtilGeneral.GetPrefabReference<CharaSkin>(path);
                    
                _costumes.Add(costumeID, target);
            }
        }

        /// <summary>
        /// For each weapon ID and count, non-explosive counts are grouped by weapon type for the
        /// shared muzzle pools, while explosives get a projectile pool per ID and an effect pool
        /// per effect type, both created or resized with that count.
        /// </summary>
        public void PrepareWeapon(Dictionary<string, int> weaponCounter)
        {
            // Check for only pool which can be shared
            var shareableWeaponType = new Dictionary<int, int>();
            int explosiveCounter = 0;
            foreach(KeyValuePair<string, int> pair in weaponCounter)
            {
                // Retrieve all data from weapon database
                string key   = pair.Key;
                int    value = pair.Value;
                var data     = CollectionWeapons.GetInstance().GetData(pair.Key);

                // Check if weapon type is not explosive, it means it can be shared
                if(data.WeaponType != WeaponTypeExplosive)
                {
                    // Grouping by type lets weapons of one type share a single muzzle pool.
                    UtilGeneral.AddCounter(data.WeaponType, value, shareableWeaponType);
                }
                else
                {
                    // Adds one per explosive ID, not its count, so the focus pool size is the
                    // number of distinct explosives in this call.
                    explosiveCounter += 1;
                    var temp = (GameWeaponExplosive) data;
                    // The effect type from the explosive data selects the shared effect pool.
                    int effectType = temp.EffectType;

                    // Explosive projectile
                    if(!_poolExplosiveProjectile.ContainsKey(key))
                    {
                        string path = UtilModel.GetWeaponPath(data);
                        _poolExplosiveProjectile.Add(key, new ObjectPool(path, value, Pool3D));
                    }
                    else
                    {
                        // A pool left from an earlier call is kept and given the new count.
                        _poolExplosiveProjectile[key].SetPoolCount(value);
                    }

                    // Effect
                    if(!_poolExplosiveEffect.ContainsKey(effectType))
                    {
                        string path = string.Format("3D Assets/VFX/Explosive_{0}", effectType);
                        _poolExplosiveEffect.Add(effectType, new ObjectPool(path, value, Pool3D));
                    }
                    else
                    {
                        // When several explosives share an effect type, each passes its own count
                        // here in dictionary order.
                        _poolExplosiveEffect[effectType].SetPoolCount(value);
                    }
                }

                // Database
                if(!_weapons.ContainsKey(key))
                {
                    var target = UtilModel.GetWeaponRef(data);
                    _weapons.Add(key, target);
                }
            }

            // Add shareable weapon to pool
            foreach(KeyValuePair<int, int> pair in shareableWeaponType)
            {
                int weaponType = pair.Key;
                int value      = pair.Value;

                // The muzzle pool size is the count times a per-type factor; for example, a count
                // of 3 rifles gives 3 × 12 = 36, and a type with no case gets 0.
                int multiply = 0;
                switch(weaponType)
                {
                    case (int)Weapon.Rifle:
                        multiply = 12;
                        break;
                    case (int)Weapon.Sniper:
                        multiply = 1;
                        break;
                    case (int)Weapon.SMG:
                        multiply = 14;
                        break;
                    case (int)Weapon.Shotgun:
                        multiply = 4;
                        break;
                    case (int)Weapon.Pistol:
                        multiply = 2;
                        break;
                    case (int)Weapon.Knife:
                        multiply = 1;
                        break;
                }

                // Every non-explosive type that appears needs a Muzzles entry, or this lookup
                // throws KeyNotFoundException.
                _poolMuzzle[weaponType].SetPoolCount(value * multiply);
            }
                
            // Sized to the number of distinct explosive IDs counted above.
            _poolExplosiveFocus.SetPoolCount(explosiveCounter);
        }

        public GameObject GetMuzzle(int weaponType)
        {
            return _poolMuzzle[weaponType].GetFromPool();
        }

        public GameObject GetBlood(int weaponSubType)
        {
            var pool = _poolBlood[weaponSubType];
            return pool.GetFromPool();
        }

        public LineRenderer GetTraitTarget()
        {
            return _poolTraitTarget.GetFromPool();
        }

        public ExplosiveController GetExplosiveFocus()
        {
            return _poolExplosiveFocus.GetFromPool();
        }

        /// <summary>
        /// Any other damage type yields null.
        /// </summary>
        ObjectPool<MatchDamage> GetDamagePool(MatchDamage.DamageType type)
        {
            switch(type)
            {
                case MatchDamage.DamageType.Normal  :
                    return _poolDamageNormal;
                case MatchDamage.DamageType.Miss    :
                    return _poolDamageMiss;
                case MatchDamage.DamageType.Critical:
                    return _poolDamageCrit;
                default :
                    return null;
            }
        }

        public MatchDamage GetDamageUI(MatchDamage.DamageType type)
        {
            var pool = GetDamagePool(type);
            return pool.GetFromPool();
        }

        public GameObject GetExplosiveProjectile(string weaponID)
        {
            return _poolExplosiveProjectile[weaponID].GetFromPool();
        }

        public GameObject GetExplosiveEffect(int explosiveEffect)
        {
            return _poolExplosiveEffect[explosiveEffect].GetFromPool();
        }

        public CharaSkin GetCostume(string costumeID)
        {
            return _costumes[costumeID];
        }

        public WeaponSkin GetWeapon(string weaponID)
        {
            return _weapons[weaponID];
        }

        public WeaponSkin GetBomb()
        {
            return BombWeapon;
        }

        public AudioClip GetSound(Sound soundType)
        {
            return _soundPool[soundType];
        }

        public void StoreDamage(MatchDamage damage)
        {
            // The damage goes back to the pool chosen by its Type, so Type has to match the pool
            // it was taken from.
            var pool = GetDamagePool(damage.Type);
            pool.StoreToPool(damage);
        }

        public void StoreExplosive(string weaponID, ExplosiveController explosiveFocus, GameObject explosiveProjectile)
        {
            // The focus goes back to its single shared pool, and weaponID selects the projectile
            // pool.
            _poolExplosiveFocus.StoreToPool(explosiveFocus);
            _poolExplosiveProjectile[weaponID].StoreToPool(explosiveProjectile);
        }

        public void RetrieveAllUsedPool()
        {
            _poolDamageNormal.RetrieveAllUsedPool();
            _poolDamageMiss.RetrieveAllUsedPool();
            _poolDamageCrit.RetrieveAllUsedPool();
            _poolExplosiveFocus.RetrieveAllUsedPool();

            foreach(var pool in _poolMuzzle)
            {
                pool.Value.RetrieveAllUsedPool();
            }

            foreach(var pool in _poolExplosiveProjectile)
            {
                pool.Value.RetrieveAllUsedPool();
            }

            foreach(var pool in _poolExplosiveEffect)
            {
                pool.Value.RetrieveAllUsedPool();
            }

            foreach(var pool in _poolBlood)
            {
                pool.Value.RetrieveAllUsedPool();
            }
        }
        #endregion
    }
}
