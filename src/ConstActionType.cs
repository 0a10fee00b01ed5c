/*
 * Action type strings, one constant per action, mostly in a group.action form such as
 * pellano.buy_furniture, with regions sorting them by feature. The class only holds values.
 * Renaming a value changes the string every user of the constant gets, so the text must stay
 * exactly as written, spelling included.
 */
namespace TELVILIO
{
    public class ConstActionType
    {
        #region Debug API

        /// <summary>
        /// Debug actions for match variants; the knife pair mirrors the platinum and ordinary pair.
        /// </summary>
        public const string DebugMatch = "debug.debugmatch";
        public const string DebugPlatinumMatch = "debug.platinummatch";
        public const string DebugOrdinaryMatch = "debug.ordinarymatch";
        public const string DebugPlatinumKnife = "debug.platinummatchknife";
        public const string DebugOrdinaryKnife = "debug.ordinarymatchknife";
        #endregion

        #region Shop
        /// <summary>
        /// Gacha actions sit in their own Shop region, separate from the shop group's region
        /// further down, though both regions share the name.
        /// </summary>
        public const string GachaBuyGachaShop = "gacha.buy_gachashop";
        public const string GachaUseGachaTicket = "gacha.use_gachaticket";
        #endregion

        #region Pellano
        public const string PellanoBuyFurnitureRequestType = "pellano.buy_furniture";
        public const string PellanoSellFurnitureRequestType = "pellano.sell_furniture";
        public const string PellanoEdit = "pellano.edit_pellano";
        public const string PellanoSimulationRequestType = "pellano.simulation_data";
        public const string PellanoClaimPendingExpType = "pellano.claimpendingexp";
        public const string PellanoReloadPlayerType = "pellano.reloadplayer";
        public const string ActivateBoxRequestType = "pellano.activatebox";
        public const string OpenChestRequestType = "pellano.openchest";
        public const string RedeemBoxRequestType = "pellano.redeemboxwithcredits";
        public const string ClaimSeasonRewardsRequestType = "pellano.claimendseason";
        public const string OpenSessionRewardRequestType = "pellano.opensessionchest";
        public const string RedeemFreeGoldRequestType = "pellano.freegold";
        public const string ReadNewsRequestType = "pellano.readnews";
        public const string ClaimDailyRewardRequestType = "pellano.claimdailyreward";
        public const string RecoverStaminaRequestType = "pellano.recoverstamina";
        public const string ClaimRankedRewardRequestType = "pellano.claimrankedchest";
        /// <summary>
        /// AdvanceChest drops the RequestType suffix used by its neighbours but keeps the pellano
        /// prefix.
        /// </summary>
        public const string AdvanceChest = "pellano.advancechest";
        /// <summary>
        /// Analytic hook reported through the pellano action set.
        /// </summary>
        public const string CurrentRankRewardAnalytic = "pellano.currentrankreward";

        #endregion

        #region Achiement
        /// <summary>
        /// The prefix of these three values is spelled achivement, which the field names do not
        /// show; use the constant rather than a retyped string.
        /// </summary>
        public const string AchievementProgressAddRequestType = "achivement.progressadd";
        public const string AchievementProgressSetRequestType = "achivement.progressset";
        public const string AchievementClaimRequestType = "achivement.claim";
        #endregion

        #region Login & Create New Player Request
        /// <summary>
        /// Initial data uses the initialdata group, while the four login actions below use
        /// underscores and no dotted group at all.
        /// </summary>
        public const string ProfileGetSelfAllData = "initialdata.get";

        public const string LoginCreateNewUserRequest = "login_createnewuser";
        public const string LoginCreateGuestRequest = "login_createguest";
        public const string LoginStandardRequest = "login_standard";
        public const string RegisterLoginRequest = "register_login";
        #endregion

        #region Match Mission
        public const string CreateMissionMatch = "mission.create";
        public const string FinalizeMissionMatch = "mission.finalize";
        #endregion 

        #region Player Potential
        public const string UnlockAllPotentialRequest = "player.unlock_allpotential";
        public const string UnlockRandomPotentialRequest = "player.unlock_randompotential";
        #endregion 

        #region Compare Player
        /// <summary>
        /// The dismiss action adds a third dotted segment to popup.profile. The field
        /// PopupBuySkinRequesttype differs in casing from its neighbours' names, so it must be
        /// referenced exactly as written.
        /// </summary>
        public const string PopupProfileRequestType = "popup.profile";
        public const string PopupProfileDismissRequestType = "popup.profile.dismiss";
        public const string PopupBuyWeaponRequestType = "popup.buyweapon";
        public const string PopupBuySkinRequesttype = "popup.buyskin";
        public const string PopupSellWeaponRequestType = "popup.sellweapon";
        public const string PopupSellSkinRequestType = "popup.sellskin";
        #endregion

        #region Player Customization
        /// <summary>
        /// This is the only private constant here, so no code outside this class can refer to it;
        /// EditCharData at the bottom is the public profile action.
        /// </summary>
        private const string CreateCharDataRequest = "profile.createchardata";
        #endregion

        #region Ranked Play        
        /// <summary>
        /// Ranked bot and sync actions use the rankedplay group, while their cup counterparts use
        /// match, so one mode's value cannot be made from the other by changing only the prefix.
        /// </summary>
        public const string CreateRankBotMatch = "rankedplay.create";
        public const string FinalizeRankBotMatch = "rankedplay.finalize";
        public const string CompleteRankSyncMatch = "rankedplay.completesync";
        public const string LoadRankMatch = "rankedplay.load";
        public const string CreateCupBotMatch = "match.createcupbot";
        public const string FinalizeCupBotMatch = "match.finalizecupbot";
        public const string CompleteCupSyncMatch = "match.completecupsync";

        #endregion
        #region Tournament

        /// <summary>
        /// Joining and rejoining a cup use the competition group, separate from the cup match
        /// actions above.
        /// </summary>
        public const string JoinCup = "competition.joincup";
        public const string RejoinCup = "competition.rejoincup";

        #endregion

        #region Tactic
        public const string TacticDataRequestType = "tactic.data";
        public const string TacticCardLevelUpRequestType = "tactic.cardlevelup";
        public const string TacticRefillWeapon = "tactic.refillweapon";

        #endregion

        #region Train
        public const string TrainingPlayer = "train.trainplayer";
        #endregion 

        #region Tutorial
        public const string TutorialRequestType = "tutorial.settutprogress";
        public const string SkipTutorialRequestType = "tutorial.skiptutorial";
        #endregion

        #region 

        /// <summary>
        /// The region around this value has no name; it holds the single user-group action.
        /// </summary>
        public const string UserGetUserOther = "user.getuserother";

        #endregion

        #region Leaderboards
        /// <summary>
        /// Six leaderboard actions: global and local scope for MMR and fans, plus player kill and
        /// player fans.
        /// </summary>
        public const string LeaderboardGlobalMMR = "leaderboard.global_mmr";
        public const string LeaderboardGlobalFans = "leaderboard.global_fans";
        public const string LeaderboardLocalMMR = "leaderboard.local_mmr";
        public const string LeaderboardLocalFans = "leaderboard.local_fans";
        public const string LeaderboardPlayerKill = "leaderboard.player_kill";
        public const string LeaderboardPlayerFans = "leaderboard.player_fans";

        #endregion

        #region Shop

        /// <summary>
        /// Purchase actions for bundles, deals, exchange and card packs.
        /// </summary>
        public const string ShopBuyBundle = "shop.buybundle";
        public const string ShopBuyDeals = "shop.buydeals";
        public const string ShopBuyExchange = "shop.buyexchange";
        public const string ShopBuyCardPack = "shop.buycardpack";

        #endregion 

        public const string EditCharData = "profile.editchardata";
    }
}
