/*
 * Opens the team profile popup with Info and Trophy tabs. Own data is shown directly; another
 * user's profile is fetched by ID and the popup opens from the fetch callback with no close
 * callback. Show decides self or other by runtime type, sets up the info tab and always opens on
 * it.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class PopupTeam : SimpleExtendPopup<PopupTeam>
	{
		#region Declaration

		public PopupTeamInfo Info;
		public PopupTeamTrophy Trophy;
		public BlockToggleVisual InfoToggle;
		public BlockToggleVisual TrophyToggle;

		public GameObject ButtonSelf;
		public GameObject ButtonOther;

		#endregion

		#region Public

		public static void ShowTeam(
			ProfileUserCharData charData,
			EventDelegate.Callback callback
		)
		{
			PopupTeam popup = ScreenShowPopup(
				"Prefab UI/Popup Team Profile"
			);

			popup.Show(charData, callback);
		}

		public static void ShowTeamOther(string userID)
		{
			CollectionUser.GetInstance().GetData(
				userID,
				OnGetProfileOther
			);
		}

		private static void OnGetProfileOther(OtherUserCharData data)
		{
			PopupTeam popup = ScreenShowPopup(
				"Prefab UI/Popup Team Profile"
			);

			popup.Show(data, null);
		}

		#endregion

		public void Show(
			ProfileUserCharData charData,
			EventDelegate.Callback callback
		)
		{
			// Only a SelfUserCharData counts as self; this choice sets which buttons appear and
			// whether the info tab shows currencies.
			bool isSelf = (charData is SelfUserCharData);

			this.ButtonSelf.SetActive(isSelf);
			this.ButtonOther.SetActive(!isSelf);

			Info.Init(charData, isSelf);

			this.InfoTab();
			this.OnClose = callback;
		}

		/// <summary>
		/// The two tab methods mirror each other: each shows one panel and selects its toggle while
		/// hiding and deselecting the other.
		/// </summary>
		public void InfoTab()
		{
			Info.gameObject.SetActive(true);
			Trophy.gameObject.SetActive(false);

			InfoToggle.Select();
			TrophyToggle.Deselect();
		}

		public void TrophyTab()
		{
			Info.gameObject.SetActive(false);
			Trophy.gameObject.SetActive(true);

			InfoToggle.Deselect();
			TrophyToggle.Select();
		}

		public void GoToMemberList()
		{
			UtilScreen.ChangeScreen(7);
		}
	}
}
