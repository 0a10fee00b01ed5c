/*
 * Keeps the weapon catalogue in both a list and an id-keyed dictionary, rebuilds both from JSON
 * and lets single entries be replaced by edited data. Each JSON entry becomes a
 * GameWeaponExplosive when its WeaponType is 7 and a GameWeaponGeneral otherwise. The typed
 * getters cast to whichever subclass that choice produced.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TELVILIO
{
    public class CollectionWeapons : BaseCollectionSystem<CollectionWeapons, GameWeaponBase>
    {
        private const int WeaponTypeGrenade = 7;

        public override void SyncListWithJson(JToken jsondata)
        {
            // Both containers are replaced, so entries from any earlier load are discarded.
            DataList = new List<GameWeaponBase>();
            DataDict = new Dictionary<string, GameWeaponBase>();

            List<JToken> dataList = jsondata.ToObject<List<JToken>>();
            foreach (JToken data in dataList)
            {
                GameWeaponBase tempWeapon = null;
                // Every entry needs a numeric WeaponType; it decides which subclass the entry is
                // deserialized into.
                int weaponType = (int) data["WeaponType"];
                switch (weaponType)
                {
                    case WeaponTypeGrenade:
                        tempWeapon = data.ToObject<GameWeaponExplosive>();
                        break;
                    default:
                        tempWeapon = data.ToObject<GameWeaponGeneral>();
                        break;
                }
                DataList.Add(tempWeapon);
                // A duplicate WeaponID in the JSON makes Add throw here.
                DataDict.Add(tempWeapon.WeaponID, tempWeapon);
            }
        }

        /// <summary>
        /// Removes the current entry for the new data's DataID and appends the replacement, so the
        /// weapon moves to the end of DataList. The dictionary assignment overwrites the entry or
        /// adds it.
        /// </summary>
        public void SyncNewDataExplosive(ScriptableWeaponExplosive newWeapon)
        {
            string id = newWeapon.GetData().DataID;
            GameWeaponExplosive curWeapon = GetWeaponExplosive(id);
            DataList.Remove(curWeapon);
            DataList.Add(newWeapon.GetData());
            DataDict[id] = newWeapon.GetData();
        }

        public void SyncNewDataGeneral(ScriptableWeapon newWeapon)
        {
            string id = newWeapon.GetData().DataID;
            GameWeaponGeneral curWeapon = GetWeaponGeneral(id);
            DataList.Remove(curWeapon);
            DataList.Add(newWeapon.GetData());
            DataDict[id] = newWeapon.GetData();
        }

        /// <summary>
        /// Throws InvalidCastException if the entry was loaded as an explosive rather than a
        /// general weapon.
        /// </summary>
        public GameWeaponGeneral GetWeaponGeneral(string ID)
        {
            return (GameWeaponGeneral) GetData(ID);
        }

        public GameWeaponExplosive GetWeaponExplosive(string ID)
        {
            return (GameWeaponExplosive) GetData(ID);
        }
    }
}
