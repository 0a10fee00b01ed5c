/*
 * Builds the list of mission world tiles from the worlds the user can see, sorted by WorldNo and
 * then WorldID. It reuses existing MissionWorldItem objects and clones more when needed. It also
 * looks tiles up by world ID for the focus, lock and unlock-animation calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
	public class MissionWorldController : MonoBehaviour
	{
		[SerializeField]
		private UIScrollView _itemScroll;

		[SerializeField]
		private UIGrid _itemGrid;

		[SerializeField]
		private List<MissionWorldItem> _itemList;

		public void Initialize()
		{
			// An inactive object is switched on for the setup and switched back off at the end, so
			// the grid layout and scroll reset run on an active hierarchy.
			bool needOffScreen = !gameObject.activeSelf;

			if (needOffScreen) {
				gameObject.SetActive(true);
			}

			var userMission = SelfUserData.GetInstance().UserMission;

			var worldList = new List<GameMissionWorld>();

			foreach (var missionWorld in CollectionMissionWorld.GetInstance().OrderBy(w => w.WorldNo).ThenBy(w => w.WorldID)) {
				if (userMission.IsWorldAvailable(missionWorld)) {
					worldList.Add(missionWorld);
				}
			}

			int count = worldList.Count();
			int itemCount = _itemList.Count;

			// The pool grows by cloning the first item, so _itemList must start with at least one
			// entry.
			for (int i = itemCount; i < count; i++)
			{
				var item = UtilGeneral.InstantiateObject<MissionWorldItem>(_itemList[0].gameObject, _itemGrid.transform);
				_itemList.Add(item);
			}

			for (int i = 0; i < count; i++)
			{
				var world = worldList[i];
				var completion = userMission.GetWorldData(world.WorldID);
				_itemList[i].gameObject.SetActive(true);
				_itemList[i].SetItem(world, completion, userMission.IsWorldLocked(world), true);
			}

			// Tiles left over from an earlier, longer list are hidden, and hideInactive keeps them
			// out of the grid layout.
			for (int i = count; i < _itemList.Count; i++) {
				_itemList[i].gameObject.SetActive(false);
			}

			_itemGrid.hideInactive = true;
			_itemGrid.Reposition();
			_itemScroll.ResetPosition();

			if (needOffScreen) {
				gameObject.SetActive(false);
			}
		}

		public MissionWorldItem GetItem(string worldID)
		{
			foreach (var item in _itemList)
			{
				// Only shown tiles can match. The result is null when the world is not displayed,
				// and the three callers below use it without a check.
				if (item.gameObject.activeSelf && item.World.WorldID.Equals(worldID))
				{
					return item;
				}
			}

			return null;
		}


		public void SetFocus(string worldID)
		{
			var item = GetItem(worldID);
			UtilGeneral.ScrollFocusInstant(_itemScroll, item.transform.localPosition);
		}

		public void ShowLock(string worldID)
		{
			GetItem(worldID).ShowLock();
		}

		public void ShowUnlockAnim(string worldID, EventDelegate.Callback callback)
		{
			GetItem(worldID).ShowUnlockAnim(callback);
		}
	}
}
