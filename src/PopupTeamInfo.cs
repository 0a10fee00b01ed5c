/*
 * Fills the team info tab from a profile. It shows the logo and "Name#PIN", current MMR and the
 * rank name for the highest MMR, currencies only for the own team, member count and Pellano level
 * and progress. Each seat card is filled from the seat lineup, and the seated players' attributes
 * are summed for the chart and team OVR and OFF labels. Player data comes from the local user
 * store for the own team and from the player collection otherwise.
 */
using UnityEngine;

namespace TELVILIO
{
	using System.Collections.Generic;

	/// <summary>
	/// Info tab of the team profile: identity, MMR, currencies, members, pellano progress and the
	/// seated players with team totals.
	/// </summary>
	public class PopupTeamInfo : MonoBehaviour
	{
		#region Declaration

		/// <summary>
		/// Card frames use this depth, and the chart sits 2 above it at 25.
		/// </summary>
		private const int _frameDepth = 23;

		public UISprite LogoTeam;
		public UISprite Nationatily;
		public UILabel Name;
		public GameObject[] Stars;

		public PlayerMMRLogo MMR;
		public UILabel AchievedMMR;

		public UILabel Member;
		public UILabel GHLevel;
		public UISprite GHRemainingPointBar;

		public PlayerCardPopupTeamUI[] PlayerCards;
		public Transform ChartContainer;
		public UILabel TeamOVR;
		public UILabel TeamOFF;

		[Header("Curreny")]
		public GameObject BlockCurrency;
		public UILabel LabelGCash;
		public UILabel LabelBCoins;
		public UILabel LabelGems;

		private ChartAttrDisplay _chart;
		/// <summary>
		/// Built in Init and shown by ShowPellanoPoints, so the tooltip shows the values from the
		/// last Init.
		/// </summary>
		private string _ghPointText;

		#endregion

		public void Init(ProfileUserCharData charData, bool isSelf)
		{
			// Logo n Name
			UtilImage.SetLogo(this.LogoTeam, charData.Team.Logo);
			UtilImage.SetFlag(this.Nationatily, charData.Nationality);
			Name.text = string.Format("{0}#{1}", charData.Team.Name, charData.Team.PIN);

			// MMR
			int mmr = charData.MMRData.Value;
			MMR.DisplayMMR(mmr);

			int highestMMR = charData.MMRData.HighestValue;
			// The rank label uses the highest MMR ever reached, not the current value shown by the
			// MMR logo.
			ConfRankData rank = SystemStatic.GetInstance().GetRankData(highestMMR);
			string rankName = rank.RankName.ToUpper();

			AchievedMMR.text = string.Format(
				"{0} - {1}",
				UtilTextFormat.FormatNumber(highestMMR),
				rankName
			);

			// Currency
			if (isSelf)
			{
				BlockCurrency.SetActive(true);
				// The cast holds because isSelf comes from the type test in PopupTeam.Show.
				SelfUserCharData teamData = (SelfUserCharData)charData;
				LabelGCash.text = UtilTextFormat.FormatNumber(teamData.GCash);
				LabelBCoins.text = UtilTextFormat.FormatNumber(teamData.BCoins);
				LabelGems.text = UtilTextFormat.FormatNumber(teamData.Gems);
			}
			else
			{
				BlockCurrency.SetActive(false);
			}

			// Member
			this.Member.text = string.Format(
				"{0}/{1}",
				charData.GetMemberCount(),
				charData.Team.MaxMembers
			);

			// Pellano
			GHLevel.text = UtilTextFormat.FormatNumber(charData.PellaNo.Level);
			// Kept for the tooltip shown by ShowPellanoPoints, e.g. "120 / 500 Pts".
			_ghPointText = string.Format(
				"{0} / {1} Pts",
				charData.PellaNo.CurrentPoint,
				charData.GetGHNextLevelExp()
			);
			GHRemainingPointBar.fillAmount = charData.GetFillAmountProgress(0);

			// Slot
			List<ProfileTeamData.TeamSeat> teamSeats = charData.Team.SeatLineup;

			// Total team display
			PlayerAttribute totalTeamAttribute = new PlayerAttribute();
			
			// Init Player Cards
			for (int i = 0; i < PlayerCards.Length; i++)
			{
				// Cards are matched to seats by index, so the seat lineup needs at least as many
				// entries as there are cards.
				OtherUserPlayerData playerData = GetPlayerData(teamSeats[i].PlayerID, isSelf);
				// An empty seat adds nothing to the totals and shows the card's empty state.
				if (playerData != null)
				{
					// Total
					totalTeamAttribute += playerData.CurrentAttr;
				}
				
				// Single
				PlayerCards[i].ChangeDisplay(playerData, _frameDepth, null);
			}

			// Display chart n overall
			if(_chart == null)
			{
				// The chart is created once and redrawn on later calls.
				_chart = UtilGeneral.InstantiateObject<ChartAttrDisplay>(
					"Prefab UI/Chart Triangle",
					ChartContainer
				);
				_chart.DepthControl.SetDepth(_frameDepth + 2);
			}

			ChartAttrDisplay prefab = _chart;
			// The triangle gets the summed attributes and the card count, which includes empty
			// seats.
			prefab.CreateTriangle(totalTeamAttribute, PlayerCards.Length);
			TeamOVR.text = string.Format("{0} ", totalTeamAttribute.GetOverall());
			TeamOFF.text = string.Format("{0} ", totalTeamAttribute.GetOffense());
		}

		public OtherUserPlayerData GetPlayerData(
			string playerID,
			bool isSelf
		) {
			if (isSelf)
			{
				return SelfUserData.GetInstance().GetPlayer(playerID);
			} else
			{
				return CollectionPlayer.GetInstance().GetData(playerID);
			}
		}

		public void ShowPellanoPoints()
		{
			Tooltip.ShowTooltip(this._ghPointText);
		}
	}
}
