/*
 * Fills the player's team summary from the SelfUserData singleton each time UpdateView is called:
 * lineup OVR, team logo, flag, MMR badge, MMR value and rank name. An extra info label is shown
 * only for low MMR levels; the block keeps no state of its own.
 */
using UnityEngine;


namespace TELVILIO
{
	public class BlockRankedMyTeam : MonoBehaviour
	{
		[Header("Content")]
		[SerializeField]
		private UILabel _labelOVR;
		[SerializeField]
		private UISprite _teamLogo;
		[SerializeField]
		private UISprite _teamNationality;
		[SerializeField]
		private GeneralMMRLogo _LogoMMR;
		[SerializeField]
		private UILabel _labelMMR;
		[SerializeField]
		private UILabel _labelRank;
		[SerializeField]
		private UILabel _labelInfoBronzeMMR;


		public void UpdateView()
		{
			SelfUserData userData    = SelfUserData.GetInstance();
			SelfUserCharData charData = userData.UserCharData;

			SelfUserCharData.SelfTeamData teamData = charData.Team;
			int ovr = userData.GetLineUpOVR();
			string ovrStr = UtilTextFormat.FormatNumber(ovr);

			_labelOVR.text = string.Format("OVR {0}", ovrStr);
			UtilImage.SetLogo(_teamLogo, teamData.Logo);
			UtilImage.SetFlag(_teamNationality, charData.Nationality);

			int mmr = charData.MMRData.Value;

			_LogoMMR.DisplayMMR(mmr);
			_labelMMR.text = mmr.ToString();
			_labelRank.text = BaseInstanceSystem<SystemStatic>.GetInstance().GetRankName(mmr);

			int level         = charData.MMRData.Level;
			// Levels below 4 show the bronze info label: level 3 shows it, level 4 hides it.
			int idRankBronze  = 4;
			bool isLevelBelow = (level < idRankBronze);
			_labelInfoBronzeMMR.gameObject.SetActive(isLevelBelow);
		}
	}
}
