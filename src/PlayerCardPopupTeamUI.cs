/*
 * Fills one seat card in the team popup. A null player shows only the Empty object and skips the
 * base display, so the shared card code never reads a missing player.
 */
namespace TELVILIO
{
	using UnityEngine;
	
	public class PlayerCardPopupTeamUI : PlayerCardUI
	{
		#region Declaration

		public GameObject Default;
		public GameObject Empty;

		#endregion

		#region Public

		public override void ChangeDisplay(
			BasePlayerData playerData,
			int depthPlayerProfile,
			EventDelegate.Callback callback
		)
		{
			if (playerData == null)
			{
				Default.SetActive(false);
				Empty.SetActive(true);
			}
			else
			{
				Default.SetActive(true);
				Empty.SetActive(false);

				base.ChangeDisplay(
					playerData,
					depthPlayerProfile,
					callback
				);
			}
		}

		#endregion
	}
}
