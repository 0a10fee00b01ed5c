/*
 * Plays the home-screen feedback for a batch of rewards passed to ShowAnimation. Currency rewards
 * count their on-screen totals up. Tactic and warehouse item types each play as a queue of one
 * animation per type, chained through their finish callbacks. Furniture plays once, and experience
 * shows as per-member notifiers in random order before the optional finish callback runs. The
 * queues, reward list and callback are fields shared by these chains and are reset on each
 * ShowAnimation call. When a queue runs dry, the whole reward list goes to the matching home
 * notification location.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace TELVILIO
{
	public class HomeRewardAnimation : MonoBehaviour
	{
		public HomeScreen Home;
		public HomeNumberAnimation GCashAnimation;
		public HomeNumberAnimation BCoinsAnimation;
		public HomeNumberAnimation GemsAnimation;

		[Header("Tactic Reward")]
		public Animation TacticItemAnimation;
		public GameObject TacticBlock;
		public GameObject WeaponItem;
		public GameObject CardItem;

		[Header("Furniture Reward")]
		public Animation FurnitureItemAnimation;
		public GameObject FurnitureBlock;
		public GameObject FurnitureItem;

		[Header("Warehouse Reward")]
		public Animation WarehouseItemAnimation;
		public GameObject WarehouseBlock;
		public GameObject MatchSkin;
		public GameObject PellanoCostume;
		
		/// <summary>
		/// Distinct tactic reward types still to animate; the head is removed as each one starts.
		/// </summary>
		private List<string> _tacticItem;
		private List<string> _warehouseItem;
		private bool _isFurniture;

		/// <summary>
		/// Runs after the last experience notifier; see PlayExpAnimationDelay.
		/// </summary>
		private EventDelegate.Callback _onFinishExpAnimation;
		/// <summary>
		/// Kept for the notification calls made once a tactic or warehouse queue is empty.
		/// </summary>
		private List<BaseReward> _rewardList;

		public void HidePreviousAnimation()
		{
			TacticBlock.SetActive(false);
			FurnitureBlock.SetActive(false);
			WarehouseBlock.SetActive(false);
		}

		public void ShowAnimation(List<BaseReward> rewardList, EventDelegate.Callback onFinishExpAnimation = null)
		{
			_tacticItem = new List<string>();
			_warehouseItem = new List<string>();
			_isFurniture = false;
			_rewardList = rewardList;
			_onFinishExpAnimation = onFinishExpAnimation;

			// Each reward goes to one branch only. Duplicate tactic or warehouse types are queued
			// once, so two Weapon rewards give one Weapon animation. Exp, TeamExp and unknown
			// types fall to SetNumberAnim, which ignores them.
			foreach (BaseReward reward in rewardList)
			{
				if (IsTacticItem(reward.RewardType))
				{
					AddList(ref _tacticItem, reward.RewardType);
				}
				else if (IsWarehouseItem(reward.RewardType))
				{
					AddList(ref _warehouseItem, reward.RewardType);
				}
				else if (reward.RewardType.Equals("Furniture"))
				{
					_isFurniture = true;
				}
				else
				{
					SetNumberAnim(reward.RewardType, reward.Value);
				}
			}

			PlayTacticAnimation();
			PlayWarehouseAnimation();
			PlayExpAnimation(rewardList);

			if (_isFurniture)
			{
				FurnitureItem.SetActive(true);
				FurnitureBlock.SetActive(true);
				ActiveAnimation anim = ActiveAnimation.Play(FurnitureItemAnimation,
					AnimationOrTween.Direction.Forward);
				// On finish only the furniture item is hidden; the block stays active until
				// HidePreviousAnimation.
				EventDelegate.Set(anim.onFinished, ResetFurnitureAnimation);
			}
		}
		#region Number Animation
		private void SetNumberAnim(string rewardType, int value)
		{
			switch (rewardType)
			{
			case "GCash":
				SetCashAnim(value);
				break;
			case "Gems":
				SetGoldAnim(value);
				break;
			case "BCoins":
				SetCoinsAnim(value);
				break;
			}
		}

		private void SetCashAnim(int amount)
		{
			int totalAfter = Home.Controller.Simulation.Chara.GCash;
			// The character total is read as already including the reward, so the counter runs up
			// to it from below: a total of 500 after a 120 reward counts from 380 to 500.
			int totalBefore = totalAfter - amount;
			GCashAnimation.Play(totalBefore, totalAfter, Home.Controller.ResetRewardData);
		}

		private void SetGoldAnim(int amount)
		{
			int totalAfter = SelfUserData.GetInstance().UserCharData.Gems;
			int totalBefore = totalAfter - amount;
			GemsAnimation.Play(totalBefore, totalAfter, Home.Controller.ResetRewardData);
		}

		private void SetCoinsAnim(int amount)
		{
			int totalAfter = Home.Controller.Simulation.Chara.BCoins;
			int totalBefore = totalAfter - amount;
			BCoinsAnimation.Play(totalBefore, totalAfter, Home.Controller.ResetRewardData);
		}
		#endregion
		#region Tactic Item Animation
		private void PlayTacticAnimation()
		{
			ResetTacticAnimation();

			if (_tacticItem.Count > 0)
			{
				string currItem = _tacticItem[0];

				switch (currItem)
				{
				case "TacticCard":
					CardItem.SetActive(true);
					break;
				case "Weapon":
					WeaponItem.SetActive(true);
					break;
				}

				_tacticItem.RemoveAt(0);

				StartCoroutine(PlayTacticAnimationDelay());
			}
			else if (_tacticItem.Count == 0)
			{
				// Reached once the queue is empty, including on the first call when no tactic
				// rewards were given.
				Home.Notification.AddItem(EnumNotification.Location.Tactic, _rewardList);
			}
		}

		private IEnumerator PlayTacticAnimationDelay()
		{
			// Items are toggled in the calling frame; the block is shown and the animation started
			// one frame later.
			yield return null;

			TacticBlock.SetActive(true);
			ActiveAnimation anim = ActiveAnimation.Play(TacticItemAnimation,
					AnimationOrTween.Direction.Forward);
			// The finish callback re-enters PlayTacticAnimation, which advances to the next queued
			// type.
			EventDelegate.Set(anim.onFinished, PlayTacticAnimation);
		}
		#endregion

		#region Warehouse Item Animation
		/// <summary>
		/// Same chain as the tactic queue, driven by MatchSkin and GHCostume rewards; an empty
		/// queue reports to the Warehouse location.
		/// </summary>
		private void PlayWarehouseAnimation()
		{
			ResetWarehouseAnimation();

			if (_warehouseItem.Count > 0)
			{
				string currItem = _warehouseItem[0];

				switch (currItem)
				{
				case "MatchSkin":
					MatchSkin.SetActive(true);
					break;
				case "GHCostume":
					PellanoCostume.SetActive(true);
					break;
				}

				_warehouseItem.RemoveAt(0);

				StartCoroutine(PlayWarehouseAnimationDelay());
			}
			else if (_warehouseItem.Count == 0)
			{
				Home.Notification.AddItem(EnumNotification.Location.Warehouse, _rewardList);
			}
		}

		private IEnumerator PlayWarehouseAnimationDelay()
		{
			yield return null;

			WarehouseBlock.SetActive(true);
			ActiveAnimation anim = ActiveAnimation.Play(WarehouseItemAnimation,
					AnimationOrTween.Direction.Forward);
			EventDelegate.Set(anim.onFinished, PlayWarehouseAnimation);
		}
		#endregion

		#region EXP Animation
		private void PlayExpAnimation(List<BaseReward> rewardList)
		{
			// Maps each pellano member to the experience shown over them.
			Dictionary<GHPlayerController, int> expReward = new Dictionary<GHPlayerController, int>();
			BaseReward expBundle = rewardList.Find(o => o.RewardType.Equals("Exp"));
			
			if (expBundle != null)
			{
				// Every member in the pellano gets the plain "Exp" value; only the first "Exp"
				// reward in the list is used.
				foreach (GHPlayerController Member in Home.Controller.Member.PlayersInPellano)
				{
					expReward.Add(Member, expBundle.Value);
				}
			}

			BaseReward teamExpBundle = rewardList.Find(o => o.RewardType.Equals("TeamExp"));
				
			if (teamExpBundle != null)
			{
				foreach (GHPlayerController Member in Home.Controller.Member.PlayersInPellano)
				{
					// TeamExp goes only to members in the user's lineup and adds to any Exp: with
					// Exp 10 and TeamExp 5, a lineup member shows 15 and the others 10.
					if (SelfUserData.GetInstance().UserCharData.Team.IsInLineup(Member.Model.PlayerID))
					{
						if (expReward.ContainsKey(Member))
						{
							expReward[Member] += teamExpBundle.Value;
						}
						else
						{
							expReward.Add(Member, teamExpBundle.Value);
						}
					}
				}
			}
				
			// With no experience to show, the coroutine is not started, so the finish callback
			// from ShowAnimation is not run.
			if (expReward.Count > 0)
			{
				System.Random rnd = new System.Random();
				// Random sort keys reorder the entries so the notifiers pop up in a different
				// member order each time.
				var shuffleExpReward = expReward.OrderBy(a => rnd.Next())
					.ToDictionary(k => k.Key, k => k.Value);

				StartCoroutine(PlayExpAnimationDelay(shuffleExpReward));
			}
		}

		private IEnumerator PlayExpAnimationDelay(Dictionary<GHPlayerController, int> shuffleExpReward)
		{
			foreach (KeyValuePair<GHPlayerController, int> keyPair in shuffleExpReward)
			{
				keyPair.Key.Info.DisplayNotifier(2, keyPair.Value);
				// Notifiers appear 0.05 seconds apart, so ten members take about half a second
				// before the finish callback.
				yield return new WaitForSeconds(0.05f);
			}

			UtilGeneral.ExecuteCallback(ref _onFinishExpAnimation);
		}
		#endregion
		private void ResetTacticAnimation()
		{
			WeaponItem.SetActive(false);
			CardItem.SetActive(false);
		}

		private void ResetWarehouseAnimation()
		{
			MatchSkin.SetActive(false);
			PellanoCostume.SetActive(false);
		}

		private void ResetFurnitureAnimation()
		{
			FurnitureItem.SetActive(false);
		}

		private void AddList(ref List<string> list, string value)
		{
			if (!list.Exists(o=>o.Equals(value)))
			{
				list.Add(value);
			}
		}

		private bool IsTacticItem(string type)
		{
			return type.Equals("Weapon") || type.Equals("TacticCard");
		}

		private bool IsExpItem(string type)
		{
			return type.Equals("Exp") || type.Equals("TeamExp");
		}

		private bool IsWarehouseItem(string type)
		{
			return type.Equals("MatchSkin") || type.Equals("GHCostume");
		}
	}
}
