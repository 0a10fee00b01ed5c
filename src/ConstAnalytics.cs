/*
 * Holds analytics event keys, sub-event keys and funnel names, plus two lookup tables.
 * FunnelDirectMap gives each tutorial funnel event its step number, 0 to 22 in tutorial order.
 * FunnelValueStep lists, for each funnel, the values that count as steps; it is built once at
 * static initialisation from GetValueRange and fixed lists. Names containing {0} are string.Format
 * patterns, and FunnelValueStep keys FunnelMissionX by the pattern itself, not by a formatted
 * name.
 */
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    public class ConstAnalytics
    {
        #region Funnel Code
        public const string FunnelPellanoLevel = "funnel_ghlevel";
        public const string FunnelPellanoFurniture = "funnel_ghfurniture";
        public const string FunnelRankedMMR = "funnel_mmr";
        public const string FunnelRankedPlay = "funnel_rank_play";
        public const string FunnelRankedWin = "funnel_rank_win";
        public const string FunnelCupPlay = "funnel_cup_play";
        public const string FunnelDropChest = "funnel_dropchest";
        public const string FunnelTeamOVR = "funnel_ovr";
        /// <summary>
        /// Format pattern: string.Format with 3 gives funnel_mission_3. FunnelValueStep stores this
        /// entry under the unformatted pattern, with steps 0 to 12.
        /// </summary>
        public const string FunnelMissionX = "funnel_mission_{0}";

        /// <summary>
        /// Format pattern for a step value: formatting with 2500 yields value_2500.
        /// </summary>
        public const string FunnelEventValue = "value_{0}";
        #endregion

        #region Funnel Code Tutorial

        /// <summary>
        /// This is the same string as FunnelEventTutorial further down, so both constants name one
        /// funnel and either one finds the FunnelDirectMap entry.
        /// </summary>
        public const string FunnelTutorial = "funnel_tutorial";
        public const string FunnelEventActLogin = "fevt_act_login";
        public const string FunnelEventScreenIntro = "fevt_screen_intro";

        public const string FunnelEventScreenMission = "fevt_screen_mission";
        public const string FunnelEventActPlayMatchMission = "fevt_act_playmatchmission";
        public const string FunnelEventActIntroMatchMission = "fevt_act_intromatchmission";
        public const string FunnelEventActResultMatchMission = "fevt_act_resultmatchmission";

        public const string FunnelEventActRegistration = "fevt_act_registration";
        public const string FunnelEventActOpenSparkle = "fevt_act_opensparkle";
        public const string FunnelEventScreenRecruit = "fevt_screen_recruit";
        public const string FunnelEventActGachaPremium = "fevt_act_gachapremium";

        public const string FunnelEventScreenTactic = "fevt_screen_tactic";
        public const string FunnelEventActAssignPlayer = "fevt_act_assignplayer";
        public const string FunnelEventActAssignWeapon = "fevt_act_assignweapon";
        public const string FunnelEventActLevelupCard = "fevt_act_leveupcard";

        public const string FunnelEventActPlayMatchRanked = "fevt_act_playmatchranked";
        public const string FunnelEventActIntroMatchRanked = "fevt_act_intromatchranked";
        public const string FunnelEventActResultMatchRanked = "fevt_act_resultmatchranked";

        public const string FunnelEventActFurnishMenu = "fevt_act_furnishmenu";
        public const string FunnelEventActAssignBed = "fevt_act_assignbed";

        public const string FunnelEventScreenShop = "fevt_screen_shop";
        public const string FunnelEventActFreeDaily = "fevt_act_freedaily";
        public const string FunnelEventActDaily15 = "fevt_act_daily15";
        public const string FunnelEventActDaily28 = "fevt_act_daily28";

        /// <summary>
        /// Maps a funnel name to its event keys and each key to a step index; only the tutorial
        /// funnel has an entry. Indices run 0 to 22 with no gaps and follow the order of the
        /// constants above, so adding an event in the middle means renumbering every later one. A
        /// lookup for another funnel or an unknown event misses, so use TryGetValue or ContainsKey
        /// to avoid a KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, int>> FunnelDirectMap = new Dictionary<string, Dictionary<string, int>>()
        {
            {
                FunnelTutorial,
                new Dictionary<string, int>()
                {
                    { FunnelEventActLogin, 0 },
                    { FunnelEventScreenIntro, 1 },
                    { FunnelEventScreenMission, 2 },
                    { FunnelEventActPlayMatchMission, 3 },
                    { FunnelEventActIntroMatchMission, 4 },
                    { FunnelEventActResultMatchMission, 5 },
                    { FunnelEventActRegistration, 6 },
                    { FunnelEventActOpenSparkle, 7 },
                    { FunnelEventScreenRecruit, 8 },
                    { FunnelEventActGachaPremium, 9 },
                    { FunnelEventScreenTactic, 10 },
                    { FunnelEventActAssignPlayer, 11 },
                    { FunnelEventActAssignWeapon, 12 },
                    { FunnelEventActLevelupCard, 13 },
                    { FunnelEventActPlayMatchRanked, 14 },
                    { FunnelEventActIntroMatchRanked, 15 },
                    { FunnelEventActResultMatchRanked, 16 },
                    { FunnelEventActFurnishMenu, 17 },
                    { FunnelEventActAssignBed, 18 },
                    { FunnelEventScreenShop, 19 },
                    { FunnelEventActFreeDaily, 20 },
                    { FunnelEventActDaily15, 21 },
                    { FunnelEventActDaily28, 22 }
                }
            }
        };
        #endregion

        #region Funnel Step

        /// <summary>
        /// Returns every integer from start to end inclusive, so (0, 17) gives 18 values; if end is
        /// less than start, the list is empty.
        /// </summary>
        static List<int> GetValueRange(int start, int end)
        {
            var steps = new List<int>();

            for (int i = start; i <= end; i++)
            {
                steps.Add(i);
            }

            return steps;
        }

        /// <summary>
        /// For each funnel, the ordered values treated as steps. Ranges are inclusive, so
        /// FunnelRankedPlay covers 0 to 46, which is 47 values.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<int>> FunnelValueStep = new Dictionary<string, IEnumerable<int>>()
        {
            { FunnelPellanoLevel, new List<int>() { 0 }.Concat(GetValueRange(3, 30)) },
            { FunnelPellanoFurniture, GetValueRange(0, 29) },
            { FunnelRankedMMR, GetValueRange(0, 17) },
            { FunnelRankedPlay, GetValueRange(0, 46) },
            { FunnelRankedWin, GetValueRange(0, 30) },
            { FunnelCupPlay, GetValueRange(0, 46) },
            { FunnelDropChest, GetValueRange(0, 56) },
            { FunnelTeamOVR, new List<int>() { 0, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500, 8000, 8500, 9000, 9500, 10000, 10001 } },
            { FunnelMissionX, GetValueRange(0, 12) }
        };
        #endregion

        #region Event Code
        /// <summary>
        /// Event keys; the gold and cash pairs keep spending separate from earning.
        /// </summary>
        public const string EventKeySpendGold       = "gold_spend";
        public const string EventKeySpendCash       = "cash_spend";
        public const string EventKeyEarnGold        = "gold_earn";
        public const string EventKeyEarnCash        = "cash_earn";
        public const string EventKeyMatchDefaultLoadout     = "match_loadout_default";
        public const string EventKeyMatchWeaponEquip        = "match_weapon_equip";
        public const string EventKeyMatchCard               = "match_card";
        public const string EventKeyMatchSkin               = "match_skin";
        public const string EventKeyMatchSkip               = "match_skip";
        public const string EventKeyWeaponEff               = "weapon_match_effective";
        public const string EventKeyApparel                 = "apparel_data";
        public const string EventKeyMatchBomb               = "match_bomb";
        public const string EventKeyMissionLevel            = "mission_level";
        public const string EventKeyMissionTicketUsed       = "mission_ticket_used";
        public const string EventKeyMissionTicketRefill     = "mission_ticket_refill";
        public const string EventKeyAutoFill                = "autofill_effectiveness";
        public const string EventKeySessionBox              = "sessionbox_effectiveness";
        public const string EventKeyScreenCount             = "screen_accessible";
        public const string EventKeyMMRPerSession           = "MMR_per_session";
        public const string EventKeyCTTeroWin               = "ct_tero_win";
        public const string EventKeyGachaPlayer = "gacha_player";
        public const string EventKeyGachaCard   = "gacha_card";
        #endregion
        #region SubEvent Code
        /// <summary>
        /// Sub-event keys for parameters attached to an event. SubEventItemID's value is just id
        /// and SubEventUserPlayedTime's is days_since_register, so search by value, not by field
        /// name.
        /// </summary>
        public const string SubEventCurrency    = "currency";
        public const string SubEventCost        = "cost";
        public const string SubEventDiscount    = "discount";
        public const string SubEventItemID      = "id";
        public const string SubEventItem        = "item";
        public const string SubEventCategory    = "category";
        public const string SubEventWeaponType = "weapon_type";
        public const string SubEventUserPlayedTime = "days_since_register";
        public const string SubEventHead = "head";
        public const string SubEventShirt = "shirt";
        public const string SubEventShoes = "shoes";
        public const string SubEventShort = "short";
        public const string SubEventWeaponMain = "main";
        public const string SubEventWeaponSecondary = "secondary";
        public const string SubEventWeaponKnife = "knife";
        public const string SubEventWeaponExplosive = "explosive";
        #endregion

        #region Funnel Event
        public const string FunnelEventTutorial     = "funnel_tutorial";
        public const string FunnelEventMatch        = "funnel_match";
        public const string FunnelEventProgression  = "funnel_progression";
        #endregion

        #region Funnel Step
        public const string FunnelPellanoProgress     = "funnel_pellano";
        public const string FunnelMissionProgress       = "funnel_mission";
        /// <summary>
        /// This has the same value as FunnelRankedMMR, so it reaches that FunnelValueStep entry of
        /// 0 to 17. FunnelPellanoProgress and FunnelMissionProgress match no entry there.
        /// </summary>
        public const string FunnelMMRProgress           = "funnel_mmr";
        #endregion

        #region Funnel Tutorial

        /// <summary>
        /// Tutorial milestone names in plain words, separate from the fevt_ event keys mapped in
        /// FunnelDirectMap; none of them is a key in either table.
        /// </summary>
        public const string FunnelTitleScreen       = "title_screen";
        public const string FunnelIntro             = "intro";
        public const string FunnelRegistration      = "registration";
        public const string FunnelGacha5x           = "gacha_first";
        public const string FunnelTeamTactic        = "tactic_setup";
        public const string FunnelMatchFirst        = "match_first";
        public const string FunnelRewardBox         = "rewardbox";
        public const string FunnelTacticCard        = "tactic_card";
        public const string FunnelFurnitureTutorial = "furniture_tutorial";
        public const string FunnelMissionTutorial   = "mission_tutorial";
        public const string FunnelFinishTutorial    = "tutorial_finish";
        public const string FunnelMatchSecond       = "match_second";
        public const string FunnelSessionBox        = "sessionbox";
        public const string FunnelFurnitureFirst    = "furniture_first";
        public const string FunnelFurnitureFifth    = "furniture_fifth";
        public const string FunnelFurnitureTwentieth= "furniture_twentieth";
        #endregion
    }
}
