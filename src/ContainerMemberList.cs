/*
 * Shows the user's players as a grid of pooled item views inside a scrollable container.
 * UpdateView pulls the current player list, copies it and removes players that fail any active
 * filter. It sorts the rest by name or overall rating, sizes the container and binds one view per
 * shown player, creating views only when the pool is too small and hiding the extras. The last
 * filter and sort are kept, so later refreshes reuse them, including the one after a profile popup
 * closes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
	public class ContainerMemberList : MonoBehaviour
	{
		[Header("Item")]
		public GameObject EmptyLabel;
		public BlockMemberItem ItemPrefab;

		[Header("Item Container")]
		public UIWidget Container;
		public bool IsContainerShifting;
		public Transform ContainerShiftTransform;
		public UIScrollView ScrollView;
		public bool IsUsingScrollBar;
		public GameObject ScrollBar;

		[Header("Misc")]
		public UILabel MemberCount;

		public int ItemWidth = 565;
		public int ItemHeight = 165;
		/// <summary>
		/// Sets how many items stack vertically before the grid moves to the next column, as
		/// SetItemPosition computes.
		/// </summary>
		public int ItemPerRow = 3;

		/// <summary>
		/// This is false until Initialize has set the root.
		/// </summary>
		public bool IsViewActive { get { return _rootObject != null && _rootObject.activeSelf; } }

		protected GameObject _rootObject;

		/// <summary>
		/// The container width at Initialize, below which the container never shrinks.
		/// </summary>
		protected int _minContainerWidth;

		protected FilterData _filter;
		protected SortData _sort;

		protected List<SelfUserPlayerData> _members;
		protected List<SelfUserPlayerData> _shownMembers;
		protected List<BlockMemberItem> _shownMembersViews;
		protected int _shownMemberCount;

		protected bool _isInitialized;

		#region Backend Methods (Overridable)

		public virtual void Initialize()
		{
			// The prefab sits in the scene as a template, so it is hidden and only instantiated
			// copies are shown.
			this.ItemPrefab.gameObject.SetActive(false);
			_rootObject = gameObject;

			_minContainerWidth = this.Container.width;

			_members = new List<SelfUserPlayerData>();
			_shownMembers = new List<SelfUserPlayerData>();
			_shownMembersViews = new List<BlockMemberItem>();
			_shownMemberCount = 0;

			_isInitialized = true;
		}

		public virtual void SetViewActive(bool isActive)
		{
			// Both public entry points initialize lazily, so either may be called first.
			if (!_isInitialized)
			{
				this.Initialize();
			}

			_rootObject.SetActive(isActive);
		}

		public virtual void UpdateView(FilterData filterData, SortData sortData)
		{
			if (!_isInitialized)
			{
				this.Initialize();
			}

			_members = SelfUserData.GetInstance().UserPlayerList;

			InitializeShownMember(filterData, sortData);

			// Update label only
			UpdateMemberCount();
			this.ScrollView.ResetPosition();

			// Refresh collider size
			RefreshContainer();
			for (int i = 0; i < _shownMemberCount; i++)
			{
				BlockMemberItem member = null;
				// Views are created only when the pool is shorter than the shown count and are
				// never destroyed. A later, shorter list just hides the surplus below.
				if (_shownMembersViews.Count < i + 1)
				{
					member = CreateMemberItem(i);
					_shownMembersViews.Add(member);
				}

				member = _shownMembersViews[i];
				member.gameObject.SetActive(true);
				member.UpdateView(_shownMembers[i], this.OnPopupProfileClosed);
			}

			for (int i = _shownMemberCount; i < _shownMembersViews.Count; i++)
			{
				_shownMembersViews[i].gameObject.SetActive(false);
			}

			this.ScrollView.ResetPosition();
		}

		private void InitializeShownMember(FilterData filterData, SortData sortData)
		{
			_filter = filterData;
			_sort = sortData;

			_shownMembers.Clear();
			// The new list holds the same player references, so removing entries never changes
			// _members.
			_shownMembers = new List<SelfUserPlayerData>(_members);

			// Filter by recylce to be removed list
			if (filterData.Types.Count > 0)
			{
				// Removals are collected first because _shownMembers is being enumerated, and a
				// player failing several filters is added only once. Filters combine as AND.
				List<SelfUserPlayerData> toBeRemoved = new List<SelfUserPlayerData>();

				List<FilterType> filters = filterData.Types;

				// Client side filtering
				for (int i = 0; i < filters.Count; i++)
				{
					FilterType filter = filters[i];

					switch (filter.Type)
					{
						case FilterType.FilterRarity:
							FilterTypeRarity rarityFilter = (FilterTypeRarity)filter;
							foreach (SelfUserPlayerData player in _shownMembers)
							{
								bool isSameRarity = player.RarityClass.Equals(rarityFilter.Rarity);
								if (!isSameRarity && !toBeRemoved.Contains(player))
								{
									toBeRemoved.Add(player);
								}
							}
							break;

						case FilterType.FilterLineup:
							FilterTypeLineup isLineUpFilter = (FilterTypeLineup)filter;
							SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
							foreach (SelfUserPlayerData player in _shownMembers)
							{
								// Keeps players whose lineup membership matches IsLineUp. The
								// drill view passes false to hide lineup players.
								bool isSameLineUp = isLineUpFilter.IsLineUp == userCharData.Team.IsInLineup(player.DataID);
								if (!isSameLineUp && !toBeRemoved.Contains(player))
								{
									toBeRemoved.Add(player);
								}
							}
							break;

						case FilterType.FilterPlayerID:
							FilterTypePlayerID playerIDFilter = (FilterTypePlayerID)filter;
							foreach (SelfUserPlayerData player in _shownMembers)
							{
								// Unlike the others, this filter removes only the single matching
								// player.
								bool isSamePlayerID = player.DataID.Equals(playerIDFilter.NotPlayerID);
								if (isSamePlayerID && !toBeRemoved.Contains(player))
								{
									toBeRemoved.Add(player);
								}
							}
							break;
					}
				}

				foreach (SelfUserPlayerData player in toBeRemoved)
				{
					_shownMembers.Remove(player);
				}

				toBeRemoved.Clear();
			}

			// Client side ordering
			switch (sortData.SortValue)
			{
				// Sort values other than name and overall keep the filtered order.
				case SortData.SortName:
					if (sortData.IsAscending)
					{
						_shownMembers = _shownMembers.OrderBy(o => o.Name).ToList();
					}
					else
					{
						_shownMembers = _shownMembers.OrderByDescending(o => o.Name).ToList();
					}
					break;

				case SortData.SortOverall:
					if (sortData.IsAscending)
					{
						_shownMembers = _shownMembers.OrderBy(o => o.CurrentAttr.GetOverall()).ToList();
					}
					else
					{
						_shownMembers = _shownMembers.OrderByDescending(o => o.CurrentAttr.GetOverall()).ToList();
					}
					break;
			}

			_shownMemberCount = _shownMembers.Count;
		}

		protected virtual void UpdateMemberCount()
		{
			SelfUserCharData.SelfTeamData team = SelfUserData.GetInstance().UserCharData.Team;
			// Shows team size against capacity, for example 18/25. The drill subclass overrides
			// this.
			this.MemberCount.text = string.Format("{0}/{1}", team.Members.Count, team.MaxMembers);
		}

		#endregion

		#region View Backend Methods

		private void RefreshContainer()
		{
			// Counts groups of three items, each group ItemWidth wide. For example, 7 players give
			// (7-1)/3+1 = 3, so the width is 3 × 565 = 1695 unless the minimum is larger. Zero
			// players give 1. The scroll bar shows only past four groups.
			int containerRow = (_shownMemberCount - 1) / 3 + 1;
			this.Container.width = Mathf.Max(_minContainerWidth, containerRow * ItemWidth);

			this.EmptyLabel.SetActive(_shownMemberCount == 0);

			if (IsUsingScrollBar)
			{
				this.ScrollBar.SetActive(containerRow > 4);
			}
		}

		private BlockMemberItem CreateMemberItem(int index)
		{
			Transform parent = !IsContainerShifting ? this.Container.transform : this.ContainerShiftTransform;
			BlockMemberItem member = UtilGeneral.InstantiateObject<BlockMemberItem>(this.ItemPrefab.gameObject, parent);
			this.SetItemPosition(index, member.transform);
			return member;
		}

		private void SetItemPosition(int index, Transform itemTransform)
		{
			// Items fill downward first. With the defaults, index 4 lands at x = (4/3)×565 = 565
			// and y = (4%3)×-165 = -165.
			float posX = ((index / ItemPerRow) * ItemWidth);
			float posY = ((index % ItemPerRow) * -ItemHeight);
			Vector3 posVector = new Vector3(posX, posY, 0);
			itemTransform.transform.localPosition = posVector;
		}

		#endregion

		#region View Callback

		private void OnPopupProfileClosed()
		{
			SelfUserData userData = SelfUserData.GetInstance();
			CallbackPool pool = CallbackPool.Instance;

			if (pool.UpdatedPlayerIDs.Count > 0)
			{
				// Views of players changed in the profile popup are rebound in place, and their
				// IDs join the costume update set.
				foreach (string playerID in pool.UpdatedPlayerIDs)
				{
					var player = userData.GetPlayer(playerID);
					var memberItem = _shownMembersViews.Find(o => o.BindedPlayerID.Equals(playerID));
					memberItem.UpdateView(player, this.OnPopupProfileClosed);
				}

				// Added updated player ids to costume changes list
				HomeAdditionalInfo.GetInstance().PlayerCostumeUpdateList.UnionWith(pool.UpdatedPlayerIDs);
			}

			if (pool.DismissPlayerIDs.Count > 0)
			{
				// A dismissal changes the roster, so the whole list is rebuilt with the stored
				// filter and sort, and the currency is refreshed.
				UpdateView(_filter, _sort);
				MemberListScreen.GetInstance().RefreshCurrency();
			}

			// Remove and disable CallbackPool from being activated
			CallbackPool.Disable();
		}

		#endregion
	}
}
