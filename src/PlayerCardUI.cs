/*
 * Fills a player card with a frame, name, gender icon, flag and OVR and OFF labels. ChangeDisplay
 * makes sure the frame exists, then BaseDisplay writes every field from the player data.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class PlayerCardUI : MonoBehaviour
	{
		#region Declaration

		public Transform FrameContainer;
		public UILabel Name;
		public UISprite Gender;
		public UISprite Nationality;
		public UILabel OVR;
		public UILabel Offense;

		private PlayerFrameDisplay _frame;

		#endregion

		#region Public

		public virtual void ChangeDisplay(
			BasePlayerData playerData,
			int depthPlayerProfile,
			EventDelegate.Callback callback
		)
		{
			// The frame is built once and reused, so the depth is applied only on the first call
			// and later depth arguments are ignored.
			if(_frame == null)
			{
				_frame = UtilGeneral.InstantiateObject<PlayerFrameDisplay>(
						"Prefab UI/Player Frame",
						FrameContainer
				);
				_frame.SetDepth(depthPlayerProfile);
			}

			PlayerFrameDisplay prefab = _frame;

			// New Player Frame
			BaseDisplay(
				playerData,
				prefab,
				callback
			);
		}

		public void BaseDisplay(
			BasePlayerData playerData,
			PlayerFrameDisplay frame,
			EventDelegate.Callback callback
		)
		{
			frame.ChangeDisplay(playerData, true, true, true, callback);
			
			// Set Player Info
			this.Name.text = playerData.Name;
			UtilImage.SetGender(this.Gender, playerData.Gender);
			UtilImage.SetFlag(this.Nationality, playerData.Nationality);
			// A player whose overall is 85 shows "OVR 85"; the offense label follows the same
			// pattern with "OFF".
			this.OVR.text = string.Format(
				"OVR {0}",
				playerData.CurrentAttr.GetOverall()
			);
			this.Offense.text = string.Format(
				"OFF {0}",
				playerData.CurrentAttr.GetOffense()
			);
		}

		#endregion
	}
}
