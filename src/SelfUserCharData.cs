/*
 * Holds the signed-in player's own profile state on top of the shared profile: currencies, team,
 * season, tutorial, daily login, achievements, shop purchases and skip-chest counters. Setting
 * TeamData turns a JToken into a SelfTeamData and hands that same object to the base, so Team and
 * base.Team refer to one instance. The mutators change these fields in place and read their limits
 * from SystemStatic and SystemDynamic config. ModifyPrice subtracts without checking the balance,
 * so a caller that needs a non-negative balance calls CheckPrice first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TELVILIO {
	[Serializable]
	public class SelfUserCharData : ProfileUserCharData {
		public class SelfTeamData : ProfileTeamData {
			public List<string> Members;
		}

		public class SeasonRewardData {
			public bool	Claimed;
			public int	MMR;
			public int	HighestValue;
			public int	SeasonNo;
		}

		public class UserTutorialData {
			public int				Progress;
			public List<int>		Parallel;
		}

		public class UserTicket {
			public int				TicketCount;
			public int				NextRefresh;
		}

		public class MatchHistoryData {
			public string			OppID;
			public string			OppName;
			public string			OppLogo;
			public string			OppNationality;
			public int				MatchTime;
			public string			MatchMVPName;
			public string			MatchMVPTeam;
			public int				ScoreSelf;
			public int				ScoreOpp;
		}

		public class Additional {
			public int									PotentialView;
			public List<string>							BoughtBundles;
			public Dictionary<string, int>				FreeShopGacha;
			public AdditionalSkipChest					SkipChest;
		}

		public class AdditionalSkipChest {
			public int									Amount;
			public int									NextRefresh;
		}

		public class DailyDealData {
			public List<string>							ListDeals;
			public Dictionary<string, string>			ExtraData;
			public List<string>							BoughtDeals;
		}

		public class DailyLoginData {
			public int									LastClaimed;
			public int									LoginCount;
		}

		public class UserAchievement {
			public int									Progress;
			public int									LastClaimed;
		}

		public class RankedChestStatus {
			public int									BarCount;
			public bool									Activated;
		}

		public int					Gems;
		public int					BCoins;
		public int					GCash;

		public SeasonRewardData				SeasonReward;
		public UserTutorialData				Tutorial;
		public Additional					AdditionalData;
		public Dictionary<string, DailyLoginData>	DailyLogin;
		public DailyDealData				DailyDeals;
		public Dictionary<string, UserAchievement>	Achievements;
		public Dictionary<string, RankedChestStatus>	RankedChest;
		public List<MatchHistoryData>				MatchHistory;

		/// <summary>
		/// The serializer skips Team; it is filled only through the TeamData setter.
		/// </summary>
		[JsonIgnore]
		public SelfTeamData			Team;

		/// <summary>
		/// The JToken is deserialized once, and the resulting object is stored both here and in the
		/// base class.
		/// </summary>
		public override JToken TeamData {
			set {
				Team = value.ToObject<SelfTeamData>();
				base.Team = Team;
			}
		}

		/// <summary>
		/// Throws if Team or its Members list has not been set.
		/// </summary>
		public override int GetMemberCount() {
			return Team.Members.Count;
		}

		public void ModifyGCash(int amount) {
			GCash += amount;
		}

		public void ModifyGems(int amount) {
			Gems += amount;
		}

		public void ModifyBCoins(int amount) {
			BCoins += amount;
		}

		/// <summary>
		/// Clamps Synergy to 0..1000 by shrinking amount. Example: Synergy 950 plus 100 becomes
		/// plus 50, giving 1000; Synergy 30 minus 50 becomes minus 30, giving 0.
		/// </summary>
		public void ModifySynergy(int amount) {
			if (Synergy + amount > 1000)
				amount = 1000 - Synergy;
			if (Synergy + amount < 0)
				amount = -Synergy;

			Synergy += amount;
		}

		/// <summary>
		/// MMR is floored at zero, HighestValue only ever rises, and Level is recomputed from the
		/// new value on every call.
		/// </summary>
		public void ModifyMMR(int amount) {
			MMRData.Value += amount;
			if (MMRData.Value < 0)
				MMRData.Value = 0;
			if (MMRData.Value > MMRData.HighestValue)
				MMRData.HighestValue = MMRData.Value;
			MMRData.Level = SystemStatic.GetInstance().GetRankLevel(MMRData.Value);
		}

		/// <summary>
		/// Finds the level by walking thresholds from level 1 until one exceeds ghPoints. Example
		/// with thresholds 100 and 250: 120 points passes 100, stops at 250 and gives level 2,
		/// while 50 points stops at once and gives level 1. The loop ends only when some threshold
		/// exceeds ghPoints.
		/// </summary>
		public void SetGHPoints(int ghPoints) {
			int		current = PellaNo.CurrentPoint;
			int		level = PellaNo.Level;

			// Unchanged points skip the scan, so neither the level nor the member cap is touched.
			if (ghPoints != current) {
				int		currLevel = 1;
				int		nextLevel = 0;

				while (true) {
					nextLevel = GetGHNextLevelExp(currLevel);
					currLevel++;

					if (ghPoints < nextLevel)
						break;
				}

				int		newLevel = currLevel - 1;

				PellaNo.CurrentPoint = ghPoints;
				PellaNo.Level = newLevel;
				// Only a level increase can raise the member cap, and a decrease leaves it as it
				// was.
				if (newLevel > level)
					SetGHMember();
			}
		}

		/// <summary>
		/// MaxLevel only rises; the funnel log and the achievement check run only on a real
		/// increase.
		/// </summary>
		public void SetMaxLevelGH(int newLevel) {
			int		currLevel = PellaNo.MaxLevel;

			if (newLevel > currLevel) {
				PellaNo.MaxLevel = newLevel;
				AnalyticManager.LogFunnelProgress("funnel_ghlevel", newLevel);
				UtilAchievement.AchievePellanoLevel();
			}
		}

		/// <summary>
		/// Never lowers MaxMembers, so a level drop keeps any slots the team already has.
		/// </summary>
		void SetGHMember() {
			int			currentLevel = PellaNo.Level;
			int			currentMaxMember = Team.MaxMembers;

			int			newMaxMember = GetGHMemberByLevel(currentLevel);

			if(newMaxMember > currentMaxMember) {
				Team.MaxMembers = newMaxMember;
			}
		}

		/// <summary>
		/// Level 1 gives MinGHMember, and each level adds one up to MaxGHMember. Example with min 5
		/// and max 10: level 3 gives 7, and level 8 gives 12, capped to 10.
		/// </summary>
		public int GetGHMemberByLevel(int level) {
			ConfGeneral		generalConfig = SystemStatic.GetInstance().General;
			int				newMaxMember = generalConfig.MinGHMember + level - 1;
			if (newMaxMember > generalConfig.MaxGHMember)
				newMaxMember = generalConfig.MaxGHMember;
			return newMaxMember;
		}

		/// <summary>
		/// Compares against MaxLevel, not the current Level, so a feature stays unlocked after the
		/// level drops. Features absent from FeatureLocked count as unlocked.
		/// </summary>
		public bool IsFeatureUnlocked(string feature) {
			int					maxLevel = PellaNo.MaxLevel;
			ConfPellano		pellanoConfig = SystemStatic.GetInstance().Pellano;
			if (pellanoConfig.FeatureLocked.ContainsKey(feature)) {
				int				ghLevel = pellanoConfig.FeatureLocked[feature].Level;
				return maxLevel >= ghLevel;
			}
			return true;
		}

		public bool IsInLineup(string playerID) {
			return Team.IsInLineup(playerID);
		}

		/// <summary>
		/// Stores the timestamp when the next free pull opens; IsFreeGachaAvailable compares the
		/// current time against it.
		/// </summary>
		public void ConsumeFreeGacha(string shopCode, ConfShopGacha shopData) {
			int		currentTime = UtilTime.GetCurrentTimestamp();
			int		nextTime = currentTime + shopData.FreeCooldown;
			
			AdditionalData.FreeShopGacha[shopCode] = nextTime;
		}

		/// <summary>
		/// A first claim creates the entry with LoginCount 1; later claims increment the count and
		/// restamp LastClaimed.
		/// </summary>
		public void ClaimDailyReward(string rewardID) {
			int			currentTime = UtilTime.GetCurrentTimestamp();
			
			if (DailyLogin.ContainsKey(rewardID)) {
				DailyLogin[rewardID].LastClaimed = currentTime;
				DailyLogin[rewardID].LoginCount ++;
			}
			else {
				DailyLoginData		newDaily = new DailyLoginData();
				newDaily.LastClaimed = currentTime;
				newDaily.LoginCount = 1;
				DailyLogin.Add(rewardID, newDaily);
			}
		}

		/// <summary>
		/// Rewards never claimed are always listed. A claimed reward is listed only if its last
		/// claim was on a different server day and its count is still below the number of reward
		/// days.
		/// </summary>
		public List<string> DailyRewardAvailable() {
			int		currentTime = UtilTime.GetCurrentTimestamp();
			List<ConfActiveDailyReward>	dailyList = SystemDynamic.GetInstance().ActiveDailyReward;
			List<string>	dailyAvailable = new List<string>();
			foreach (var config in dailyList) {
				string			rewardID = config.RewardID;
				if (DailyLogin.ContainsKey(rewardID)) {
					// For repeatable rewards the stored count wraps, which changes the saved data.
					// Example: 7 claims on a 7-day cycle becomes 0, so the cycle restarts.
					if (config.IsRepeatable) {
						DailyLogin[rewardID].LoginCount %= config.DailyData.Count;
					}
					DailyLoginData		currentDaily = DailyLogin[rewardID];
					if (!UtilTime.IsSameDayServer(currentDaily.LastClaimed, currentTime) && currentDaily.LoginCount < config.DailyData.Count) {
						dailyAvailable.Add(rewardID);
					}
				}
				else {
					dailyAvailable.Add(rewardID);
				}
			}

			return dailyAvailable;
		}

		public int GetDailyLoginCount(string rewardID) {
			if (DailyLogin.ContainsKey(rewardID)) {
				return DailyLogin[rewardID].LoginCount;
			}
			return 0;
		}

		/// <summary>
		/// Checks only the first active reward and requires at least one entry in
		/// ActiveDailyReward. It uses a full 86400 seconds since the last claim rather than the
		/// server-day test in DailyRewardAvailable.
		/// </summary>
		public bool IsDailyRewardAvailable() {
			int					currentTime = UtilTime.GetCurrentTimestamp();
			string				defaultReward = SystemDynamic.GetInstance().ActiveDailyReward[0].RewardID;
			if (DailyLogin.ContainsKey(defaultReward)) {
				if (DailyLogin[defaultReward].LoginCount >= SystemDynamic.GetInstance().ActiveDailyReward[0].DailyData.Count)
					return false;
				if (DailyLogin[defaultReward].LastClaimed + 86400 <= currentTime)
					return true;
			}
			else {
				DailyLoginData		newDaily = new DailyLoginData();
				newDaily.LastClaimed = 0;
				newDaily.LoginCount = 0;
				DailyLogin.Add(defaultReward, newDaily);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Overwrites Progress with the given total rather than adding to it.
		/// </summary>
		public void UpdateAchievementProgress(string achievementID, int currentProgress) {
			if (Achievements.ContainsKey(achievementID)) {
				Achievements[achievementID].Progress = currentProgress;
			}
			else {
				UserAchievement		newProgress = new UserAchievement();
				newProgress.LastClaimed = 0;
				newProgress.Progress = currentProgress;
				Achievements.Add(achievementID, newProgress);
			}
		}

		/// <summary>
		/// LastClaimed is used as a claim counter here, and the achievement entry must already
		/// exist.
		/// </summary>
		public void ClaimAchievement(string achievementID) {
			Achievements[achievementID].LastClaimed ++;
		}

		/// <summary>
		/// Counts the tiers whose requirement has been reached. Example: requirements 10, 50 and
		/// 100 with progress 60 give tier 2.
		/// </summary>
		public int GetCurrentAchievementTier(string achievementID) {
			int						tier = 0;
			UserAchievement			progress = Achievements[achievementID];
			GameAchievementData		achievement = CollectionGameAchievement.GetInstance().GetData(achievementID);
			foreach (var at in achievement.Tier) {
				if (at.Requirement <= progress.Progress)
					tier++;
			}
			return tier;
		}

		public void AddWinLose(bool winLose) {
			if (winLose)
				Team.Win++;
			Team.TotalPlay++;
		}

		/// <summary>
		/// Replaces both lineups, and the synergy change goes through the 0..1000 clamp.
		/// </summary>
		public void SetTactic(List<ProfileTeamData.TeamSeat> seatLineup, ProfileTeamData.TeamCard cardLineup, int incSynergy) {
			Team.SeatLineup = seatLineup;
			Team.CardLineup = cardLineup;
			ModifySynergy(incSynergy);
		}

		/// <summary>
		/// Deducts the price from the matching currency. Free changes nothing, and any other type
		/// throws.
		/// </summary>
		public void ModifyPrice(BasePrice price) {
			string type = price.Type;
			int value = price.Value;

			switch (type) {
			case "Gems":
				ModifyGems(-value);
				break;
			case "GCash":
				ModifyGCash(-value);
				break;
			case "BCoins":
				ModifyBCoins(-value);
				break;
			case "Free":
				break;
			default:
				throw new Exception(string.Format("Invalid Price Type {0}", type));
			}
		}

		/// <summary>
		/// Accepts the same types as ModifyPrice, and an equal balance passes.
		/// </summary>
		public bool CheckPrice(BasePrice price) {
			string type = price.Type;
			int value = price.Value;

			switch (type) {
			case "Gems":
				return Gems >= value;
			case "GCash":
				return GCash >= value;
			case "BCoins":
				return BCoins >= value;
			case "Free":
				return true;
			default:
				throw new Exception(string.Format("Invalid Price Type {0}", type));
			}
		}

		public void MarkDeal(string dealID) {
			DailyDeals.BoughtDeals.Add(dealID);
		}

		public void MarkBundle(string bundleID) {
			AdditionalData.BoughtBundles.Add(bundleID);
		}

		/// <summary>
		/// A cooldown of zero or less means the shop has no free pull, and a shop never used is
		/// available.
		/// </summary>
		public bool IsFreeGachaAvailable(int currTime, string shopGachaCode) {
			SystemDynamic		dynamicConfig = SystemDynamic.GetInstance();

			if (dynamicConfig.ShopGacha[shopGachaCode].FreeCooldown <= 0)
				return false;

			if (!AdditionalData.FreeShopGacha.ContainsKey(shopGachaCode))
				return true;

			return AdditionalData.FreeShopGacha[shopGachaCode] <= currTime;
		}

		/// <summary>
		/// Once the refresh time has passed, the counter refills to SkipChestMax, this use takes
		/// one, and the next refresh moves to the next configured server hour. Before that time,
		/// the call only decrements Amount.
		/// </summary>
		public void ConsumeSkipChest() {
			int						currTime = UtilTime.GetCurrentTimestamp();

			if (currTime >= AdditionalData.SkipChest.NextRefresh) {
				ConfGeneral			generalConfig = SystemStatic.GetInstance().General;

				int[]				refreshHours = generalConfig.SkipChestHours;
				int					maxSkipChest = generalConfig.SkipChestMax;
				
				DateTime			dtUTC = UtilTime.GetServerDateTime(DateTime.Now);
				int					hour = dtUTC.Hour;

				// Takes the first entry in array order that is later than the current hour, and
				// falls back to the first entry when none is later.
				int					nextHour = refreshHours[0];
				foreach (int time in refreshHours) {
					if (hour < time) {
						nextHour = time;
						break;
					}
				}

				int					nextRefresh = UtilTime.GetTimestamp(dtUTC.Date.AddHours(nextHour));
				// Only the wrapped case (first hour already reached) moves to tomorrow. Example:
				// hours {6,18}, hour 20 gives nextHour 6, so today 06:00 plus 86400. At exactly
				// hour 6 with a single entry {6}, nextHour equals hour and a day is added, so
				// nextRefresh is tomorrow 06:00.
				if (nextHour <= hour)
					nextRefresh += 86400;

				int					amount = maxSkipChest - 1;

				AdditionalData.SkipChest.Amount = amount;
				AdditionalData.SkipChest.NextRefresh = nextRefresh;
			}
			else {
				AdditionalData.SkipChest.Amount -= 1;
			}
		}

		/// <summary>
		/// After the refresh time this reports SkipChestMax without writing it; the refill is
		/// stored only by ConsumeSkipChest.
		/// </summary>
		public int GetSkipChestCount() {
			int						currTime = UtilTime.GetCurrentTimestamp();

			if (currTime >= AdditionalData.SkipChest.NextRefresh) {
				ConfGeneral			generalConfig = SystemStatic.GetInstance().General;

				return generalConfig.SkipChestMax;
			}
			else {
				return AdditionalData.SkipChest.Amount;
			}
		}
	}
}
