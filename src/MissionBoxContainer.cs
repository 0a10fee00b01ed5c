/*
 * Shows a row of reward boxes and animates one newly gained box into view. DisplayContainer(true)
 * stores the box index and callback, creates or reuses one box per inventory slot with the new box
 * hidden, and plays the container tween forward. When the tween finishes, OnContainerDisplay
 * reveals the new box, plays its animation and runs the callback. A quarter second after that
 * animation ends, the tween plays back. DisplayContainer(false) hides the object at once and runs
 * the given callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TELVILIO
{
	public class MissionBoxContainer : MonoBehaviour
	{
		[SerializeField]
		private List<MissionRewardBoxUI> _rewardBoxList;

		[SerializeField]
		private MissionRewardBoxUI _rewardBoxTemplate;

		[SerializeField]
		private Transform _rewardBoxContainer;

		[SerializeField]
		private TweenPosition _missionContainerTween;

		[SerializeField]
		private UIPlayTween _playTween;

		private Action	_callback;
		/// <summary>
		/// Indexes both the box list and the inventory slot list, so it must be below the slot
		/// count.
		/// </summary>
		private int		_newIdx;


		/// <summary>
		/// Display the specified chestIdx, callback and animated.
		/// </summary>
		public void DisplayContainer(bool	isDisplay, int chestIdx, Action callback)
		{
			if (isDisplay)
			{
				gameObject.SetActive(true);
				_newIdx = chestIdx;
				_callback = callback;

				ShowRewardBox();

				EventDelegate.Set(_missionContainerTween.onFinished, OnContainerDisplay);
				_playTween.Play(forward: true);
			}
			else
			{
				gameObject.SetActive(false);
				UtilGeneral.ExecuteCallback(ref callback);
			}
		}

		/// <summary>
		/// Raises the container display event.
		/// </summary>
		private void OnContainerDisplay()
		{
			_rewardBoxList[_newIdx].gameObject.SetActive(true);
			_rewardBoxList[_newIdx].PlayAnimation(
				delegate() {
					UtilGeneral.RunWithSecondDelay(0.25f, HideContainer);
				}
			);

			UtilGeneral.ExecuteCallback(ref _callback);
		}

		/// <summary>
		/// Shows the reward box.
		/// </summary>
		private void ShowRewardBox()
		{
			UserInventoryData.RewardBoxSlot rewardBoxData = SelfUserData.GetInstance().UserInventory.BoxSlot;

			// The list only grows. With 3 boxes and 5 slots, it creates 2 more and reuses the
			// first 3.
			for (int index = _rewardBoxList.Count; index < rewardBoxData.BoxList.Count; ++index)
			{
				_rewardBoxList.Add(UtilGeneral.InstantiateObject<MissionRewardBoxUI>(_rewardBoxTemplate.gameObject, _rewardBoxContainer));
			}

			for (int index = 0; index < rewardBoxData.BoxList.Count; ++index)
			{
				// Boxes sit 100 units apart on x: slots 0, 1 and 2 go to 0, 100 and 200.
				_rewardBoxList[index].transform.localPosition = new Vector3(100 * index, 0.0f, 0.0f);
			}

			SetRewardBoxDynamicData();
		}

		/// <summary>
		/// Sets the reward box dynamic data.
		/// </summary>
		private void SetRewardBoxDynamicData()
		{
			UserInventoryData.RewardBoxSlot rewardBoxData = SelfUserData.GetInstance().UserInventory.BoxSlot;

			for (int index = 0; index < rewardBoxData.BoxList.Count; ++index)
			{
				if (string.IsNullOrEmpty(rewardBoxData.BoxList[index]) == false)
				{
					// Filled slots are shown except the new one, which stays hidden until
					// OnContainerDisplay.
					_rewardBoxList[index].gameObject.SetActive(index != _newIdx);
					_rewardBoxList[index].SetRewardBox(index, rewardBoxData.BoxList[index]);
				}
				else
				{
					_rewardBoxList[index].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Hides the container.
		/// </summary>
		private void HideContainer()
		{
			// The finish handler is cleared before playing in reverse; otherwise the backward
			// tween's end would run OnContainerDisplay again. DisplayContainer sets it again for
			// each display.
			EventDelegate.Set(_missionContainerTween.onFinished, null);
			_playTween.Play(forward: false);
		}
	}

}
