/*
 * Fills the pre-match intro screen with the opponent team's details and the figures of the players
 * in the running match. InitializeIntro first writes the opponent's name and logo and shows one
 * tactic thumbnail per opponent card on each side. It then walks the player list of the match team
 * chosen by SideVisual, dressing each skin container with a costume and a weapon skin and
 * switching the gendered figure model. Along the way it adds up attributes for the OVR and OFF
 * labels. Slot i of _matchSkinContainers and _ghModels belongs to player i of that list.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchIntroUI : MonoBehaviour
	{
		[SerializeField]
		private UILabel _teamLabel;
		[SerializeField]
		private UILabel _teamOVR;
		[SerializeField]
		private UISprite _teamIcon;
		[SerializeField]
		private UILabel _teamOFF;
		[SerializeField]
		private TacticCardThumbnails[] _teamTacticsTerro;
		[SerializeField]
		private TacticCardThumbnails[] _teamTacticsCT;
		[SerializeField]
		private MatchSkinContainer[] _matchSkinContainers;
		[SerializeField]
		private GameObject[] _ghModels;

		public void InitializeIntro()
		{
			int sumOverall = 0, sumOffense = 0, idx;
			DataMatchStat matchStat = DataMatchStat.GetInstance();

			_teamLabel.text = matchStat.TeamList[matchStat.OpponentIndex].TeamData.Name;
			UtilImage.SetLogo(_teamIcon, matchStat.TeamList[matchStat.OpponentIndex].TeamData.Logo);

			// Each card fills the next thumbnail slot in order, starting at slot 0, and that slot
			// is then switched on.
			idx = 0;
			foreach (BaseUserCards cardData in matchStat.CardList[matchStat.OpponentIndex].TR)
			{
				_teamTacticsTerro[idx].ChangeDisplay(cardData);
				_teamTacticsTerro[idx++].gameObject.SetActive(true);
			}

			idx = 0;
			foreach (BaseUserCards cardData in matchStat.CardList[matchStat.OpponentIndex].CT)
			{
				_teamTacticsCT[idx].ChangeDisplay(cardData);
				_teamTacticsCT[idx++].gameObject.SetActive(true);
			}

			// SideVisual 1 selects match team 0, and any other value selects team 1; the same flag
			// decides whether the Terrorist or CT costume is used below.
			bool isVisualTerro = matchStat.SideVisual == 1;
			int teamIndex = isVisualTerro ? 0 : 1;
			var playerList = MatchScreen.GetInstance().Match.TeamList[teamIndex].PlayerList;

			for(int i=0; i<playerList.Count; i++)
			{
				var matchData = playerList[i].Stats.PlayerMatch;
				var playerData = matchData.Player;
				var spriteData = playerData.MatchData;

				string costumeIDCT = spriteData.Costume.CT;
				string costumeIDTerro = spriteData.Costume.Tero;

				// Only the costume for the shown side is checked. When it is empty, both IDs are
				// set to fixed defaults and the costume is applied by ID instead of through pooled
				// costume data.
				if(string.IsNullOrEmpty(isVisualTerro ? costumeIDTerro : costumeIDCT))
				{
					costumeIDCT = "CMC0001";
					costumeIDTerro = "CMT0001";

					_matchSkinContainers[i].ChangeCostume(isVisualTerro ? costumeIDTerro : costumeIDCT, true);
				}else{
					string costumeId = isVisualTerro ? costumeIDTerro : costumeIDCT;
					var costumeData = CollectionMatchCostumes.GetInstance().GetData(costumeId);

					// The costume is prepared in the match pool before ChangeSet receives that
					// pool.
					MatchPool.GetInstance().PrepareCostume(costumeData.CostumeID);
					_matchSkinContainers[i].ChangeSet(costumeData, MatchPool.GetInstance());
				}

				// Takes the first non-null of the three weapon slots; when all three are null, the
				// general default knife is used as the skin.
				var weapon = matchData.WeaponSet[0] ?? matchData.WeaponSet[1] ?? matchData.WeaponSet[2];
				string skinName = (weapon != null)? weapon.WeaponID : SystemStatic.GetInstance().General.DefaultKnife;

				_matchSkinContainers[i].ChangeWeaponSkin(skinName, MatchPool.GetInstance());
				_matchSkinContainers[i].SetWeaponPose(skinName);

				GHFigureController ghFigure;
				// Gender true shows child 0 and false shows child 1 of the player's model root,
				// and the figure controller is taken from whichever child was switched on.
				if(playerData.Gender)
				{
					_ghModels[i].transform.GetChild(0).gameObject.SetActive(true);
					_ghModels[i].transform.GetChild(1).gameObject.SetActive(false);
					ghFigure = _ghModels[i].transform.GetChild(0).GetComponent<GHFigureController>();
				}else{
					_ghModels[i].transform.GetChild(0).gameObject.SetActive(false);
					_ghModels[i].transform.GetChild(1).gameObject.SetActive(true);
					ghFigure = _ghModels[i].transform.GetChild(1).GetComponent<GHFigureController>();
				}

				ghFigure.ChangeWholeFigure(playerData);

				sumOverall += playerData.CurrentAttr.GetOverall();
				sumOffense += playerData.CurrentAttr.GetOffense();
			}

			// These are totals, not averages: three players at overall 70 give "OVR 210".
			_teamOVR.text = string.Format("OVR {0}", sumOverall);
			_teamOFF.text = string.Format("OFF {0}", sumOffense);
		}
	}
}
