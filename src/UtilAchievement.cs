/*
 * Reports gameplay events as achievement progress by mapping each event to a fixed achievement ID,
 * looking up that achievement's data and sending an increment through
 * PellanoRequestHandler.AchievementProgressAdd with no completion callback. Plain event methods
 * add 1 or a caller-supplied count. The tier-based methods first choose an ID from the cup tier.
 * The threshold methods read the player's locally cached progress from SelfUserData and send only
 * the difference needed to reach the new value, so stored progress follows the highest value
 * reported.
 */
using System;
namespace TELVILIO
{
	public static class UtilAchievement
	{
		/// <summary>
		/// Every method in this class resolves its achievement through this lookup on the shared
		/// collection singleton, so a changed ID only has to match an entry in that collection.
		/// </summary>
		public static GameAchievementData GetAchievementData(string achievementID)
		{
			CollectionGameAchievement instance = BaseCollectionSystem<CollectionGameAchievement, GameAchievementData>.GetInstance();
			return instance.GetData(achievementID);
		}

		/// <summary>
		/// Each call counts one cup match toward the same achievement, whatever the tier, alongside
		/// any tier-specific progress from PlayCup.
		/// </summary>
		public static void PlayCupMatch()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0001");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void PlaySeasonMatch()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0002");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// Chooses one of seven achievement IDs from the cup tier and adds 1 to it, so a bronze cup
		/// and a gold cup advance different achievements.
		/// </summary>
		public static void PlayCup(string tier)
		{
			string achievementID = string.Empty;
			switch (tier)
			{
			case ConstCup.TypeBronze:
				achievementID = "ACH0004";
				break;
			case ConstCup.TypeSilver:
				achievementID = "ACH0005";
				break;
			case ConstCup.TypeGold:
				achievementID = "ACH0006";
				break;
			case ConstCup.TypePlatinum:
				achievementID = "ACH0007";
				break;
			case ConstCup.TypeDiamond:
				achievementID = "ACH0008";
				break;
			case ConstCup.TypeMaster:
				achievementID = "ACH0009";
				break;
			case ConstCup.TypeFFA:
				achievementID = "ACH0003";
				break;
			// Any tier string not listed here, including null, falls back to the bronze ID, so
			// unknown tiers still count as bronze.
			default:
				achievementID = "ACH0004";
				break;
			}
			GameAchievementData achievementData = UtilAchievement.GetAchievementData(achievementID);
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// Counts each won cup match by one, separately from the per-tier wins that WinCup records.
		/// </summary>
		public static void WinCupMatch()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0017");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// Works like PlayCup with a separate ID set for wins, for example a silver win adds 1 to
		/// ACH0012 while a silver play adds 1 to ACH0005.
		/// </summary>
		public static void WinCup(string tier)
		{
			string achievementID = string.Empty;
			switch (tier)
			{
			case ConstCup.TypeBronze:
				achievementID = "ACH0011";
				break;
			case ConstCup.TypeSilver:
				achievementID = "ACH0012";
				break;
			case ConstCup.TypeGold:
				achievementID = "ACH0013";
				break;
			case ConstCup.TypePlatinum:
				achievementID = "ACH0014";
				break;
			case ConstCup.TypeDiamond:
				achievementID = "ACH0015";
				break;
			case ConstCup.TypeMaster:
				achievementID = "ACH0016";
				break;
			case ConstCup.TypeFFA:
				achievementID = "ACH0010";
				break;
			// Unrecognised tiers count as a bronze win, matching the fallback in PlayCup.
			default:
				achievementID = "ACH0011";
				break;
			}
			GameAchievementData achievementData = UtilAchievement.GetAchievementData(achievementID);
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void AchieveKill()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0019");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// Advances the rank achievement by one step only when the reported rank is the next one in
		/// order after the stored progress.
		/// </summary>
		public static void AchieveRank(string rank)
		{
			// A player with no ACH0020 entry yet is treated as having progress 0, which is the
			// state where only "Bronze" can advance.
			int num = 0;
			if (SelfUserData.GetInstance().UserCharData.Achievements.ContainsKey("ACH0020"))
			{
				num = SelfUserData.GetInstance().UserCharData.Achievements["ACH0020"].Progress;
			}
			bool flag = false;
			// Ranks map to expected progress Bronze 0, Silver 1, Gold 2, Platinum 3, Diamond 4,
			// Master 5; for example stored progress 2 with rank "Gold" sends +1, while "Platinum"
			// with progress 2 sends nothing, so a skipped rank adds no progress.
			if (rank == "Bronze" && num == 0)
			{
				flag = true;
			}
			if (rank == "Silver" && num == 1)
			{
				flag = true;
			}
			if (rank == "Gold" && num == 2)
			{
				flag = true;
			}
			if (rank == "Platinum" && num == 3)
			{
				flag = true;
			}
			if (rank == "Diamond" && num == 4)
			{
				flag = true;
			}
			if (rank == "Master" && num == 5)
			{
				flag = true;
			}
			// The rank strings are compared exactly and case-sensitively, so any other value, or a
			// repeat of an already counted rank, leaves flag false and sends no request.
			if (flag)
			{
				GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0020");
				PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
			}
		}

		/// <summary>
		/// Brings the overall-rating achievement up to the reported rating by sending only the
		/// missing difference.
		/// </summary>
		public static void AchieveOVR(int ovr)
		{
			int num = 0;
			if (SelfUserData.GetInstance().UserCharData.Achievements.ContainsKey("ACH0021"))
			{
				num = SelfUserData.GetInstance().UserCharData.Achievements["ACH0021"].Progress;
			}
			// Nothing is sent when the rating is equal to or below the stored progress, so
			// progress is never lowered.
			if (ovr > num)
			{
				// For example stored progress 70 and ovr 75 sends 5; with no stored entry the full
				// 75 is sent.
				int amount = ovr - num;
				GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0021");
				PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
			}
		}

		/// <summary>
		/// Same difference scheme as AchieveOVR, applied to the team rating and ACH0022.
		/// </summary>
		public static void AchieveTeamOVR(int ovr)
		{
			int num = 0;
			if (SelfUserData.GetInstance().UserCharData.Achievements.ContainsKey("ACH0022"))
			{
				num = SelfUserData.GetInstance().UserCharData.Achievements["ACH0022"].Progress;
			}
			if (ovr > num)
			{
				int amount = ovr - num;
				GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0022");
				PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
			}
		}

		/// <summary>
		/// Unlike the event counters, the caller's count is passed straight through, so buying
		/// three items in one purchase can be reported as amount 3.
		/// </summary>
		public static void PurchaseFuniture(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0023");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		public static void AchievePellanoLevel()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0024");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// The appliance, decoration and gadget purchase methods each feed their own achievement,
		/// so one purchase can also be reported to PurchaseFuniture if the caller does both.
		/// </summary>
		public static void PurchaseApplianceFuniture(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0026");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		public static void PurchaseDecorationFurniture(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0027");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		public static void PurchaseGadgetFurniture(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0028");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		/// <summary>
		/// The amount is added as given, and no check here rejects zero or negative values.
		/// </summary>
		public static void RecruitTalent(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0029");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		public static void BuyMainWeapon(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0030");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		/// <summary>
		/// Treats the argument as a running total of equipped members, not an increment, and sends
		/// only the part above stored progress; for example 4 equipped with stored 3 sends 1.
		/// </summary>
		public static void EquipMemberWithMainWeapon(int equipped)
		{
			int num = 0;
			if (SelfUserData.GetInstance().UserCharData.Achievements.ContainsKey("ACH0031"))
			{
				num = SelfUserData.GetInstance().UserCharData.Achievements["ACH0031"].Progress;
			}
			// Unequipping, which lowers the total, sends nothing, so this achievement keeps the
			// highest total reported.
			if (equipped > num)
			{
				int amount = equipped - num;
				GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0031");
				PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
			}
		}

		public static void ObtainTacticCard(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0032");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		/// <summary>
		/// Each clear counts once per call, so the caller decides whether repeated clears of the
		/// same mission count again.
		/// </summary>
		public static void ClearMission()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0033");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void OpenChest()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0034");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearHomeVisit()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0035");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// The battle and location clear methods below all follow the same pattern, each bound to
		/// its own consecutive ID from ACH0036 to ACH0044.
		/// </summary>
		public static void ClearGarageBattle()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0036");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearNeighbourhoodSkills()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0037");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearCampusPlayground()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0038");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearPreyground()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0039");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearLocalTourney()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0040");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearGirlsRoundUp()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0041");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearBurstUp()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0042");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearSubMachinery()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0043");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void ClearNoRifleTown()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0044");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// Uses the same running-total difference as EquipMemberWithMainWeapon, with ACH0050 for
		/// equipped tactic cards.
		/// </summary>
		public static void EquipTacticCard(int equipped)
		{
			int num = 0;
			if (SelfUserData.GetInstance().UserCharData.Achievements.ContainsKey("ACH0050"))
			{
				num = SelfUserData.GetInstance().UserCharData.Achievements["ACH0050"].Progress;
			}
			if (equipped > num)
			{
				int amount = equipped - num;
				GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0050");
				PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
			}
		}

		/// <summary>
		/// Adds 1 on every call; whether the handgun really is a different model is up to the
		/// caller, since nothing is checked here.
		/// </summary>
		public static void BuyDifferentHandgun()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0051");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void BuyDifferentSMG()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0052");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void BuyDifferentRifle()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0053");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void BuyDifferentShotgun()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0054");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		public static void BuyDifferentSniper()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0055");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// Counts one friendship per call through ACH0056.
		/// </summary>
		public static void MakeFriend()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0056");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}

		/// <summary>
		/// The skin count is passed as given, like the other purchase methods.
		/// </summary>
		public static void BuySkin(int amount)
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0062");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, amount, null);
		}

		/// <summary>
		/// Adds 1 to ACH0063 on each call, so calling it more than once reports the tutorial clear
		/// more than once.
		/// </summary>
		public static void ClearTutorial()
		{
			GameAchievementData achievementData = UtilAchievement.GetAchievementData("ACH0063");
			PellanoRequestHandler.AchievementProgressAdd(achievementData, 1, null);
		}
	}
}
