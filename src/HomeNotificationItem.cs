/*
 * Keeps the home screen's notification badges in step with the per-location fresh-item sets stored
 * in SystemPersistence. Initialize sets up each badge and rebuilds the fresh sets from inventory,
 * team, shop and furniture data, skipping anything already in the revealed sets. It then writes
 * every count. AddItem adds newly rewarded items for one location. SetOptionLabel totals the
 * locations in UtilPellano.OptionsLocation for the option badge, and the refresh methods rewrite
 * single badges. Fresh sets are saved only in AddItem and SynchronizeFreshItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class HomeNotificationItem : MonoBehaviour
    {
        public NotificationItem TacticNotification;
        public NotificationItem MemberNotification;
        public NotificationItem ShopNotification;
        public NotificationItem OptionNotification;
        public NotificationItem WarehouseNotification;

        /// <summary>
        /// Maps a location to its badge; an unrecognized value is logged and yields null.
        /// </summary>
        public NotificationItem this[EnumNotification.Location location]
        {
            get
            {
                switch (location)
                {
                    case EnumNotification.Location.Tactic: return TacticNotification;
                    case EnumNotification.Location.Member: return MemberNotification;
                    case EnumNotification.Location.Shop: return ShopNotification;
                    case EnumNotification.Location.Warehouse: return WarehouseNotification;
                    case EnumNotification.Location.Option: return OptionNotification;
                    default:
                        Debug.Log(string.Format("Enum [{0}] not recognize", location));
                        return null;
                }
            }
        }

        public void Initialize()
        {
            TacticNotification.Initialize(EnumNotification.Location.Tactic);
            MemberNotification.Initialize(EnumNotification.Location.Member);
            ShopNotification.Initialize(EnumNotification.Location.Shop);
            WarehouseNotification.Initialize(EnumNotification.Location.Warehouse);
            OptionNotification.Initialize(EnumNotification.Location.Option);

            // The fresh sets are rebuilt before the labels are written, so the counts reflect
            // current inventory.
            SynchronizeFreshItem();
            SetLabel();
        }
        public void SetLabel()
        {
            // Only four locations get direct counts; the option badge gets the total computed by
            // SetOptionLabel.
            var freshPersistence = SystemPersistence.GetInstance().User.FreshItem;
            TacticNotification.SetLabel(freshPersistence[EnumNotification.Location.Tactic].Count);
            MemberNotification.SetLabel(freshPersistence[EnumNotification.Location.Member].Count);
            ShopNotification.SetLabel(freshPersistence[EnumNotification.Location.Shop].Count);
            WarehouseNotification.SetLabel(freshPersistence[EnumNotification.Location.Warehouse].Count);

            SetOptionLabel(freshPersistence);
        }

        public void AddItem(EnumNotification.Location location, List<BaseReward> rewardList)
        {
            SystemPersistence persistence = SystemPersistence.GetInstance();
            UserDataPersistenceSystem.UserRevealedItem revealedPersistence = persistence.User.RevealedItem;
            UserDataPersistenceSystem.UserFreshItem freshPersistence = persistence.User.FreshItem;
            NotificationItem notif = this[location];

            // This location's fresh set is read before the null check; with a null list the method
            // returns before any tween or save.
            var revealedSet = freshPersistence[location];
            if (rewardList == null)
                return;

            bool addingWeapon = false;
            foreach (var reward in rewardList)
            {
                if (reward.ExtraData == null)
                    continue;

                var loc = UtilPellano.GetNotifLocation(reward.RewardType);
                if (loc != location)
                    continue;

                var iD = reward.ExtraData.ItemID;
                if (string.IsNullOrEmpty(iD))
                    continue;

                // Types not named below stay revealed and are never added here. Weapons only set a
                // flag and are added in bulk afterwards. Skins, costumes and cards are added when
                // absent from their revealed set, and the badge count updates after each addition.
                bool isRevealed = true;
                switch (reward.RewardType)
                {
                    case "Weapon":
                        addingWeapon = true;
                        break;
                    case "MatchSkin":
                    case "GHCostume":
                        isRevealed = revealedPersistence.UserSkinSet.Contains(iD);
                        break;
                    case "TacticCard":
                        isRevealed = revealedPersistence.UserCardSet.Contains(iD);
                        break;
                }

                if (!isRevealed)
                {
                    revealedSet.Add(iD);
                    notif.SetLabel(revealedSet.Count);
                }
            }
            // Weapons go into both the tactic and warehouse sets from HomeScreen's NewWeaponDict,
            // not from rewardList.
            if (addingWeapon)
                AddItemWeapon();

            SetOptionLabel(freshPersistence);

            notif.PlayTween();
            OptionNotification.PlayTween();

            // One save covers this location's additions and any made by AddItemWeapon.
            freshPersistence.SaveData();
        }

        public void ShopNotificationRefresh()
        {
            var freshPersistence = SystemPersistence.GetInstance().User.FreshItem;

            // This only rewrites the shop label and plays its tween; unlike
            // WarehouseNotificationRefresh, it does not recompute the option total.
            ShopNotification.SetLabel(freshPersistence.Shop.Count);
            ShopNotification.PlayTween();
        }

        public void WarehouseNotificationRefresh()
        {
            var freshPersistence = SystemPersistence.GetInstance().User.FreshItem;

            WarehouseNotification.SetLabel(freshPersistence.Warehouse.Count);
            WarehouseNotification.PlayTween();
            SetOptionLabel(freshPersistence);
        }

        /// <summary>
        /// Adds every key in NewWeaponDict to the tactic and warehouse sets and leaves saving to
        /// the caller.
        /// </summary>
        private void AddItemWeapon()
        {
            var freshPersistence = SystemPersistence.GetInstance().User.FreshItem;

            var tacticSet = freshPersistence[EnumNotification.Location.Tactic];
            var warehouseSet = freshPersistence[EnumNotification.Location.Warehouse];

            foreach (KeyValuePair<string, UserInventoryData.InventoryWeapon> entry in HomeScreen.GetInstance().NewWeaponDict)
            {
                string weaponID = entry.Key;
                tacticSet.Add(weaponID);
                warehouseSet.Add(weaponID);
            }

            TacticNotification.SetLabel(tacticSet.Count);
            WarehouseNotification.SetLabel(warehouseSet.Count);
            TacticNotification.PlayTween();
            WarehouseNotification.PlayTween();
        }

        private void SetOptionLabel(UserDataPersistenceSystem.UserFreshItem freshPersistence)
        {
            int count = 0;
            // Sums the set counts of each option location, so sets holding 2 and 3 items give a
            // badge of 5.
            foreach (var location in UtilPellano.OptionsLocation)
                count += freshPersistence[location].Count;
            OptionNotification.SetLabel(count);
        }
        private void SynchronizeFreshItem()
        {
            var persistence = SystemPersistence.GetInstance();
            UserDataPersistenceSystem.UserRevealedItem revealedPersistence = persistence.User.RevealedItem;
            UserDataPersistenceSystem.UserFreshItem freshPersistence = persistence.User.FreshItem;

            UserInventoryData invData = SelfUserData.GetInstance().UserInventory;
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;


            // Unrevealed cards become fresh under Tactic.
            foreach (KeyValuePair<string, BaseUserCards> entry in invData.CardList)
            {
                string cardID = entry.Key;
                bool isRevealed = revealedPersistence.UserCardSet.Contains(cardID);
                if (isRevealed)
                    continue;

                freshPersistence.Tactic.Add(cardID);
            }

            // A weapon becomes fresh in both Tactic and Warehouse only when it is unrevealed and
            // not equipped on the team.
            foreach (KeyValuePair<string, UserInventoryData.InventoryWeapon> entry in invData.WeaponList)
            {
                string weaponID = entry.Key;
                bool isRevealed = revealedPersistence.UserWeaponSet.Contains(weaponID);
                if (isRevealed)
                    continue;

                bool isEquipped = charData.Team.IsWeaponEquipped(weaponID);
                if (isEquipped)
                    continue;

                freshPersistence.Tactic.Add(weaponID);
                freshPersistence.Warehouse.Add(weaponID);
            }

            foreach (KeyValuePair<string, UserInventoryData.EquipAmountData> entry in invData.MatchSkinList)
            {
                string skinID = entry.Key;
                bool isRevealed = revealedPersistence.UserSkinSet.Contains(skinID);
                var data = invData.MatchSkinList[skinID];
                // A skin counts as fully equipped when PlayerList holds as many entries as Amount.
                // Amount 2 with one player therefore still leaves an unrevealed skin eligible.
                bool isEquiped = data.PlayerList.Count == data.Amount;
                if (!isRevealed && !isEquiped)
                    freshPersistence.Warehouse.Add(skinID);
            }

            foreach (KeyValuePair<string, UserInventoryData.EquipAmountData> entry in invData.PellanoCostumeList)
            {
                string costumeID = entry.Key;
                bool isRevealed = revealedPersistence.UserSkinSet.Contains(costumeID);
                var data = invData.PellanoCostumeList[costumeID];
                bool isEquiped = data.PlayerList.Count == data.Amount;
                if (!isRevealed && !isEquiped)
                    freshPersistence.Warehouse.Add(costumeID);
            }

            // Shop items up to the current level are grouped by an int key. Key 1 is checked
            // against the shop weapon revealed set, keys 2 and 3 against the shop skin set, and
            // any other key is skipped.
            foreach (var shopData in CollectionItemShop.GetInstance().GetShopItemIDUntilLevel(charData.PellaNo.Level))
            {
                int annID = shopData.Key;

                foreach (string outfitID in shopData.Value)
                {
                    if (annID == 1)
                    {
                        bool isRevealed = revealedPersistence.ShopWeaponSet.Contains(outfitID);
                        if (!isRevealed)
                            freshPersistence.Shop.Add(outfitID);
                    }
                    else if (annID == 2 || annID == 3)
                    {
                        bool isRevealed = revealedPersistence.ShopSkinSet.Contains(outfitID);
                        if (!isRevealed)
                            freshPersistence.Shop.Add(outfitID);
                    }
                }
            }

            // Intersecting first drops fresh members who have left the team; unrevealed current
            // members are then added.
            freshPersistence.Member.IntersectWith(charData.Team.Members);
            foreach (string playerID in charData.Team.Members)
            {
                bool isRevealed = revealedPersistence.UserPlayerSet.Contains(playerID);
                if (!isRevealed)
                {
                    freshPersistence.Member.Add(playerID);
                }
            }

            // Furniture is filtered against MaxLevel, while the shop list above uses Level.
            List<GameFurnitureData> furnitureDataList = CollectionFurnitures.GetInstance().
                GetFurnitureDataWhere(d => d.LevelUnlock <= charData.PellaNo.MaxLevel);
            foreach (GameFurnitureData furnitureData in furnitureDataList)
            {
                bool isRevealed = revealedPersistence.ShopFurnitureSet.Contains(furnitureData.FurnitureID);
                if (!isRevealed)
                {
                    freshPersistence.Furnish.Add(furnitureData.FurnitureID);
                }
            }

            freshPersistence.SaveData();
        }
    }
}
