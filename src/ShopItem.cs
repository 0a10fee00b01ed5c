/*
 * Drives the weapon and skin tabs of the shop item view and their new-item badges. Tab methods
 * forward a weapon or costume category to the container, and Show opens a tab on its first
 * category. NotifInit groups the user's fresh shop item IDs by badge index, shows a badge for each
 * non-empty group, and shows a tab badge when any group badge is on. UpdateNotification later
 * removes one ID at a time and hides badges as groups empty. Initialize must run before
 * UpdateNotification, since it builds the groups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
    public class ShopItem : MonoBehaviour
    {
        public ShopItemContainer Container;
        public GameObject TabWeapon;
        public GameObject TabSkin;
        public BlockToggleVisual ToggleRifle;
        public BlockToggleVisual ToggleSMG;
        public BlockToggleVisual ToggleShotgun;
        public BlockToggleVisual ToggleSniper;
        public BlockToggleVisual TogglePistol;
        public BlockToggleVisual ToggleKnife;
        public BlockToggleVisual ToggleExplosive;
        public BlockToggleVisual ToggleCT;
        public GameObject NotifTabWeapon;
        public GameObject NotifTabCostume;
        public GameObject[] NotifWeaponType;
        public GameObject[] NotifCostumeType;

        /// <summary>
        /// Badge index to fresh item IDs not yet seen; a list exists only once an ID was added to
        /// it.
        /// </summary>
        private Dictionary<int, List<string>> _weaponDict;
        private Dictionary<int, List<string>> _costumeDict;
        /// <summary>
        /// Counts of currently shown type badges; a tab badge is hidden when its count drops to
        /// zero.
        /// </summary>
        private int _weaponNotifActive;
        private int _costumeNotifActive;

        //--- Public Interface
        public void Initialize()
        {
            Container.Initialize();
            NotifInit();
        }
        public void Show(EnumShop type)
        {
            switch (type)
            {
                case EnumShop.Weapon:
                    TabWeapon.SetActive(true);
                    TabSkin.SetActive(false);
                    // The tab content is loaded and the toggle is selected so the highlighted
                    // toggle matches the shown category: Rifle for weapons, CT for skins.
                    TabRifle();
                    ToggleRifle.Select();
                    break;
                case EnumShop.Skin:
                    TabWeapon.SetActive(false);
                    TabSkin.SetActive(true);
                    TabCT();
                    ToggleCT.Select();
                    break;
                default:
                    Debug.LogError("Type not recognize.");
                    break;
            }
        }

        public void TabRifle()
        {
            Container.ShowWeapon(EnumWeapon.Rifle);
        }

        public void TabSniper()
        {
            Container.ShowWeapon(EnumWeapon.Sniper);
        }

        public void TabShotgun()
        {
            Container.ShowWeapon(EnumWeapon.Shotgun);
        }

        public void TabSMG()
        {
            Container.ShowWeapon(EnumWeapon.SMG);
        }

        public void TabPistol()
        {
            Container.ShowWeapon(EnumWeapon.Pistol);
        }

        public void TabKnife()
        {
            Container.ShowWeapon(EnumWeapon.Knife);
        }

        public void TabExplosive()
        {
            Container.ShowWeapon(EnumWeapon.Explosive);
        }

        public void TabCT()
        {
            Container.ShowSkin(EnumCostume.MatchCT);
        }

        public void TabTero()
        {
            Container.ShowSkin(EnumCostume.MatchTero);
        }

        public void TabHead()
        {
            Container.ShowSkin(EnumCostume.PellanoHead);
        }

        public void TabTorso()
        {
            Container.ShowSkin(EnumCostume.PellanoTorso);
        }

        public void TabBottom()
        {
            Container.ShowSkin(EnumCostume.PellanoBottom);
        }

        public void TabFootwear()
        {
            Container.ShowSkin(EnumCostume.PellanoFootwear);
        }

        private void NotifInit()
        {
            UserDataPersistenceSystem.UserFreshItem freshItem = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().FreshItem;
            HashSet<string> freshItemSet = freshItem.Shop;

            _weaponDict = new Dictionary<int, List<string>>();
            _costumeDict = new Dictionary<int, List<string>>();
            CollectionWeapons collectionWeapons = CollectionWeapons.GetInstance();

            CollectionPellanoCostumes collectionPellano = CollectionPellanoCostumes.GetInstance();

            CollectionMatchCostumes collectionMatch = CollectionMatchCostumes.GetInstance();



            // The fresh set is a HashSet, so each ID is grouped once. An ID is checked against
            // weapons, then Pellano costumes, then match costumes; one found in none is only
            // logged.
            foreach (string itemID in freshItemSet)
            {
                if (collectionWeapons.HaveData(itemID))
                {
                    GameWeaponBase gameWeapon = collectionWeapons.GetData(itemID);
                    // Example: a weapon of type 3 goes into group 2, shown by NotifWeaponType[2].
                    int index = WeaponIndex(gameWeapon.WeaponType);
                    if (!_weaponDict.ContainsKey(index))
                    {
                        _weaponDict.Add(index, new List<string>());
                    }
                    _weaponDict[index].Add(gameWeapon.WeaponID);
                }
                else if (collectionPellano.HaveData(itemID))
                {
                    GamePellanoCostumeData gamePellano = collectionPellano.GetData(itemID);
                    int index = ApparelIndex(gamePellano.Type);
                    if (!_costumeDict.ContainsKey(index))
                    {
                        _costumeDict.Add(index, new List<string>());
                    }
                    _costumeDict[index].Add(gamePellano.CostumeID);
                }
                else if (collectionMatch.HaveData(itemID))
                {
                    GameMatchCostumeData gameMatch = collectionMatch.GetData(itemID);
                    // Match skins of team CT use costume index 0 and any other team uses index 1.
                    int index = SkinIndex(gameMatch.Team);
                    if (!_costumeDict.ContainsKey(index))
                    {
                        _costumeDict.Add(index, new List<string>());
                    }
                    _costumeDict[index].Add(gameMatch.CostumeID);
                }
                else
                {
                    Debug.LogWarning(string.Format("[NOTIF] item id [{0}] not valid.", itemID));
                }
            }

            // weapon
            _weaponNotifActive = 0;
            // A type badge is shown only for an index within the array whose group has items;
            // groups whose index lies past the array end are neither shown nor counted.
            for (int i = 0; i < NotifWeaponType.Length; i++)
            {
                GameObject notifBlock = NotifWeaponType[i];
                bool visible = _weaponDict.ContainsKey(i) && _weaponDict[i].Count > 0;
                notifBlock.SetActive(visible);
                if (visible)
                {
                    _weaponNotifActive++;
                }
            }
            // The tab badge is on when at least one type badge is on.
            NotifTabWeapon.SetActive(_weaponNotifActive > 0);

            // costume
            _costumeNotifActive = 0;
            for (int i = 0; i < NotifCostumeType.Length; i++)
            {
                GameObject notifBlock = NotifCostumeType[i];
                bool visible = _costumeDict.ContainsKey(i) && _costumeDict[i].Count > 0;
                notifBlock.SetActive(visible);
                if (visible)
                {
                    _costumeNotifActive++;
                }
            }
            NotifTabCostume.SetActive(_costumeNotifActive > 0);

            Debug.Log(string.Format("[NOTIF-ACTIVE] weapon: {0} costume: {1}", _weaponNotifActive, _costumeNotifActive));
        }

        /// <summary>
        /// Called once a card is seen. Removes the ID from its group and, only when that removal
        /// empties the group, hides the type badge and decrements the count. Remove returns false
        /// for an ID already removed, so repeated calls for the same item change nothing.
        /// </summary>
        public void UpdateNotification(bool isWeapon,string itemID)
        {
            if (isWeapon)
            {
                // The weapon branch requires the ID to exist in CollectionWeapons, as it is looked
                // up without a HaveData check.
                GameWeaponBase gameWeapon = CollectionWeapons.GetInstance().GetData(itemID);
                int index = WeaponIndex(gameWeapon.WeaponType);
                if (!_weaponDict.ContainsKey(index))
                {
                    // No group means no fresh items of this type were found at init, so there is
                    // nothing to hide.
                    return;
                }

                bool removed = _weaponDict[index].Remove(gameWeapon.WeaponID);
                if (removed)
                {
                    // jika grup senjata sudah kosong, sembunyikan notif grup
                    if (_weaponDict[index].Count == 0)
                    {
                        NotifWeaponType[index].SetActive(false);

                        // cek apakah notif tab senjata sudah kosong, jika ya sembunyikan
                        if (--_weaponNotifActive == 0)
                        {
                            NotifTabWeapon.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                CollectionPellanoCostumes collectionPellano = CollectionPellanoCostumes.GetInstance();
                CollectionMatchCostumes collectionMatch = CollectionMatchCostumes.GetInstance();
                int index;

                // Costume IDs are resolved to an index the same way as in NotifInit, so the
                // removal targets the group the ID was added to.
                if (collectionPellano.HaveData(itemID))
                {
                    GamePellanoCostumeData gamePellano = collectionPellano.GetData(itemID);
                    index = ApparelIndex(gamePellano.Type);
                }
                else if (collectionMatch.HaveData(itemID))
                {
                    GameMatchCostumeData gameMatch = collectionMatch.GetData(itemID);
                    index = SkinIndex(gameMatch.Team);
                }
                else
                {
                    Debug.LogWarning(string.Format("[NOTIF] item id [{0}] not valid.", itemID));
                    return;
                }

                if (!_costumeDict.ContainsKey(index))
                {
                    return;
                }

                // Example: if group 1 held two IDs, the first call leaves one and keeps the badge.
                // The second empties it, hides NotifCostumeType[1] and, if that was the last shown
                // costume badge, hides the tab badge.
                bool removed = _costumeDict[index].Remove(itemID);
                if (removed)
                {
                    // jika grup kostum sudah kosong, sembunyikan notif grup
                    if (_costumeDict[index].Count == 0)
                    {
                        NotifCostumeType[index].SetActive(false);

                        // cek apakah notif tab kostum sudah kosong, jika ya sembunyikan
                        if (--_costumeNotifActive == 0)
                        {
                            NotifTabCostume.SetActive(false);
                        }
                    }
                }
            }
        }


        private int ApparelIndex(int pellanoCostumeType)
        {
            // Pellano type t maps to costume badge index t + 1.
            return 1 + pellanoCostumeType;
        }

        /// <summary>
        /// Compares the team string exactly; any value other than CT, including null, gives 1.
        /// </summary>
        private int SkinIndex(string matchSkinTeam)
        {
            int index;
            if (matchSkinTeam == "CT")
            {
                index = 0;
            }
            else
            {
                index = 1;
            }
            return index;
        }

        /// <summary>
        /// Shifts the weapon type down by one: type 1 maps to index 0, type 7 to index 6.
        /// </summary>
        private int WeaponIndex(int weaponType)
        {
            return weaponType - 1;
        }
    }
}
