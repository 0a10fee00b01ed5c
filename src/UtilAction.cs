/*
 * Dismisses a team member in steps: validation, a confirmation popup priced from the player's
 * overall rating, a server request, then the caller's callback and a completion popup. The player
 * and callback are kept in static fields between those asynchronous steps, so only one dismissal
 * can be pending at a time.
 */
using System;
namespace TELVILIO
{
	public class UtilAction
	{
		/// <summary>
		/// Set only when the confirmation popup opens, and read when the server reply arrives, so
		/// starting a second dismissal before that replaces the first.
		/// </summary>
		private static Action OnComplete;

		private static SelfUserPlayerData Player;

		public static void DismissPlayer(SelfUserPlayerData player, Action onComplete)
		{
			SelfUserData instance = SelfUserData.GetInstance();
			// Checks run in order: membership, a team larger than five, then not in the lineup;
			// each failure shows an information popup and stops.
			if (!instance.UserPlayerList.Contains(player))
			{
				string message = string.Format("Player {0} not found in your Team Member.", player.Name);
				GeneralPopUpConfirmation.ShowInformation("Error", message, -10f);
			}
			else if (instance.UserPlayerList.Count <= 5)
			{
				string message2 = "You cannot dismiss any more players when your team only has 5 players or less";
				GeneralPopUpConfirmation.ShowInformation("Player can't be dismissed", message2, -10f);
			}
			else if (instance.UserCharData.Team.IsInLineup(player.PlayerID))
			{
				string message3 = string.Format("You can't dismiss [c][b243ff]{0}[-][/c] while {1} is still in the team's line up.", player.Name, (!player.Gender) ? "she" : "he");
				GeneralPopUpConfirmation.ShowInformation("Player can't be dismissed", message3, -10f);
			}
			else
			{
				UtilAction.OnComplete = onComplete;
				UtilAction.Player = player;
				// Sale value is the overall rating times the configured multiplier, rounded up;
				// for example overall 80 and multiplier 1.5 gives 120.
				int num = (int)Math.Ceiling((double)player.CurrentAttr.GetOverall() * (double)BaseInstanceSystem<SystemStatic>.GetInstance().General.PlayerSellMultiplier);
				SelfUserPlayerData player2 = player;
				int cash = num;
				float height = -10f;
				PopupDismiss.ShowDismissConfirmation(player2, cash, height, new Action(UtilAction.DismissPlayerAction));
			}
		}

		private static void DismissPlayerAction()
		{
			string playerID = UtilAction.Player.PlayerID;
			PopupRequestHandler.SendPopupProfileDismissRequest(playerID, new Action<int>(UtilAction.DismissPlayerComplete));
		}

		/// <summary>
		/// Receives the cash amount from the dismiss request and runs the stored callback before
		/// showing the result popup.
		/// </summary>
		private static void DismissPlayerComplete(int cash)
		{
			UtilGeneral.ExecuteCallback(ref UtilAction.OnComplete);
			PopupDismiss.ShowDismissComplete(UtilAction.Player, cash, null);
		}
	}
}
