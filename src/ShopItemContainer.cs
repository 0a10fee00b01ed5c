/*
 * Lays out a horizontal row of shop cards for one weapon or costume category, reusing a pool of
 * card objects. Initialize must run first. It puts the template card and ten clones into the pool
 * and caches the shop entries for the three item types, each list sorted by GHLevel ascending.
 * ShowWeapon and ShowSkin then walk one cached list, skip entries of other categories and default
 * items, and fill cards from index 0. Entries the user can buy get a price and the rest get a
 * locked preview, until the locked-preview cap is hit. The container is then resized and any
 * leftover cards are hidden.
 */
namespace TELVILIO
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class ShopItemContainer : MonoBehaviour
	{
		/// <summary>
		/// Local horizontal distance between neighbouring cards, and also the width each card adds
		/// when the container is sized.
		/// </summary>
		private const int _blockWidth = 200;
		/// <summary>
		/// Lower bound on the container width, so a short row such as 3 cards (600) still gets
		/// 1104.
		/// </summary>
		private const int _minContainerWidth = 1104;

		public ShopCardUI Card;
		/// <summary>
		/// Card pool in display order. Index 0 is the template Card itself, and each clone sits at
		/// its index times _blockWidth.
		/// </summary>
		[HideInInspector]
		public List<ShopCardUI> CardList;

		public UIWidget Container;
		public UIScrollView ScrollView;
		public GameObject InfoEmpty;
		public GameObject Scrollbar;

		/// <summary>
		/// Shop entries keyed by item type, filled only by Initialize; the Show methods index it
		/// directly, so calling them before Initialize fails on the null dictionary.
		/// </summary>
		private Dictionary<int, List<GameItemShopData>> _itemDict;

		public void Initialize()
		{
			int cardInitCount = 10;
			// The template takes slot 0 before any clone is made, so ChangeCardPosition places the
			// first clone at 200, the next at 400, and so on.
			CardList.Add(this.Card);
			for (int i = 0; i < cardInitCount; i++)
			{
				this.GetNewCard();
			}

			CollectionItemShop shopCol = CollectionItemShop.GetInstance();
			_itemDict = new Dictionary<int, List<GameItemShopData>>();
			// Sorting by GHLevel puts every entry the user can buy ahead of every locked entry
			// within a category, which the locked-preview cap in the Show methods depends on.
			_itemDict[GameItemShopData.WeaponItemType]
				= shopCol.GetItemByType(GameItemShopData.WeaponItemType).OrderBy(o => o.GHLevel).ToList();
			_itemDict[GameItemShopData.MatchSkinItemType]
				= shopCol.GetItemByType(GameItemShopData.MatchSkinItemType).OrderBy(o => o.GHLevel).ToList();
			_itemDict[GameItemShopData.GHSkinItemType]
				= shopCol.GetItemByType(GameItemShopData.GHSkinItemType).OrderBy(o => o.GHLevel).ToList();
		}

		public void ShowWeapon(EnumWeapon weaponType)
		{
			// Scrolls back to the start so a newly chosen category is not shown at the previous
			// list's offset.
			this.ScrollView.ResetPosition();

			CollectionWeapons colWeapon = CollectionWeapons.GetInstance();
			List<GameItemShopData> itemList = _itemDict[GameItemShopData.WeaponItemType];

			// Entries whose GHLevel is at or below this level can be bought; higher ones are shown
			// as locked previews with their required level.
			int userGHLevel = SelfUserData.GetInstance().UserCharData.PellaNo.MaxLevel;
			int index = 0;
			int lockedCount = 0;
			foreach (var shopData in itemList)
			{
				GameWeaponBase weapon = colWeapon.GetData(shopData.ItemID);
				if (UtilWeapon.IntTypeToEnumWeapon(weapon.WeaponType) != weaponType)
					continue;
				if (UtilWeapon.IsDefaultWeapon(weapon.WeaponID))
					continue;

				// The list is sorted by level, so once one entry is locked all later ones in the
				// category are too. This cap therefore shows only the next
				// ShopScreen.AddedLockedItem (2) locked items: with three locked matches, the
				// third arrives with lockedCount 2 and ends the loop. The check comes after the
				// filters, so entries of other categories never end the loop.
				if (lockedCount >= ShopScreen.AddedLockedItem)
					break;
				// index counts only displayed cards, so filtered entries leave no gaps, and
				// GetCard grows the pool when index reaches its size.
				ShopCardUI card = GetCard(index);
				card.gameObject.SetActive(true);

				if (shopData.GHLevel <= userGHLevel)
				{
					card.DisplayWeapon(shopData.ItemID, shopData.Price, shopData.GetDiscount());
				}
				else
				{
					card.DisplayLockedWeapon(shopData.ItemID, shopData.GHLevel);
					lockedCount++;
				}
				index++;
			}

			// Width follows the displayed count: 9 cards give 1800, 4 cards give the 1104 minimum.
			this.ChangeContainerWidth(index);
			// Cards left over from a longer previous category are hidden rather than destroyed, so
			// the pool is reused next time.
			for (; index < this.CardList.Count; index++)
			{
				this.CardList[index].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Match costumes and pellano costumes come from separate collections and shop lists.
		/// Both branches apply the same unlock and locked-preview rules as ShowWeapon.
		/// </summary>
		public void ShowSkin(EnumCostume costumeType)
		{
			this.ScrollView.ResetPosition();
			int index = 0;
			int lockedCount = 0;

			int userGHLevel = SelfUserData.GetInstance().UserCharData.PellaNo.MaxLevel;

			// Match costume types read the match costume collection and list; every other type
			// goes to the pellano costume collection and list.
			if (UtilCostume.IsMatchType(costumeType))
			{
				CollectionMatchCostumes colSkin = CollectionMatchCostumes.GetInstance();
				List<GameItemShopData> itemSkinList = _itemDict[GameItemShopData.MatchSkinItemType];
				foreach (var shopData in itemSkinList)
				{
					GameMatchCostumeData costume = colSkin.GetData(shopData.ItemID);
					if (UtilCostume.TypeMatchToEnum(costume.Team) != costumeType)
						continue;
					if (UtilCostume.IsDefaultMatchCostume(costume.CostumeID))
						continue;

					if (lockedCount >= ShopScreen.AddedLockedItem)
						break;

					ShopCardUI shopCard = GetCard(index);
					shopCard.gameObject.SetActive(true);

					if (shopData.GHLevel <= userGHLevel)
					{
						shopCard.DisplaySkin(costume.CostumeID, costumeType,
							shopData.Price, shopData.GetDiscount());
					}
					else
					{
						shopCard.DisplayLockedSkin(costume.CostumeID, costumeType, shopData.GHLevel);
						lockedCount++;
					}

					index++;
				}
			}
			else
			{
				CollectionPellanoCostumes colSkin = CollectionPellanoCostumes.GetInstance();
				List<GameItemShopData> itemSkinList = _itemDict[GameItemShopData.GHSkinItemType];
				foreach (var shopData in itemSkinList)
				{
					GamePellanoCostumeData costume = colSkin.GetData(shopData.ItemID);
					if (UtilCostume.TypePellanoToEnum(costume.Type) != costumeType)
						continue;
					if (UtilCostume.IsDefaultGHCostume(costume.CostumeID))
						continue;

					if (lockedCount >= ShopScreen.AddedLockedItem)
						break;

					ShopCardUI card = GetCard(index);
					card.gameObject.SetActive(true);

					if (shopData.GHLevel <= userGHLevel)
					{
						card.DisplaySkin(costume.CostumeID, costumeType,
							shopData.Price, shopData.GetDiscount());
					}
					else
					{
						card.DisplayLockedSkin(costume.CostumeID, costumeType, shopData.GHLevel);
						lockedCount++;
					}

					index++;
				}
			}

			this.ChangeContainerWidth(index);
			for (; index < this.CardList.Count; index++)
			{
				this.CardList[index].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Callers pass indexes that rise by one from 0, so index is never more than Count; when it
		/// equals Count, the new card is appended at exactly that index.
		/// </summary>
		private ShopCardUI GetCard(int index)
		{
			if (index >= this.CardList.Count)
			{
				return this.GetNewCard();
			}
			return this.CardList[index];
		}

		private ShopCardUI GetNewCard()
		{
			ShopCardUI newCard = UtilGeneral
				.InstantiateObject<ShopCardUI>(this.Card.gameObject, this.transform);
			this.ChangeCardPosition(newCard.transform);
			this.CardList.Add(newCard);

			return newCard;
		}

		private void ChangeCardPosition(Transform card)
		{
			// Uses the pool size before the card is added, so the position matches the index the
			// card will get; with 11 cards pooled, the 12th lands at 2200.
			float scrollPosition = this.CardList.Count * _blockWidth;
			Vector3 newPosition = new Vector3(scrollPosition, 0, 0);
			card.transform.localPosition = newPosition;
		}

		private void ChangeContainerWidth(int cardCount)
		{
			this.Container.width = Mathf.Max(_minContainerWidth, cardCount * _blockWidth);

			// With no cards, scrolling is disabled and the empty notice appears; the scrollbar is
			// shown only for more than 7 cards.
			this.ScrollView.enabled = cardCount > 0;
			this.InfoEmpty.SetActive(cardCount == 0);
			this.Scrollbar.SetActive(cardCount > 7);
		}
	}
}
