/*
 * Displays one side's match costume for a player and opens that player's profile popup when
 * tapped. ChangeDisplay must run first, because it stores the player data and callback that
 * ShowPopupProfile later hands to the popup. Without it the popup call only logs a warning.
 */
using UnityEngine;

namespace TELVILIO
{
	public class BlockMatchSkins : MonoBehaviour {

		public UITexture Texture;
		public bool IsTero;

		private SelfUserPlayerData _playerData;
		private EventDelegate.Callback _callback;

		public void ChangeDisplay(SelfUserPlayerData data, EventDelegate.Callback callback)
		{
			_playerData = data;
			string costumeID;
			string rarityClass = data.RarityClass;
			if (IsTero)
			{
				costumeID =	data.MatchData.Costume.Tero;
				// The raw costume ID from the match data is processed together with the player's
				// rarity class before the texture is set. The CT branch does the same with its own
				// costume kind.
				costumeID = UtilCostume.GetProcessedMatchCostumeID(rarityClass, costumeID, EnumCostume.MatchTero);
			}
			else
			{
				costumeID = data.MatchData.Costume.CT;
				costumeID = UtilCostume.GetProcessedMatchCostumeID(rarityClass, costumeID, EnumCostume.MatchCT);
			}
			UtilImage.SetMatchCostume(Texture, costumeID);
			_callback = callback;
		}

		public void ShowPopupProfile()
		{
			if (_playerData == null)
			{
				Debug.LogWarning("_playerData is null.");
				return;
			}

			CallbackPool.Activate();
			// The terrorist side opens the popup on the terrorist match skins and the counter-terrorist
			// side on the counter-terrorist ones.
			PopupProfileController.PopupType popType = IsTero? PopupProfileController.PopupType.MatchSkinsTero: PopupProfileController.PopupType.MatchSkinsCT;
			PopupProfileController.ShowPopup(_playerData, popType, PopupProfileController.ProfileType.General, _callback);
		}
	}
}
