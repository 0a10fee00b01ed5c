/*
 * Chooses which of three action blocks to show for a cup: entry when the player has no progress,
 * play while alive with matches left, or re-entry with its rejoin price. All three start hidden,
 * so a player with MatchWin at or above MatchCount sees none of them.
 */
using UnityEngine;

namespace TELVILIO
{
	public class BlockCupPlay : MonoBehaviour
	{
		[Header("Entry")]
		[SerializeField]
		GameObject _objectCupEntry;

		[SerializeField]
		GameObject _objectCupReentry;

		[SerializeField]
		UILabel _labelPriceReentry;

		[Header("Play")]
		[SerializeField]
		GameObject _objectCupPlay;

		[SerializeField]
		UILabel _labelCupProgress;


		public void UpdateView(GameCup gameCup, UserCupProgress userCupProgress)
		{
			DisableAllObjects();

			if (userCupProgress == null)
			{
				_objectCupEntry.SetActive(true);
			}
			else
			{
				if (userCupProgress.MatchWin < gameCup.MatchCount)
				{
					if (userCupProgress.IsAlive)
					{
						_objectCupPlay.SetActive(true);

						SetLabelCupProgress(userCupProgress.MatchWin, gameCup.MatchCount);
					}
					else
					{
						_objectCupReentry.SetActive(true);

						ConfCup confCup = SystemStatic.GetInstance().Cup;
						// The entry count indexes the rejoin cost table, clamped to its last
						// entry. For example, with 3 costs and EntryCount 5, the index is 2.
						int priceIndex = Mathf.Clamp(userCupProgress.EntryCount, 0, confCup.RejoinCost.Length - 1);
						int price = confCup.RejoinCost[priceIndex];

						SetLabelReentryPrice(price);
					}
				}
			}
		}

		void DisableAllObjects()
		{
			_objectCupEntry.SetActive(false);
			_objectCupReentry.SetActive(false);
			_objectCupPlay.SetActive(false);
		}


		void SetLabelReentryPrice(int price)
		{
			_labelPriceReentry.text = price.ToString();
		}

		void SetLabelCupProgress(int currentStage, int totalStage)
		{
			// The stage name comes from wins so far and the total match count, and it is shown in
			// upper case.
			_labelCupProgress.text = UtilCup.GetStageName(currentStage, totalStage).ToUpper();
		}
	}
}
