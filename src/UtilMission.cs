/*
 * Describes mission rule codes and checks them against the user's current team. GetRulesInfo and
 * GetRulesShort turn a rule code into a sentence or a stacked upper-case label. CheckRules tests
 * the same code against the team held by the SelfUserData singleton. Weapon rules run a per-slot
 * predicate over the five weapon slots of every seat through CheckRulesWeapon. Player rules run a
 * per-player predicate through CheckRulesPlayer, and both stop at the first failure.
 */
using System;
namespace TELVILIO{
    public class UtilMission
    {
        /// <summary>
        /// Every switch below treats this code as the unrestricted rule: CheckRules falls through
        /// to true for it.
        /// </summary>
        public const string NoRules = "RUL0001";
        /// <summary>
        /// KeySilver and KeyGold double as the rarity strings compared in PlayerRarityOnly; the
        /// platinum rule uses a literal instead.
        /// </summary>
        public const string KeyClear = "Clear";
        public const string KeyBronze = "Bronze";
        public const string KeySilver = "Silver";
        public const string KeyGold = "Gold";
        public const string KeyRandom = "Random";
        /// <summary>
        /// These three methods only pass a fixed title and body to Tooltip.ShowTooltip; they check
        /// nothing.
        /// </summary>
        public static void ShowBronzeInfo()
        {
            Tooltip.ShowTooltip("Anti-Terror","Prevent bomb spot from exploding when playing as CT");
        }

        public static void ShowSilverInfo()
        {
            Tooltip.ShowTooltip("Perfect Win","Win the game without losing any round.");
        }

        public static void ShowGoldInfo()
        {
            Tooltip.ShowTooltip("Perfect Round","Win a round without anyone on your team getting killed");
        }

        /// <summary>
        /// Maps a rule code to a full sentence; any code outside RUL0001 to RUL0023, including
        /// null, gives string.Empty.
        /// </summary>
        public static string GetRulesInfo(string rulesID)
        {
            switch (rulesID)
            {
                case "RUL0001":
                    return "No Special Rules";
                case "RUL0002":
                    return "No Rifle Allowed";
                case "RUL0003":
                    return "No SMG Allowed";
                case "RUL0004":
                    return "No Shotgun Allowed";
                case "RUL0005":
                    return "No Sniper Allowed";
                case "RUL0006":
                    return "No Explosive Allowed";
                case "RUL0007":
                    return "Rifle & Sidearm only";
                case "RUL0008":
                    return "SMG & Sidearm only";
                case "RUL0009":
                    return "Shotgun & Sidearm only";
                case "RUL0010":
                    return "Sniper & Sidearm only";
                case "RUL0011":
                    return "No Main Weapon Allowed";
                case "RUL0012":
                    return "Sidearm Only";
                case "RUL0013":
                    return "Platinum player only";
                case "RUL0014":
                    return "Gold player only";
                case "RUL0015":
                    return "Silver player only";
                case "RUL0016":
                    return "Female only";
                case "RUL0017":
                    return "Male only";
                case "RUL0018":
                    return "No Tactic Card Allowed";
                case "RUL0019":
                    return "Rifle Only";
                case "RUL0020":
                    return "SMG Only";
                case "RUL0021":
                    return "Shotgun Only";
                case "RUL0022":
                    return "Sniper Only";
                case "RUL0023":
                    return "Knife Only";
            }
            return string.Empty;
        }

        /// <summary>
        /// Same codes as GetRulesInfo, but upper case with \n between words so each word lands on
        /// its own line; RUL0001 reads NO RESTRICTION here rather than No Special Rules, and
        /// unknown codes give string.Empty.
        /// </summary>
        public static string GetRulesShort(string rulesID)
        {
            switch (rulesID)
            {
                case "RUL0001":
                    return "NO\nRESTRICTION";
                case "RUL0002":
                    return "NO\nRIFLE\nALLOWED";
                case "RUL0003":
                    return "NO\nSMG\nALLOWED";
                case "RUL0004":
                    return "NO\nSHOTGUN\nALLOWED";
                case "RUL0005":
                    return "NO\nSNIPER\nALLOWED";
                case "RUL0006":
                    return "NO\nEXPLOSIVE\nALLOWED";
                case "RUL0007":
                    return "RIFLE\nSIDEARM\nONLY";
                case "RUL0008":
                    return "SMG\nSIDEARM\nONLY";
                case "RUL0009":
                    return "SHOTGUN\nSIDEARM\nONLY";
                case "RUL0010":
                    return "SNIPER\nSIDEARM\nONLY";
                case "RUL0011":
                    return "NO\nMAIN\nALLOWED";
                case "RUL0012":
                    return "SIDEARM\nONLY";
                case "RUL0013":
                    return "PLATINUM\nPLAYER\nONLY";
                case "RUL0014":
                    return "GOLD\nPLAYER\nONLY";
                case "RUL0015":
                    return "SILVER\nPLAYER\nONLY";
                case "RUL0016":
                    return "FEMALE\nONLY";
                case "RUL0017":
                    return "MALE\nONLY";
                case "RUL0018":
                    return "NO\nCARD\nALLOWED";
                case "RUL0019":
                    return "RIFLE\nONLY";
                case "RUL0020":
                    return "SMG\nONLY";
                case "RUL0021":
                    return "SHOTGUN\nONLY";
                case "RUL0022":
                    return "SNIPER\nONLY";
                case "RUL0023":
                    return "KNIFE\nONLY";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true when the current team satisfies the rule. RUL0001, any unlisted code and
        /// null fall through to true, so an unknown rule never blocks. The weapon rules pair a type
        /// number with the rule text: 1 with the rifle rules, 3 with SMG, 4 with shotgun and 2 with
        /// sniper, as in RUL0002 to RUL0010 and RUL0019 to RUL0022.
        /// </summary>
        public static bool CheckRules(string rulesID)
        {
            switch (rulesID)
            {
                case "RUL0002":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponNoWeaponType(weaponIndex, weapon, 1));
                    }
                case "RUL0003":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponNoWeaponType(weaponIndex, weapon, 3));
                    }
                case "RUL0004":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponNoWeaponType(weaponIndex, weapon, 4));
                    }
                case "RUL0005":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponNoWeaponType(weaponIndex, weapon, 2));
                    }
                case "RUL0006":
                    {
                        return CheckRulesWeapon(WeaponNoExplosive);
                    }
                case "RUL0007":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyTypeAndSidearm(weaponIndex, weapon, 1));
                    }
                case "RUL0008":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyTypeAndSidearm(weaponIndex, weapon, 3));
                    }
                case "RUL0009":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyTypeAndSidearm(weaponIndex, weapon, 4));
                    }
                case "RUL0010":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyTypeAndSidearm(weaponIndex, weapon, 2));
                    }
                case "RUL0011":
                    {
                        return CheckRulesWeapon(WeaponNoMain);
                    }
                case "RUL0012":
                    {
                        return CheckRulesWeapon(WeaponOnlySidearm);
                    }
                case "RUL0013":
                    {
                        // Platinum is a literal, while Gold and Silver reuse the Key constants;
                        // the comparison in PlayerRarityOnly is exact and case-sensitive.
                        return CheckRulesPlayer((player) => PlayerRarityOnly(player, "Platinum"));
                    }
                case "RUL0014":
                    {
                        return CheckRulesPlayer((player) => PlayerRarityOnly(player, KeyGold));
                    }
                case "RUL0015":
                    {
                        return CheckRulesPlayer((player) => PlayerRarityOnly(player, KeySilver));
                    }
                case "RUL0016":
                    {
                        // false is passed for the female rule and true for the male rule, each
                        // compared directly with player.Gender.
                        return CheckRulesPlayer((player) => PlayerGenderOnly(player, false));
                    }
                case "RUL0017":
                    {
                        return CheckRulesPlayer((player) => PlayerGenderOnly(player, true));
                    }
                case "RUL0018":
                    {
                        // The card rule looks at no seat: it passes only when both the CT and TR
                        // eligible card lists of the team's card lineup are empty.
                        ProfileTeamData.CardSet eligible = SelfUserData.GetInstance().UserCharData.Team.CardLineup.Eligible;
                        return ((eligible.CT.Count == 0) && (eligible.TR.Count == 0));
                    }
                case "RUL0019":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyType(weaponIndex, weapon, 1));
                    }
                case "RUL0020":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyType(weaponIndex, weapon, 3));
                    }
                case "RUL0021":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyType(weaponIndex, weapon, 4));
                    }
                case "RUL0022":
                    {
                        return CheckRulesWeapon((weaponIndex, weapon) => WeaponOnlyType(weaponIndex, weapon, 2));
                    }
                case "RUL0023":
                    {
                        return CheckRulesWeapon(WeaponOnlyKnife);
                    }
            }
            return true;
        }

        /// <summary>
        /// Walks the team's seat lineup in order, resolves each seat's player through GetPlayer and
        /// returns false at the first player the predicate rejects; an empty lineup passes.
        /// </summary>
        private static bool CheckRulesPlayer(Func<SelfUserPlayerData, bool> checkPlayer){
            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData userCharData = userData.UserCharData;
            foreach (ProfileTeamData.TeamSeat item in userCharData.Team.SeatLineup)
            {
                SelfUserPlayerData playerData = userData.GetPlayer(item.PlayerID);
                if(!checkPlayer(playerData)){
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For each seat, resolves the weapon GIDs in item.Weapon through the inventory and hands
        /// the slot index 0 to 4 and the weapon to the predicate, so item.Weapon must hold at least
        /// five entries. A slot whose lookup yields null is treated by every predicate below as
        /// empty, which is why each one tests weapon == null. Returns false at the first failing
        /// slot, and true if all pass or the lineup is empty.
        /// </summary>
        private static bool CheckRulesWeapon(Func<int, GameWeaponBase, bool> checkWeapon){
            SelfUserData userData = SelfUserData.GetInstance();
            SelfUserCharData userCharData = userData.UserCharData;
            foreach (ProfileTeamData.TeamSeat item in userCharData.Team.SeatLineup)
            {
                for (int i = 0; i < 5; i++)
                {
                    GameWeaponBase gameWeaponBase = userData.UserInventory.GetWeaponByGID(item.Weapon[i]);
                    if (!checkWeapon(i, gameWeaponBase)){
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks every slot: an empty slot or a weapon of any other type passes. Example with type
        /// 1: a type-3 weapon passes and a type-1 weapon fails.
        /// </summary>
        private static bool WeaponNoWeaponType(int weaponIndex, GameWeaponBase weapon, int weaponType){
            return ((weapon == null) || (weapon.WeaponType != weaponType));
        }

        /// <summary>
        /// Only slots 3 and 4 matter and both must be empty; slots 0, 1 and 2 always pass.
        /// </summary>
        private static bool WeaponNoExplosive(int weaponIndex, GameWeaponBase weapon){
            switch (weaponIndex)
            {
                case 3:
                case 4:
                    return (weapon == null);

                default:
                    return true;
            }
        }

        /// <summary>
        /// Only slot 0 must be empty; the other four slots are unrestricted.
        /// </summary>
        private static bool WeaponNoMain(int weaponIndex, GameWeaponBase weapon){
            switch (weaponIndex)
            {
                case 0:
                    return (weapon == null);

                default:
                    return true;
            }
        }

        /// <summary>
        /// Slot 0 may be empty or hold the given type, slots 1 and 2 are unrestricted, and slots 3
        /// and 4 must be empty. Example with type 4: a type-4 weapon in slot 0 with anything in
        /// slot 1 passes, but any item in slot 3 fails.
        /// </summary>
        private static bool WeaponOnlyTypeAndSidearm(int weaponIndex, GameWeaponBase weapon, int weaponType){
            switch (weaponIndex)
            {
                case 0:
                    return ((weapon == null) || (weapon.WeaponType == weaponType));

                case 1:
                case 2:
                    return true;

                default:
                    return (weapon == null);
            }
        }

        /// <summary>
        /// Stricter than WeaponOnlyTypeAndSidearm: slot 1 must also be empty, leaving slot 0 (given
        /// type or empty) and slot 2 as the only slots that may be filled.
        /// </summary>
        private static bool WeaponOnlyType(int weaponIndex, GameWeaponBase weapon, int weaponType){
            switch (weaponIndex)
            {
                case 0:
                    return ((weapon == null) || (weapon.WeaponType == weaponType));

                case 2:
                    return true;

                default:
                    return (weapon == null);
            }
        }

        /// <summary>
        /// Slots 1 and 2 may hold anything; slots 0, 3 and 4 must be empty.
        /// </summary>
        private static bool WeaponOnlySidearm(int weaponIndex, GameWeaponBase weapon){
            switch (weaponIndex)
            {
                case 1:
                case 2:
                    return true;

                default:
                    return (weapon == null);
            }
        }

        /// <summary>
        /// Only slot 2 may be filled; every other slot must be empty.
        /// </summary>
        private static bool WeaponOnlyKnife(int weaponIndex, GameWeaponBase weapon){
            switch (weaponIndex)
            {
                case 2:
                    return true;

                default:
                    return (weapon == null);
            }
        }

        private static bool PlayerRarityOnly(SelfUserPlayerData player, string playerRarity){
            return player.RarityClass.Equals(playerRarity);
        }

        private static bool PlayerGenderOnly(SelfUserPlayerData player, bool isMale){
            return (player.Gender == isMale);
        }
    }
}
