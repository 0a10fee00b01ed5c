/*
 * String constants for achievements: four category or status labels, then achievement IDs of the
 * form ACH plus four digits. Comments group the IDs into compete, Pellano management, team
 * management and mission-unlock sets. The IDs are not listed in numeric order, and nothing in the
 * class keeps them unique.
 */
namespace TELVILIO
{ 
    public class ConstAchievement
    {
        /// <summary>
        /// These are display labels, not IDs; Complete keeps its exclamation mark in the value.
        /// </summary>
        public const string Compete     = "Compete";
        public const string Pellano   = "Pellano";
        public const string Mission     = "Mission";
        public const string Complete    = "Complete!";

        // COMPETE
        public const string PlayCupMatch = "ACH0001";
        /// <summary>
        /// Compete IDs run ACH0001 to ACH0022 without gaps, with play achievements before win
        /// achievements for each cup tier.
        /// </summary>
        public const string PlaySeasonMatch = "ACH0002";
        public const string PlayFreeForAllCup = "ACH0003";
        public const string PlayBronzeCup = "ACH0004";
        public const string PlaySilverCup = "ACH0005";
        public const string PlayGoldCup = "ACH0006";
        public const string PlayPlatinumCup = "ACH0007";
        public const string PlayDiamondCup = "ACH0008";
        public const string PlayMasterCup = "ACH0009";
        public const string WinFreeForAllCup = "ACH0010";
        public const string WinBronzeCup = "ACH0011";
        public const string WinSilverCup = "ACH0012";
        public const string WinGoldCup = "ACH0013";
        public const string WinPlatinumCup = "ACH0014";
        public const string WinDiamondCup = "ACH0015";
        public const string WinMasterCup = "ACH0016";
        public const string WinCupMatch = "ACH0017";
        public const string WinSeasonMatch = "ACH0018";
        public const string AchieveKill = "ACH0019";
        public const string AchieveRank = "ACH0020";
        public const string AchieveOVR = "ACH0021";
        public const string AchieveTeamOVR = "ACH0022";

        // MANAGE PELLANO
        public const string PurchaseFuniture = "ACH0023";
        public const string LevelUpPellano = "ACH0024";
        public const string CollectStamina = "ACH0025";
        public const string PurchaseAppliance = "ACH0026";
        public const string PurchaseDecoration = "ACH0027";
        public const string PurchaseGadget = "ACH0028";

        // MANAGE TEAM
        public const string RecruitTalent = "ACH0029";
        public const string BuyMainWeapon = "ACH0030";
        public const string EquipMainWeapon = "ACH0031";
        public const string ObtainTacticCard = "ACH0032";
        public const string ClearMission = "ACH0033";
        public const string OpenChest = "ACH0034";
        /// <summary>
        /// ClearTutorial carries the highest ID, ACH0063, yet sits in the team group, so the IDs
        /// follow topic, not number.
        /// </summary>
        public const string ClearTutorial = "ACH0063";


        // UNLOCK REWARDS PER MISSION
        public const string ClearHomeVisit = "ACH0035";
        public const string ClearGarageBattle = "ACH0036";
        public const string ClearNeighbourhoodSkills = "ACH0037";
        public const string ClearCampusPlayground = "ACH0038";
        public const string ClearPreyground = "ACH0039";
        public const string ClearLocalTourney = "ACH0040";
        public const string ClearGirlsRoundUp = "ACH0041";
        public const string ClearBurstUp = "ACH0042";
        public const string ClearSubMachinery = "ACH0043";
        public const string ClearNoRifleTown = "ACH0044";

        /// <summary>
        /// Star counts one to five map to consecutive IDs ACH0045 to ACH0049, so the ID for n stars
        /// is 44 plus n. For three stars that gives ACH0047.
        /// </summary>
        public const string RecruitOneStarTalent = "ACH0045";
        public const string RecruitTwoStarTalent = "ACH0046";
        public const string RecruitThreeStarTalent = "ACH0047";
        public const string RecruitFourStarTalent = "ACH0048";
        public const string RecruitFiveStarTalent = "ACH0049";

        public const string EquipTacticCard = "ACH0050";
        
        /// <summary>
        /// Five weapon purchase IDs, ACH0051 to ACH0055, one per suffix in the field names.
        /// </summary>
        public const string BuyDifferentHG = "ACH0051";
        public const string BuyDifferentSMG = "ACH0052";
        public const string BuyDifferentRF = "ACH0053";
        public const string BuyDifferentSG = "ACH0054";
        public const string BuyDifferentSniper = "ACH0055";
        public const string MakeFriends = "ACH0056";
        /// <summary>
        /// Evolve IDs run ACH0057 to ACH0060 in the order Bronze, Silver, Gold, Platinum.
        /// </summary>
        public const string EvolveToBronze = "ACH0057";
        public const string EvolveToSilver = "ACH0058";
        public const string EvolveToGold = "ACH0059";
        public const string EvolveToPlatinum = "ACH0060";
        public const string DismissTalent = "ACH0061";
        public const string BuySkin = "ACH0062";
    }
}
