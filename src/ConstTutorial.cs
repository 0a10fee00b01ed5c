/*
 * Names tutorial step IDs, tutorial object IDs and tutorial screen IDs, all as string constants.
 * The ID and SCREEN regions are separate numbering schemes that reuse the same values. A value
 * therefore means something only when you know which region it came from.
 */
using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// IDs are strings rather than ints so that lettered sub-steps such as "14a" or "15b2" can sit
	/// beside plain numbers. They cannot be parsed as integers, and comparing them as text does not
	/// follow numeric order, e.g. "10" sorts before "2".
	/// </summary>
	public class ConstTutorial
	{
		#region ID
		//DreamScene
		public const string DreamFinal1 		= "1";
		/// <summary>
		/// DreamFinal1 ("1") has the same value as TutorialNarration1 in the SCREEN region. This is
		/// one of several overlaps between the two sets.
		/// </summary>
		public const string DreamFinal2 		= "2";

		//Registration
		public const string Registration1		= "3";
		public const string Registration2		= "4";
		public const string Registration3		= "5";
		
		//Recruit
		public const string RecruitHome			= "6";
		public const string RecruitTactic		= "7";
		public const string RecruitTactic2		= "8";
		public const string RecruitTactic3		= "9";
		
		//Team Setup
		public const string TeamSetupTutorial1	= "10";
		public const string TeamSetupTutorial2	= "11";
		public const string TeamSetupTutorial3	= "12";
		
		//Rank Match
		public const string RankMatchTutorial	= "13";
		
		//Match Scene
		public const string MatchPreviewTutorial = "14";
		/// <summary>
		/// Steps "14a" to "14f" follow MatchPreviewTutorial ("14") as lettered sub-steps of the
		/// match scene.
		/// </summary>
		public const string MatchSceneIntro		= "14a";
		public const string MatchTacticSelect1	= "14b";
		public const string MatchTacticSelect2	= "14c";
		public const string MatchTacticSelect3	= "14d";
		public const string CTObjective			= "14e";
		public const string TObjective 			= "14f";
		
		//Reward Box Send
		public const string RewardBoxUnlock		= "15";
		public const string RewardBoxOpen		= "16";
		public const string RewardBoxClaimed	= "17";
		
		//Change Weapon
		public const string ChangeWeapon		= "18";
		public const string ChangeWeapon2		= "19";
		public const string ChangeWeapon3		= "20";
		public const string ChangeWeapon4		= "21";
		
		//Set Tactic
		public const string SetTactic			= "22";
		public const string SetTactic2			= "23";
		
		//Pellano Set
		public const string PellanoSet		= "24";
		public const string PellanoSet2		= "25";
		public const string PellanoSet3		= "26";
		public const string PellanoSet4		= "27";
		
		//2nd Match
		public const string SecondMatch			= "28";
		/// <summary>
		/// SessionBoxComplete uses the suffix "28b" so it follows SecondMatch without taking the
		/// next number, "29".
		/// </summary>
		public const string SessionBoxComplete	= "28b";

		//Got New Item in Shop
		public const string GotNewItemShop		= "29";

		//Weapon Expired
		public const string WeaponExpired		= "30";

		//Mission Tutorial
		public const string PellanoSelectMission 	= "31";
		public const string MissionSelectWorld		= "32";
		public const string MissionSelectMission	= "33";
		public const string MissionPlay				= "34";
		public const string MissionToBattle			= "35";
		public const string MissionComplete			= "36";
		#endregion
		
		#region OBJECT
		/// <summary>
		/// These object identifiers have a letters-and-digits format, so none of them equals a
		/// value in the ID or SCREEN regions.
		/// </summary>
		public const string FurnitureTutorial	= "OBF0001";
		
		public const string WorldTutorial		= "WRLD0000";
		
		public const string MissionTutorial 	= "STS0001";
		
		public const string DealTutorial		= "DLA0005";
		
		public const string StarterPackage		= "CD0000";
		
		#endregion
		
		#region SCREEN
		/// <summary>
		/// Screen numbering restarts at "1", so values such as "1", "14" and "15" appear both here
		/// and in the ID region.
		/// </summary>
		public const string TutorialNarration1	= "1";
		public const string TutorialNarration2	= "2";
		
		/// <summary>
		/// The sequence goes from "3" to "5"; no constant in this region has the value "4".
		/// </summary>
		public const string PellanoIntro		= "3";
		public const string PellanoTapMission	= "5";
		public const string TapMissionWorld		= "6";
		public const string MissionStageSelect	= "7";
		public const string MissionStageStart	= "7b";
		public const string MissionPopUpStart	= "8";
		public const string MissionBackToGH		= "8b";
		public const string GHAfterMission		= "9";

		public const string CreateTeam			= "10";
		public const string TeamCreated			= "11";
		
		public const string TapChestReward		= "12";
		public const string ChestUnlockPopup	= "12b";
		public const string TapChestOpen		= "12c";
		public const string ChestOpenInstant	= "12d";
		public const string ChestGetReward		= "12e";
		
		public const string TutorialScout		= "13";
		public const string TutorialScout2		= "13b";
		
		public const string TutorialTactic		= "14";

		public const string TutorialChangeMember	= "15";
		public const string TutorialAssignMember	= "15b";
		/// <summary>
		/// The double suffix "15b2" places the confirm step between "15b" and "15c".
		/// </summary>
		public const string TutorialConfirmMember	= "15b2";
		public const string TutorialCloseMember		= "15c";
		
		public const string TutorialMainWeapon	= "15d";
		public const string TutorialSelectWeapon= "15e";
		public const string TutorialAssignWeapon= "15f";
		public const string TutorialCloseWeapon	= "15g";
		
		public const string TutorialTacticCard	= "15h";
		public const string TutorialUpgradeCard	= "16";
		public const string TutorialUpgradeConfirm	= "16b";
		public const string TutorialAssignCard	= "16c";
		public const string TutorialCloseCard	= "16d";
		
		public const string TutorialLearnPvP	= "17";
		public const string TutorialLearnPvP1	= "17a";
		public const string TutorialLearnPvP2	= "17b";
		public const string TutorialInfoCT		= "17c";
		public const string TutorialInfoT		= "17d";
		public const string TutorialWinPvP		= "18";
		
		public const string TutorialFurnish		= "18b";
		public const string TutorialBuyBed		= "19";
		public const string TutorialPlaceBed	= "19a";
		public const string TutorialExitEditGH	= "19b";
		public const string TutorialGHEXP		= "19c";
		
		public const string TutorialShopBuy		= "20";
		public const string TutorialShopBuyOK	= "20b";
		public const string TutorialShopBack	= "20c";
		public const string TutorialGHFinal		= "21";
		
		#endregion
	}
}
