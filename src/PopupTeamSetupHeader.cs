/*
 * Fills the pre-match header with the team name and CT and Tero tactic card slots, plus one of the
 * ranked, mission or cup blocks. Each setup path builds the card ID lists and a card lookup, then
 * calls InitBase. InitBase shows one slot per listed card, hides the rest and records the counts
 * that SetButtonsActive later uses. The mission opponent path builds its lists from the bot cards,
 * and it sets only the opponent logo and world without switching blocks.
 */
namespace TELVILIO
{
	using System.Collections.Generic;
	using UnityEngine;

	public class PopupTeamSetupHeader : MonoBehaviour
	{
		public UILabel TeamName;
		public TacticCardThumbnails[] CTCards;
		public TacticCardThumbnails[] TeroCards;

		[Header("Tooltips")]
		public TacticCardTooltip[] CTCardsInfo;
		public TacticCardTooltip[] TeroCardsInfo;

		[Header("Ranked Setup")]
		public GameObject RankedBlock;
		public UISprite RankedTeamLogo;
		public PlayerMMRLogo MMR;
		public GameObject SlotFull;

		[Header("Mission Setup")]
		public GameObject MissionBlock;
		public UISprite MissionTeamLogo;
		public UITexture MissionWorldTexture;

		[Header("Mission Opponent")]
		public UISprite TeamLogo;
		public UITexture WorldTexture;

		[Header("Cup Setup")]
		public GameObject CupBlock;
		public UISprite CupTeamLogo;
		public UITexture CupMap;

		/// <summary>
		/// Filled slot counts from the last InitBase; SetButtonsActive toggles only this many
		/// tooltips.
		/// </summary>
		private int _cardCountCT;
		private int _cardCountTero;

		/// <summary>
		/// The Tero list comes before the CT list, and callers pass Eligible.TR first to match.
		/// Every listed ID must be a key in cardList, or the dictionary lookup throws.
		/// </summary>
		private void InitBase(
			string teamName,
			List<string> teroList, List<string> ctList,
			Dictionary<string, BaseUserCards> cardList
		)
		{
			_cardCountCT = ctList.Count;
			_cardCountTero = teroList.Count;

			TeamName.text = string.Format(
				"Team {0}",
				teamName
			);

			// Init CT Cards
			for (int i = 0; i < CTCards.Length; i++)
			{
				// Slots past the list length are hidden along with their tooltip if one exists.
				// With 2 CT cards and 4 slots, slots 2 and 3 are hidden.
				if(i >= ctList.Count)
				{
					CTCards[i].gameObject.SetActive(false);
					if(CTCardsInfo.Length > i)
					{
						CTCardsInfo[i].gameObject.SetActive(false);
					}
					continue;
				}

				CTCards[i].gameObject.SetActive(true);
				CTCardsInfo[i].gameObject.SetActive(true);

				string cardID = ctList[i];
				BaseUserCards dataCard = cardList[cardID];
				CTCards[i].ChangeDisplay(dataCard);
				CTCardsInfo[i].ChangeInfo(dataCard);
			}

			// Init Tero Cards
			for (int i = 0; i < TeroCards.Length; i++)
			{
				if(i >= teroList.Count)
				{
					TeroCards[i].gameObject.SetActive(false);
					if(TeroCardsInfo.Length > i)
					{
						TeroCardsInfo[i].gameObject.SetActive(false);
					}
					continue;
				}

				TeroCards[i].gameObject.SetActive(true);
				TeroCardsInfo[i].gameObject.SetActive(true);

				string cardID = teroList[i];
				BaseUserCards dataCard = cardList[cardID];
				TeroCards[i].ChangeDisplay(dataCard);
				TeroCardsInfo[i].ChangeInfo(dataCard);
			}
		}

		public void InitRankedSetup(
			SelfUserCharData charData,
			UserInventoryData inventory
		)
		{
			this.InitBase(
				charData.Team.Name,
				charData.Team.CardLineup.Eligible.TR,
				charData.Team.CardLineup.Eligible.CT,
				inventory.CardList
			);

			// Each own-team setup shows exactly one of the three blocks.
			RankedBlock.SetActive(true);
			MissionBlock.SetActive(false);
			CupBlock.SetActive(false);

			UtilImage.SetLogo(
				this.RankedTeamLogo,
				charData.Team.Logo
			);

			this.MMR.DisplayMMR(
				charData.MMRData.Value
			);

			// The full-slot marker shows when the inventory's box slots are full.
			this.SlotFull.SetActive(inventory.BoxSlot.IsBoxFull());
		}

		public void InitMissionSetup(
			SelfUserCharData charData,
			UserInventoryData inventory,
			string worldID
		)
		{
			this.InitBase(
				charData.Team.Name,
				charData.Team.CardLineup.Eligible.TR,
				charData.Team.CardLineup.Eligible.CT,
				inventory.CardList
			);

			RankedBlock.SetActive(false);
			MissionBlock.SetActive(true);
			CupBlock.SetActive(false);

			UtilImage.SetLogo(
				this.MissionTeamLogo,
				charData.Team.Logo
			);

			UtilImage.SetMissionWorld(
				this.MissionWorldTexture,
				worldID
			);
			
		}

		public void InitMissionOpponent(
			GameMissionTeam opponentData,
			string worldID
		)
		{
			List<string> teroList = new List<string>();
			List<string> ctList = new List<string>();
			Dictionary<string, BaseUserCards> cardList = new Dictionary<string, BaseUserCards>();

			foreach(BaseUserCards baseCard in opponentData.TeamData.BotCard.CT)
			{
				ctList.Add(baseCard.CardID);
				// Dictionary.Add throws on a repeated key, so a card ID must not appear twice
				// across the opponent's CT and TR lists.
				cardList.Add(baseCard.CardID, baseCard);
			}
			foreach(BaseUserCards baseCard in opponentData.TeamData.BotCard.TR)
			{
				teroList.Add(baseCard.CardID);
				cardList.Add(baseCard.CardID, baseCard);
			}

			this.InitBase(
				opponentData.TeamData.Name,
				teroList, ctList,
				cardList
			);

			UtilImage.SetLogo(
				this.TeamLogo,
				opponentData.TeamData.Logo
			);

			UtilImage.SetMissionWorld(
				this.WorldTexture,
				worldID
			);
		}

		public void InitCupSetup(
			SelfUserCharData charData,
			UserInventoryData inventory,
			GameCup gameCup
		)
		{
			this.InitBase(
				charData.Team.Name,
				charData.Team.CardLineup.Eligible.TR,
				charData.Team.CardLineup.Eligible.CT,
				inventory.CardList
			);

			RankedBlock.SetActive(false);
			MissionBlock.SetActive(false);
			CupBlock.SetActive(true);

			UtilImage.SetLogo(
				this.CupTeamLogo,
				charData.Team.Logo
			);

			UtilImage.SetMap(
				this.CupMap,
				gameCup.Map
			);
		}

		/// <summary>
		/// Turns the tooltip buttons on or off for the filled slots only, so hidden slots stay
		/// hidden. Empty tooltip arrays are skipped.
		/// </summary>
		public void SetButtonsActive(bool isActive)
		{
			if(CTCardsInfo.Length > 0)
			{
				for (int i = 0; i < _cardCountCT; i++)
				{
					CTCardsInfo[i].gameObject.SetActive(isActive);
				}
			}

			if(TeroCardsInfo.Length > 0)
			{
				for (int i = 0; i < _cardCountTero; i++)
				{
					TeroCardsInfo[i].gameObject.SetActive(isActive);
				}
			}
		}
	}
}
