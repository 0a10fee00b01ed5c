/*
 * Drives the member list screen. Awake binds each button to a tab, filter, sort or navigation
 * handler. Each PrepareScreen hides both containers and picks the starting tab from the shared
 * MemberListScreenData singleton. The member and drill containers share one filter object and one
 * sort object, and whichever container is active is redrawn with both after any filter or sort
 * change. Rarity filters exclude each other because each one clears all filters before adding its
 * own, and GoToTabDrill lets other code open the drill tab on a given player.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MemberListScreen : BaseExtendScreen<MemberListScreen>
	{
		[Header("Tabs")]
		public BlockToggleVisual TabMembers;	
		public BlockToggleVisual TabDrill;
		public BlockToggleVisual TabPromote;

		public ButtonTELVILIO ButtonMembers;
		public ButtonTELVILIO ButtonDrill;
		public ButtonTELVILIO ButtonPromote;
		public ButtonTELVILIO ButtonBack;

		public UILabel LabelBCoins;

		[Header("Header")]
		public BlockToggleVisual TabFilterAll;
		public BlockToggleVisual TabFilterOrdinary;
		public BlockToggleVisual TabFilterBronze;
		public BlockToggleVisual TabFilterSilver;
		public BlockToggleVisual TabFilterGold;
		public BlockToggleVisual TabFilterPlatinum;

		public ButtonTELVILIO ButtonFilterAll;
		public ButtonTELVILIO ButtonFilterOrdinary;
		public ButtonTELVILIO ButtonFilterBronze;
		public ButtonTELVILIO ButtonFilterSilver;
		public ButtonTELVILIO ButtonFilterGold;
		public ButtonTELVILIO ButtonFilterPlatinum;

		public UILabel MemberCount;
		public ButtonTELVILIO ButtonSortName;
		public ButtonTELVILIO ButtonSortOVR;
		public ButtonTELVILIO ButtonTooltipMember;
		public GameObject IconTooltipMember;

		[Header("Contents")]
		public ContainerMemberList MemberListContainer;
		public ContainerMemberDrill MemberDrillContainer;

		/// <summary>
		/// Created once in Awake and never rebuilt in PrepareScreen, so a rarity filter chosen on
		/// an earlier visit is still applied when the screen is prepared again.
		/// </summary>
		private FilterData _filterData;
		private SortData _sortData;

		/// <summary>
		/// Null until ShowContainer runs after each PrepareScreen; filter and sort handlers dereference it, so a
		/// tab must be shown before they run.
		/// </summary>
		private ContainerMemberList _activeContainer;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// EventDelegate.Set replaces the button's handler list rather than appending, so each
			// button ends up with exactly one handler.
			EventDelegate.Set(ButtonMembers.OnFinished, ShowMemberContent);
			EventDelegate.Set(ButtonDrill.OnFinished, ShowDrillContent);
			EventDelegate.Set(ButtonPromote.OnFinished, ShowPromoteContent);
			EventDelegate.Set(ButtonBack.OnFinished, GoToHomeScreen);

			EventDelegate.Set(ButtonFilterAll.OnFinished, FilterAllMember);
			EventDelegate.Set(ButtonFilterOrdinary.OnFinished, FilterOrdinaryMember);
			EventDelegate.Set(ButtonFilterBronze.OnFinished, FilterBronzeMember);
			EventDelegate.Set(ButtonFilterSilver.OnFinished, FilterSilverMember);
			EventDelegate.Set(ButtonFilterGold.OnFinished, FilterGoldMember);
			EventDelegate.Set(ButtonFilterPlatinum.OnFinished, FilterPlatinumMember);

			EventDelegate.Set(ButtonSortName.OnFinished, SortMemberByName);
			EventDelegate.Set(ButtonSortOVR.OnFinished, SortMemberByOVR);
			// The tooltip button calls the shared utility directly instead of a handler on this
			// screen.
			EventDelegate.Set(ButtonTooltipMember.OnFinished, UtilInfo.ShowMemberCapacityTooltip);

			_filterData = new FilterData();
			// The default sort key is name, set once here and kept across PrepareScreen calls.
			_sortData = new SortData(SortData.SortName, true);
		}

		/// <summary>
		/// Prepare this instance.
		/// </summary>
		public override void PrepareScreen()
		{
			base.PrepareScreen();

			// Both views are hidden first and the active container is cleared, so the following
			// ShowContainer sees a change and redraws. Without clearing it, ShowContainer would
			// skip a container still recorded as active even though its view is now hidden.
			MemberListContainer.SetViewActive(false);
			MemberDrillContainer.SetViewActive(false);
			_activeContainer = null;

			SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;
			// Drill is only clickable once the "Training" feature is unlocked for the user.
			ButtonDrill.isEnabled = userCharData.IsFeatureUnlocked("Training");

			RefreshCurrency();
		
			MemberListScreenData data = MemberListScreenData.GetInstance();
			// A one-shot request from MemberListScreenData opens drill on a given player. Reset
			// then returns it to the default, so the next visit opens the member tab.
			if (data.IsDefaultTab == false)
			{
				if (data.IsFirstTabDrill)
				{
					GoToTabDrill(data.PlayerID);
				}
				data.Reset();
			}
			else
			{
				ShowMemberContent();
			}
		}

		/// <summary>
		/// Refreshs the currency.
		/// </summary>
		public void RefreshCurrency()
		{
			// The balance is read fresh from the user data on every call and formatted with
			// thousands handling from UtilTextFormat.
			LabelBCoins.text = UtilTextFormat.FormatNumber(SelfUserData.GetInstance().UserCharData.BCoins);
		}

		/// <summary>
		/// Shows the member content.
		/// </summary>
		private void ShowMemberContent()
		{
			TabMembers.Select();

			// Position and squad filters are dropped here but any rarity filter is kept. If the
			// member container is already active, ShowContainer does nothing, so the trimmed
			// filter only applies at the next UpdateView.
			_filterData.RemoveFilter(BaseFilterType.FilterPosition);
			_filterData.RemoveFilter(BaseFilterType.FilterSquad);

			ShowContainer(MemberListContainer);
			// The capacity tooltip is shown only with the member tab; the drill tab turns it off.
			SetMemberTooltipActive(true);
		}

		/// <summary>
		/// Shows the drill content.
		/// </summary>
		private void ShowDrillContent()
		{
			TabDrill.Select();
			ShowContainer(MemberDrillContainer);

			SetMemberTooltipActive(false);
		}

		/// <summary>
		/// Shows the promote content.
		/// </summary>
		private void ShowPromoteContent()
		{
			// Only the tab visual changes; the active container and the tooltip state stay as they
			// were.
			TabPromote.Select();
		}

		/// <summary>
		/// Shows the container.
		/// </summary>
		private void ShowContainer(ContainerMemberList container)
		{
			// Showing the container that is already active is a no-op, so pressing the Members tab
			// twice does not redraw the list.
			if (_activeContainer != container)
			{
				// The active container is null on the first show after PrepareScreen.
				if (_activeContainer != null)
				{
					_activeContainer.SetViewActive(false);
				}
				_activeContainer = container;
				_activeContainer.SetViewActive(true);
				// The newly shown container is drawn with the current shared filter and sort.
				_activeContainer.UpdateView(_filterData, _sortData);
			}
		}

		/// <summary>
		/// Goes to home screen.
		/// </summary>
		private void GoToHomeScreen()
		{
			UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
		}

		/// <summary>
		/// Goes to tab drill.
		/// </summary>
		public void GoToTabDrill(string playerID)
		{
			// The tab is switched only when the drill view is hidden, so a call while already on
			// drill just moves it to the player's drill state.
			if (MemberDrillContainer.IsViewActive == false)
			{
				ShowDrillContent();
			}
			MemberDrillContainer.GoToStateDrill(playerID);
		}

		/// <summary>
		/// Sets the header buttons active.
		/// </summary>
		public void SetHeaderButtonsActive(bool isActive)
		{
			// Filter, sort, Members and Drill buttons are toggled together; Promote and Back are
			// left untouched.
			ButtonFilterAll.isEnabled = isActive;
			ButtonFilterOrdinary.isEnabled = isActive;
			ButtonFilterBronze.isEnabled = isActive;
			ButtonFilterSilver.isEnabled = isActive;
			ButtonFilterGold.isEnabled = isActive;
			ButtonFilterPlatinum.isEnabled = isActive;
			ButtonSortName.isEnabled = isActive;
			ButtonSortOVR.isEnabled = isActive;
			ButtonMembers.isEnabled = isActive;
			ButtonDrill.isEnabled = isActive;
		}

		/// <summary>
		/// Filters all member.
		/// </summary>
		private void FilterAllMember()
		{
			TabFilterAll.Select();

			// Unlike ShowMemberContent, this removes every filter, including position and squad.
			_filterData.ClearFilters();

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Filters the ordinary member.
		/// </summary>
		private void FilterOrdinaryMember()
		{
			TabFilterOrdinary.Select();

			// Clearing before adding keeps at most one rarity filter. For example, Bronze pressed
			// after Gold leaves only Bronze.
			_filterData.ClearFilters();
			_filterData.AddFilter(new FilterTypeRarity("Ordinary"));

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Filters the bronze member.
		/// </summary>
		private void FilterBronzeMember()
		{
			TabFilterBronze.Select();

			_filterData.ClearFilters();
			_filterData.AddFilter(new FilterTypeRarity("Bronze"));

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Filters the silver member.
		/// </summary>
		private void FilterSilverMember()
		{
			TabFilterSilver.Select();

			_filterData.ClearFilters();
			_filterData.AddFilter(new FilterTypeRarity("Silver"));

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Filters the gold member.
		/// </summary>
		private void FilterGoldMember()
		{
			TabFilterGold.Select();

			_filterData.ClearFilters();
			_filterData.AddFilter(new FilterTypeRarity("Gold"));

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Filters the platinum member.
		/// </summary>
		private void FilterPlatinumMember()
		{
			TabFilterPlatinum.Select();

			_filterData.ClearFilters();
			_filterData.AddFilter(new FilterTypeRarity("Platinum"));

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Sorts the member by name.
		/// </summary>
		private void SortMemberByName()
		{
			// Only the sort key changes; the current filter is kept and the list is redrawn with
			// both.
			_sortData.SetData(SortData.SortName);

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Sorts the member by O.V.R.
		/// </summary>
		private void SortMemberByOVR()
		{
			_sortData.SetData(SortData.SortOverall);

			_activeContainer.UpdateView(_filterData, _sortData);
		}

		/// <summary>
		/// Sets the member tooltip active.
		/// </summary>
		public void SetMemberTooltipActive(bool isActive)
		{
			// The button component is disabled while the icon object is hidden outright.
			ButtonTooltipMember.enabled = isActive;
			IconTooltipMember.SetActive(isActive);
		}
	}
}
