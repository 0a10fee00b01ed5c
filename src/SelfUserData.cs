/*
 * Holds the local player's account and game state in one lazily created shared object. Credentials
 * arrive through SetUserPassword or SetUserData, and the rest of the profile comes from a server
 * JSON payload through SyncWithJson, which sets IsReady. The query methods look up players by ID
 * in UserPlayerList and combine them with the lineup and seats in UserCharData.Team. From these
 * they total overall ratings, average stamina and find equipped weapons at durability 1. The
 * update methods patch a player from a JSON token, remove benched players, and apply reward
 * payloads to currencies, pending experience, inventory and furniture. Almost every method other
 * than the credential setters reads UserCharData, UserInventory or UserPlayerList, so SyncWithJson
 * must have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TELVILIO
{
    public class SelfUserData
    {
        /// <summary>
        /// Shared instance, created on the first GetInstance call; the public constructor still
        /// allows separate objects that do not share it.
        /// </summary>
        private static SelfUserData Instance;

        public BaseUserAccountData UserAccount;
        public SelfUserCharData UserCharData;
        public UserInventoryData UserInventory;
        public UserMission UserMission;
        public NewUserPellano UserPellano;
        public UserCup UserCup;
        public List<SelfUserPlayerData> UserPlayerList;
        public List<GameNewsData> UserNews;

        /// <summary>
        /// Set only by SetUserData; nothing in this class advances it afterwards.
        /// </summary>
        public int ServerTime;

        public string UserID;
        public string Password;

        public SelfUserData()
        {

        }

        public static SelfUserData GetInstance()
        {
            if (Instance == null)
            {
                Instance = new SelfUserData();
            }

            return Instance;
        }

        /// <summary>
        /// Becomes true only as the last step of SyncWithJson and is never reset here.
        /// </summary>
        public bool IsReady { get; private set; }

        public void SetUserPassword(string userID, string password)
        {
            UserID = userID;
            Password = password;
        }

        /// <summary>
        /// The user ID is taken from the account object rather than a parameter, so userAccount
        /// must not be null.
        /// </summary>
        public void SetUserData(string generatedPassword, BaseUserAccountData userAccount, int serverTime)
        {
            Password = generatedPassword;
            UserAccount = userAccount;
            ServerTime = serverTime;

            UserID = userAccount.UserID;
        }

        /// <summary>
        /// Each of the seven keys must be present; a missing key yields a null token and the
        /// ToObject call on it throws. Fields assigned before the failure stay replaced, and
        /// IsReady keeps its old value.
        /// </summary>
        public void SyncWithJson(JToken data)
        {
            UserCharData = data["UserCharData"].ToObject<SelfUserCharData>();
            UserPlayerList = data["UserPlayerList"].ToObject<List<SelfUserPlayerData>>();
            UserInventory = data["UserInventory"].ToObject<UserInventoryData>();
            UserMission = data["UserMission"].ToObject<UserMission>();
            UserNews = data["UserNews"].ToObject<List<GameNewsData>>();
            UserPellano = data["UserPellano"].ToObject<NewUserPellano>();
            UserCup = data["UserCup"].ToObject<UserCup>();

            IsReady = true;
        }

        /// <summary>
        /// Linear scan returning the first entry whose PlayerID equals the argument (ordinal
        /// comparison), or null when none matches.
        /// </summary>
        public SelfUserPlayerData GetPlayer(string playerID)
        {
            foreach (SelfUserPlayerData iData in UserPlayerList)
            {
                if (iData.PlayerID.Equals(playerID))
                {
                    return iData;
                }
            }

            return null;
        }

        /// <summary>
        /// Sums the overall ratings of lineup members, and lineup IDs with no matching player add
        /// nothing. For example, a lineup whose found players have overalls 80 and 75 plus one
        /// unknown ID gives 155.
        /// </summary>
        public int GetLineUpOVR()
        {
            int result = 0;
            List<string> memberList = UserCharData.Team.GetLineupList();

            for (int i = 0; i < memberList.Count; i++)
            {
                SelfUserPlayerData iPlayerData = GetPlayer(memberList[i]);

                if (iPlayerData != null)
                {
                    result += iPlayerData.CurrentAttr.GetOverall();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true whenever the ID is not in the lineup, even when no such player exists and
        /// nothing is removed. It returns false only for lineup members, which are never removed.
        /// </summary>
        public bool RemoveNonLineUpPlayer(string playerID)
        {
            bool result = false;

            if (!UserCharData.Team.IsInLineup(playerID))
            {
                SelfUserPlayerData target = GetPlayer(playerID);

                if (target != null)
                {
                    // The ID is dropped from the inventory's costume equipment, the team member
                    // list and the player list, so none of them keeps a reference to the removed
                    // player.
                    UserInventory.UnEquipCostumes(playerID);
                    UserCharData.Team.Members.Remove(playerID);
                    UserPlayerList.Remove(target);
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the player's index in UserPlayerList, or -1 for a null or empty ID or when no
        /// player matches.
        /// </summary>
        public int GetIdxPlayerById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return -1;
            }

            for (int i = 0; i < UserPlayerList.Count; i++)
            {
                if (UserPlayerList[i].PlayerID == id)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns true when the update changed the player's level, and throws when no player has
        /// the token's PlayerID. The snapshot is a shallow clone with its own copies of CurrentAttr
        /// and Potential. Without those copies the snapshot would share the live attribute and
        /// potential objects and could show the post-update values.
        /// </summary>
        public bool UpdatePlayerData(JToken afterPlayerToken, out SelfUserPlayerData beforePlayer)
        {
            string playerID = afterPlayerToken.Value<string>("PlayerID");

            for (int i = 0; i < UserPlayerList.Count; i++)
            {
                SelfUserPlayerData iPlayer = UserPlayerList[i];
                if (iPlayer.PlayerID.Equals(playerID))
                {
                    beforePlayer = iPlayer.ShallowClone();
                    PlayerAttribute currentAttribute = iPlayer.CurrentAttr.ShallowClone();
                    beforePlayer.CurrentAttr = currentAttribute;
                    PotentialStats potential = iPlayer.Potential.ShallowClone();
                    beforePlayer.Potential = potential;

                    // The level comparison that follows reads iPlayer, the same list entry, so it
                    // depends on this call writing the token's values onto that existing object.
                    afterPlayerToken.Populate<SelfUserPlayerData>(UserPlayerList[i]);
                    return (beforePlayer.Level != iPlayer.Level);
                }
            }

            throw new System.Exception("Unknown Player ID");
        }

        /// <summary>
        /// Checks every player without stopping early and returns true if any has PendingExp above
        /// zero.
        /// </summary>
        public bool IsAnyPendingExpPlayer()
        {
            bool result = false;

            foreach (SelfUserPlayerData iPlayerData in UserPlayerList)
            {
                if (iPlayerData.PendingExp > 0)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Iterates players rather than IDs, so an ID repeated in playerIDs still awards once, and
        /// IDs with no player are ignored. Each player costs a linear Contains over playerIDs.
        /// </summary>
        public void AddToPendingExp(IEnumerable<string> playerIDs, int amount)
        {
            foreach (SelfUserPlayerData iPlayer in UserPlayerList)
            {
                if (playerIDs.Contains(iPlayer.PlayerID)) { iPlayer.AddPendingExp(amount); }
            }
        }

        /// <summary>
        /// Averages stamina over seats whose player is found, as a fraction of MaxStamina. For
        /// example, players with 60 and 40 and a MaxStamina of 100 give 100 / (2 × 100) = 0.5. If
        /// no seat resolves, the result is 0 / 0, which is NaN in float arithmetic.
        /// </summary>
        public float GetTeamStaminaPercentage()
        {
            int count = 0;
            int sumStamina = 0;

            foreach (ProfileTeamData.TeamSeat seat in UserCharData.Team.SeatLineup)
            {
                if (!string.IsNullOrEmpty(seat.PlayerID))
                {
                    SelfUserPlayerData playerData = GetPlayer(seat.PlayerID);

                    if (playerData != null)
                    {
                        count++;
                        sumStamina += playerData.Stamina;
                    }
                }
            }

            return ((float)sumStamina) / ((float)count * SystemStatic.GetInstance().General.MaxStamina);
        }

        /// <summary>
        /// Stops at the first equipped weapon on any seat whose durability is exactly 1; empty
        /// weapon slots are skipped.
        /// </summary>
        public bool IsAnyWeaponNearExpired()
        {
            foreach (ProfileTeamData.TeamSeat seat in UserCharData.Team.SeatLineup)
            {
                for (int i = 0; i < seat.Weapon.Count; i++)
                {
                    string weaponID = seat.Weapon[i];
                    if (!string.IsNullOrEmpty(weaponID))
                    {
                        var weapon = UserInventory.WeaponList[weaponID];
                        if (weapon.Durability == 1) { return true; }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same durability test as IsAnyWeaponNearExpired, but collects every matching
        /// weapon ID keyed by the seat's PlayerID and omits seats with none. Dictionary.Add throws
        /// if two seats with the same PlayerID both hold such weapons.
        /// </summary>
        public Dictionary<string, List<string>> GetNearExpiredWeapons()
        {
            var result = new Dictionary<string, List<string>>();

            foreach (ProfileTeamData.TeamSeat seat in UserCharData.Team.SeatLineup)
            {
                var nearExpiredWeapons = new List<string>();

                for (int i = 0; i < seat.Weapon.Count; i++)
                {
                    string weaponID = seat.Weapon[i];
                    if (!string.IsNullOrEmpty(weaponID))
                    {
                        var weapon = UserInventory.WeaponList[weaponID];
                        if (weapon.Durability == 1) { nearExpiredWeapons.Add(weaponID); }
                    }
                }

                if (nearExpiredWeapons.Count > 0) { result.Add(seat.PlayerID, nearExpiredWeapons); }
            }

            return result;
        }

        /// <summary>
        /// Unpacks the server return into its three parts and delegates to the overload below.
        /// </summary>
        public void ClaimReward(RewardReturnData claimReturnData)
        {
            List<BaseReward> itemRewards = claimReturnData.ItemReward;
            Dictionary<string, UserInventoryData.InventoryWeapon> newWeapon = claimReturnData.NewWeapon;
            Dictionary<string, string> newFurniture = claimReturnData.NewFurniture;

            ClaimReward(itemRewards, newWeapon, newFurniture);
        }

        /// <summary>
        /// itemRewards must not be null because foreach over null throws, while null weapon or
        /// furniture maps are simply skipped. Item rewards are applied first, then new weapons,
        /// then new furniture.
        /// </summary>
        public void ClaimReward(List<BaseReward> itemRewards, Dictionary<string, UserInventoryData.InventoryWeapon> newWeapon, Dictionary<string, string> newFurniture)
        {
            foreach (BaseReward iReward in itemRewards)
            {
                ClaimSingleReward(iReward);
            }

            if (newWeapon != null)
            {
                foreach (var iWeapon in newWeapon)
                {
                    string weaponID = iWeapon.Key;
                    UserInventoryData.InventoryWeapon weaponData = iWeapon.Value;
                    UserInventory.AddWeapon(weaponID, weaponData);
                }
            }

            if (newFurniture != null)
            {
                foreach (var iFurniture in newFurniture)
                {
                    string categoryID = iFurniture.Key;
                    string furnitureID = iFurniture.Value;
                    UserPellano.AddNewFurniture(categoryID, furnitureID);
                }
            }
        }

        /// <summary>
        /// Unknown types and "Furniture" change nothing, since furniture arrives through the
        /// separate map. "Exp" goes to every team member, while "TeamExp" goes only to the lineup.
        /// Item rewards grant at least one, so a Value of 0 still adds one card, costume or ticket.
        /// </summary>
        public void ClaimSingleReward(BaseReward reward)
        {
            string rewardType = reward.RewardType;
            switch (rewardType)
            {
                case "GCash": { UserCharData.ModifyGCash(reward.Value); } break;
                case "Gems": { UserCharData.ModifyGems(reward.Value); } break;
                case "BCoins": { UserCharData.ModifyBCoins(reward.Value); } break;
                case "Exp": { var result = UserCharData.Team.Members; AddToPendingExp(result, reward.Value); } break;
                case "TeamExp": { var result = UserCharData.Team.GetLineupList(); AddToPendingExp(result, reward.Value); } break;

                case "TacticCard":
                    int ownedCards = Mathf.Max(1, reward.Value);
                    UserInventory.AddCard(reward.ExtraData.ItemID, ownedCards);
                    break;

                case "GHCostume":
                    int costumeValue1 = Mathf.Max(1, reward.Value);
                    UserInventory.AddPellanoCostume(reward.ExtraData.ItemID, costumeValue1);
                    break;

                case "MatchSkin":
                    int costumeValue2 = Mathf.Max(1, reward.Value);
                    UserInventory.AddMatchCostume(reward.ExtraData.ItemID, costumeValue2);
                    break;

                case "Furniture":
                    break;

                case "Ticket":
                    int ticketValue = Mathf.Max(1, reward.Value);
                    UserInventory.AddTicket(reward.ExtraData.ItemID, ticketValue);
                    break;
            }
        }

        /// <summary>
        /// Applies the same per-type changes as ClaimSingleReward, then applies any weapons and
        /// furniture in claimData.
        /// </summary>
        public void ClaimRewardSingle(BaseReward reward, ClaimReturn claimData)
        {
            string rewardType = reward.RewardType;
            switch (rewardType)
            {
                case "BCoins": { UserCharData.ModifyBCoins(reward.Value); } break;
                case "GCash": { UserCharData.ModifyGCash(reward.Value); } break;
                case "Gems": { UserCharData.ModifyGems(reward.Value); } break;

                case "TacticCard":
                    int ownedCards = Mathf.Max(1, reward.Value);
                    UserInventory.AddCard(reward.ExtraData.ItemID, ownedCards);
                    break;

                case "GHCostume":
                    int costumeValue1 = Mathf.Max(1, reward.Value);
                    UserInventory.AddPellanoCostume(reward.ExtraData.ItemID, costumeValue1);
                    break;

                case "MatchSkin":
                    int costumeValue2 = Mathf.Max(1, reward.Value);
                    UserInventory.AddMatchCostume(reward.ExtraData.ItemID, costumeValue2);
                    break;

                case "TeamExp": { var teamLineup = UserCharData.Team.GetLineupList(); AddToPendingExp(teamLineup, reward.Value); } break;
                case "Exp": { var wholeTeam = UserCharData.Team.Members; AddToPendingExp(wholeTeam, reward.Value); } break;

                case "Ticket":
                    int ticketValue = Mathf.Max(1, reward.Value);
                    UserInventory.AddTicket(reward.ExtraData.ItemID, ticketValue);
                    break;
            }

            if (claimData != null)
            {
                if (claimData.NewWeapon != null)
                {
                    foreach (var iWeapon in claimData.NewWeapon)
                    {
                        UserInventory.AddWeapon(iWeapon.Key, iWeapon.Value);
                    }
                    // Clearing the maps after applying them means a claimData shared across calls
                    // adds its weapons and furniture only once, on the first call.
                    claimData.NewWeapon = null;
                }

                if (claimData.NewFurniture != null)
                {
                    foreach (var iFurniture in claimData.NewFurniture)
                    {
                        UserPellano.AddNewFurniture(iFurniture.Key, iFurniture.Value);
                    }
                    claimData.NewFurniture = null;
                }
            }
        }

        /// <summary>
        /// Rewards are applied in list order with one shared claimData, so its weapons and
        /// furniture are added with the first reward only.
        /// </summary>
        public void ClaimRewardMulti(List<BaseReward> rewardList, ClaimReturn claimData)
        {
            foreach (var iReward in rewardList)
            {
                ClaimRewardSingle(iReward, claimData);
            }
        }
    }
}
