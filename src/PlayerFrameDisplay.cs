/*
 * Shows a player's avatar and rarity-coloured top frame, and can open a profile popup for that
 * player. Every public ChangeDisplay overload funnels into the private six-argument one. That
 * method stores the player data and callback for ShowPopupProfile, and each call resets
 * ProfileShowDismiss to true and ProfileType to General. Any HideProfileDismiss call or
 * ProfileType change must therefore come after ChangeDisplay, or it is overwritten.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PlayerFrameDisplay : MonoBehaviour 
	{
		public enum PlacementType {
			ScoutScene, 
			TacticScene, 
			AssignMemberScene, 
			MemberlistScene,
			PopupSkillUp,
			PopupProfile
		}

        public UISprite TopFrame;
		public UITexture PlayerTexture;
		public UISprite Background;
		public UISprite Icon;
		public UILabel IconLabel;
		public ButtonTELVILIO Button;
        public DepthManager DepthManager;

        private EventDelegate.Callback _callback;
		private BasePlayerData _playerData;

		public PopupProfileController.ProfileType ProfileType { get; set; }
		public bool ProfileShowDismiss { get; set; }

	    public void ShowPopupProfile()
	    {
            // Null data and any data that is not OtherUserPlayerData both fail this cast, so the
            // popup is skipped with only a warning.
            var data = _playerData as OtherUserPlayerData;
            if (data == null)
            {
                Debug.LogWarning("_playerData is null. or not other user player data");
                return;
            }

            CallbackPool.Activate();
            PopupProfileController.ShowPopup(data, PopupProfileController.PopupType.Profile, ProfileType, ProfileShowDismiss, _callback);
        }


		public void SetDepth(int depth)
		{
			DepthManager.SetDepth(depth);
		}

        public void ChangeDisplay (BasePlayerData playerData)
		{
			ChangeDisplay(playerData, false);
		}

		/// <summary>
		/// This overload and the one-argument form always hide the icon, disable clicking and clear
		/// the callback.
		/// </summary>
		public void ChangeDisplay (BasePlayerData playerData, bool disableFrame)
		{
			ChangeDisplay(playerData, false, false, false, disableFrame, null);
		}

        public void ChangeDisplay(BasePlayerData playerData, bool showBottomFrame, bool showIconInfo, bool canClicked, EventDelegate.Callback callback)
        {            
            ChangeDisplay(playerData, showBottomFrame, showIconInfo, canClicked, false, callback);
		}
        		    
        public void HideProfileDismiss()
        {
            ProfileShowDismiss = false;
        }

		private void ChangeDisplay (BasePlayerData playerData, bool showBottomFrame, bool showIconInfo, bool canClicked, bool disableFrame, EventDelegate.Callback callback)
		{
            ProfileShowDismiss = true;
			_playerData = playerData;

            UtilImage.SetPlayerAvatar(PlayerTexture, playerData);

			if (disableFrame)
			{
				// With disableFrame set, the top frame is not chosen from the player's
				// RarityClass.
				ChangeColor(string.Empty, showBottomFrame, canClicked);
			}
			else
			{
				ChangeColor(playerData.RarityClass, showBottomFrame, canClicked);
			}						

            Icon.gameObject.SetActive(showIconInfo);

			// Clicking stays off unless the five-argument overload passes canClicked true.
			Button.isEnabled = canClicked;

			_callback = callback;

		    // Callers that need another profile type set it after this call, as ScoutInfo does
		    // with ForceOther.
		    ProfileType = PopupProfileController.ProfileType.General;
		}

		private void ChangeColor (string rarityClass, bool changeBottomFrame, bool changeButton)
		{			
		    UtilImage.SetPlayerTopFrame(rarityClass, TopFrame);
        }

		/// <summary>
		/// Turns the frame inert without clearing the stored player data or callback.
		/// </summary>
		public void DisableAction()
		{
			Icon.gameObject.SetActive(false);
			Button.isEnabled = false;
		}
	}
}
