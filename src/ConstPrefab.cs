/*
 * Resource paths for UI and 3D prefabs, grouped by folder: "Prefab UI/" for popups, displays and
 * tooltips, "Prefab 3D/" for models and particles, and "3D Assets/" or "2D Assets/" for character
 * parts and card art. Loaders match these paths exactly, including spaces, case and punctuation.
 */
namespace TELVILIO
{
    public class ConstPrefab
    {
        /// <summary>
        /// Popup prefabs. Some paths differ from their constant names, such as PopupProfile
        /// pointing to "Popup Profiles" and PopupFifteenDailyReward to "Popup 15 Days", so search
        /// by the string value when tracing an asset.
        /// </summary>
        public const string PopupDebug = "Prefab UI/UI Debug";
        public const string PopupBuySkin = "Prefab UI/Popup Buy Skin";
        public const string PopupBuyWeapon = "Prefab UI/Popup Buy Weapon";
        public const string PopupConfirmation = "Prefab UI/Popup Confirmation";
        public const string PopupDismiss = "Prefab UI/Popup Dismiss";
        public const string PopupPellanoMilestone = "Prefab UI/Popup Pellano Milestone";
        public const string PopupPellanoUnlockables = "Prefab UI/Popup Pellano Unlocks";
        public const string PopupGetItem = "Prefab UI/Popup Get Item";
        public const string PopupGetRewardBox = "Prefab UI/Popup Get RewardBox";
        public const string PopupInformation = "Prefab UI/Popup Information";
        public const string PopupLevelUpCard = "Prefab UI/Popup LevelUp Card";
        public const string PopupMatchHistory = "Prefab UI/Popup Match History";
        public const string PopupOpenRewardBox = "Prefab UI/Popup Open Rewardbox";
        public const string PopupProfile = "Prefab UI/Popup Profiles";
        public const string PopupRankFluctuation = "Prefab UI/Popup Rank Fluctuation";
        public const string PopupRankRewardUpgrade = "Prefab UI/Popup Rank Reward Upgrade";
        /// <summary>
        /// PopupEndSeason resolves to "Popup Rank Season End".
        /// </summary>
        public const string PopupEndSeason = "Prefab UI/Popup Rank Season End";
        public const string PopupSellInformation = "Prefab UI/Popup Sell Information";
        public const string PopupSellSkin = "Prefab UI/Popup Sell Skin";
        public const string PopupSellWeapon = "Prefab UI/Popup Sell Weapon";
        /// <summary>
        /// The "!" is part of the asset name and must stay.
        /// </summary>
        public const string PopupSkillUp = "Prefab UI/Popup Skill UP!";
        public const string PopupTeamProfile = "Prefab UI/Popup Team Profile";
        public const string PopupUnlockPotential = "Prefab UI/Popup Unlock Potential";
        public const string PopupUnlockRewardBox = "Prefab UI/Popup Unlock Rewardbox";
        public const string PopupRevealPotential = "Prefab UI/Popup Reveal Potential";
        public const string PopupWeaponExpireWarning = "Prefab UI/Popup Weapon Expire Warning";
        public const string PopupWeaponExpired = "Prefab UI/Popup Weapon Expired";
        public const string PopupTeamSetup = "Prefab UI/Popup Team Setup";
        public const string PopupTeamMissionOpponent = "Prefab UI/Popup Opponent Team Details";
        public const string PopupCurrentReward = "Prefab UI/Popup Current Reward";
        public const string PopupStageClear = "Prefab UI/Popup Stage Clear";
        public const string PopupNews = "Prefab UI/Popup News";
        public const string PopupPermission = "Prefab UI/Popup Permission";
        public const string PopupGraphicOptions = "Prefab UI/Popup Graphic Options";
        public const string PopupAchievements = "Prefab UI/Popup Achievements";
        public const string PopupDailyReward = "Prefab UI/Popup Daily Reward";
        public const string PopupFifteenDailyReward = "Prefab UI/Popup 15 Days";
        public const string PopupCup = "Prefab UI/Popup Cup";
        public const string PopupCupTree = "Prefab UI/Popup Cup Tree";
        public const string PopupCupGallery = "Prefab UI/Popup Cup Gallery";
        public const string PopupCupResult = "Prefab UI/Popup Cup Result";
        public const string PopupCupToday = "Prefab UI/Popup Cup Today";
        public const string PopupCupLiveAnimation = "Prefab UI/Popup Cup Live Animation";
        public const string PopupTrainingConfirmation = "Prefab UI/Popup Training Confirmation";
        public const string PopupTrainingResult = "Prefab UI/Popup Training Result";
        public const string PopupRankedPlay = "Prefab UI/Popup Ranked Play";
        public const string PopupRankedPlayRules = "Prefab UI/Popup Ranked Play Rules";

        /// <summary>
        /// Display prefabs sit one folder deeper, under "Display/".
        /// </summary>
        public const string DisplayCard = "Prefab UI/Display/Display Card";
        public const string DisplayWeapon = "Prefab UI/Display/Display Weapon";

        /// <summary>
        /// Loose UI widgets directly under "Prefab UI/".
        /// </summary>
        public const string LoadingDebugButton = "Prefab UI/Loading Debug Button";
        public const string PlayerFrame = "Prefab UI/Player Frame";
        public const string ItemCardUI = "Prefab UI/Item Card UI";
        /// <summary>
        /// The constant is ChartAttribute but the asset is "Chart Triangle".
        /// </summary>
        public const string ChartAttribute = "Prefab UI/Chart Triangle";
        public const string DebugFPS = "Prefab UI/Debug FPS";
        public const string Tooltip = "Prefab UI/Tooltip";
        public const string TooltipCard = "Prefab UI/Tooltip Card";
        public const string MatchTooltipBuff = "Prefab UI/Match Tooltip Buff";
        public const string MatchTooltipTactic = "Prefab UI/Match Tooltip Tactic";
        /// <summary>
        /// Dummy variant of the buff tooltip, stored next to it.
        /// </summary>
        public const string MatchTooltipBuffDummy = "Prefab UI/Match Tooltip Buff Dummy";

        /// <summary>
        /// 3D containers and touch effects under "Prefab 3D/".
        /// </summary>
        public const string ModelSkinContainer = "Prefab 3D/Model Skin Container";
        public const string MatchSkinContainer = "Prefab 3D/Match Skin Container";
        public const string FigureContainer = "Prefab 3D/Figure Container";
        public const string TouchParticle = "Prefab 3D/Touch Particle";
        /// <summary>
        /// DragParticle loads the "Trail Particle" asset.
        /// </summary>
        public const string DragParticle = "Prefab 3D/Trail Particle";

        /// <summary>
        /// Partial paths ending in an underscore, so a suffix is appended to name the final asset.
        /// Face and hair carry "_001_" plus a digit, head ends after "_001_", and the clothing
        /// entries use "Ordinary_0_".
        /// </summary>
        public const string DefaultFace = "3D Assets/Player/Face/FigureFace_001_0_";
        public const string DefaultHair = "3D Assets/Player/Hair/FigureHair_001_1_";
        public const string DefaultHead = "3D Assets/Player/Head/FigureHead_001_";
        public const string DefaultShirt = "3D Assets/Player/Shirt/FigureShirt_Ordinary_0_";
        public const string DefaultShort = "3D Assets/Player/Short/FigureShort_Ordinary_0_";
        public const string DefaultShoes = "3D Assets/Player/Shoes/FigureShoes_Ordinary_0_";

        /// <summary>
        /// Placeholder art for a tactic card.
        /// </summary>
        public const string DefaultTacticCard = "2D Assets/Tactic Card/Dummy";

        public const string TutorialMainUI = "Prefab UI/TutorialMainUI";
        /// <summary>
        /// Both tutorial paths take one argument through string.Format; the second lives under "new
        /// Tutorial/".
        /// </summary>
        public const string TutorialGroup = "Prefab UI/Tutorial/Tutorial Group {0}";
        public const string NewTutorialGroup = "Prefab UI/Tutorial/new Tutorial/Tutorial Group {0}";
    }
}
