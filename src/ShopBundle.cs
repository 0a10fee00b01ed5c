/*
 * Lays out the shop's horizontally scrolling rows of bundle, deal, card pack and exchange items,
 * reusing pooled item objects. Each refresh reads the current lists from the user and config
 * singletons and clones the first pooled item until the pool is big enough. It then fills and
 * positions one item per entry, hides the surplus, widens the scroll widget to fit and resets the
 * scroll. ShowDeals and ShowExchange both refresh bundles, then switch which of the deals or
 * exchange scroll views is active. Initialize must run first, because every filled item gets its
 * buy callback from the stored ShopScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Kelas penampil item untuk toggle Deals dan Exchange pada toko
    /// </summary>
    public class ShopBundle : MonoBehaviour
    {
        // offset horisontal antar item bundle
        public const int BundleItemWidth = 384;
        // lebar container bundle
        public const int BundleContainerWidth = 1222;
        // offset horisontal antar item deals
        public const int DealItemWidth = 244;
        // lebar container deals
        public const int DealContainerWidth = 1222;

        // bagian bundle
        [Header("Bundle")]
        public UIScrollView ScrollBundle;
        public UIWidget WidgetBundle;
        public Transform ContainerBundle;
        public List<ShopItemBundle> ListBundle;
        // bagian deals
        [Header("DealsAndCard")]
        public UIScrollView ScrollDeals;
        public UIWidget WidgetDeals;
        public Transform ContainerDeals;
        public List<ShopItemDeals> ListDeals;
        public List<ShopItemCard> ListCard;

        [Header("Exchange")]
        public UIScrollView ScrollExchange;
        public UIWidget WidgetExchange;
        public Transform ContainerExchange;
        public List<ShopItemDeals> ListExchange;

        /// <summary>
        /// Set by Initialize; its ShowConfirm methods become the buy callbacks of every displayed
        /// item.
        /// </summary>
        private ShopScreen _screen;

        #region Public Interface
        public void Initialize(ShopScreen screen)
        {
            _screen = screen;
        }

        public void ShowDeals()
        {
            RefreshBundle();
            RefreshDealsAndCard();
        }

        public void ShowExchange()
        {
            RefreshBundle();
            RefreshExchange();
        }

        public void RefreshBundle()
        {
            SystemDynamic systemDynamic = SystemDynamic.GetInstance();
            SelfUserCharData userData = SelfUserData.GetInstance().UserCharData;

            // Except keeps the configured bundle order, drops any bundle the user already bought
            // and also drops duplicate IDs. For example, configured A, B, C, A with B bought gives
            // A, C.
            var SetOfBundle = systemDynamic.ShopBundle.Except(userData.AdditionalData.BoughtBundles);
            List<string> ListOfBundle = SetOfBundle.ToList();

            // alokasi prefab bundle
            int i = ListBundle.Count;
            // Grows the pool by cloning ListBundle[0] under ContainerBundle, so at least one
            // pre-placed item must exist. The pool never shrinks; spare items are only hidden
            // below.
            for (; i < ListOfBundle.Count; i++)
            {
                // alokasi item bundle
                ShopItemBundle item = UtilGeneral.InstantiateObject<ShopItemBundle>(ListBundle[0].gameObject, ContainerBundle);
                ListBundle.Add(item);
            }

            // tampilkan bundle yang tersedia 
            for (i = 0; i < ListOfBundle.Count; i++)
            {
                string bundleID = ListOfBundle[i];
                GameBundle dataBundle = CollectionBundle.GetInstance().GetData(bundleID);

                // tampilkan item (belum dibeli)
                ListBundle[i].gameObject.SetActive(true);
                ListBundle[i].ShowBundle(dataBundle, _screen.ShowConfirmBundle);
                // Items sit one BundleItemWidth apart from the left: with four bundles they land
                // at x = 0, 384, 768 and 1152.
                ListBundle[i].transform.localPosition = new Vector3(BundleItemWidth * i, 0, 0);
            }

            // pastikan sisa item bundle disembunyikan
            for (; i < ListBundle.Count; i++)
            {
                ListBundle[i].gameObject.SetActive(false);
            }

            // perbesar UIWidget container jika perlu ( UIScroll berdasarkan bounds client area )
            WidgetBundle.width = Mathf.Max(BundleContainerWidth, BundleItemWidth * (ListOfBundle.Count));
            // The widget width has just been set from the item count, and ResetPosition returns
            // the view to its start. For example, four bundles give max(1222, 4 × 384 = 1536) =
            // 1536.
            ScrollBundle.ResetPosition();
        }

        /// <summary>
        /// Maps a deal ID to the deal item showing it by position: item i displays
        /// DailyDeals.ListDeals[i], an order set by RefreshDealsAndCard, so the result only matches
        /// after that refresh with the same list. Returns null when the ID is not in the list; for
        /// a duplicated ID the first position wins.
        /// </summary>
        public ShopItemDeals GetDealID(string dealID)
        {
            List<string> DealList = SelfUserData.GetInstance().UserCharData.DailyDeals.ListDeals;
            for (var i = 0; i < DealList.Count; i++)
            {
                if (DealList[i] == dealID)
                    return ListDeals[i];
            }
            return null;
        }

        public void RefreshDealsAndCard()
        {
            // Only one of the deals and exchange scroll views is active at a time; RefreshExchange
            // makes the opposite choice.
            ScrollDeals.gameObject.SetActive(true);
            ScrollExchange.gameObject.SetActive(false);

            #region Deals Item
            // Deals
            List<string> DealList = SelfUserData.GetInstance().UserCharData.DailyDeals.ListDeals;
            // alokasi prefab deals
            int i = ListDeals.Count;
            for (; i < DealList.Count; i++)
            {
                // alokasi item deals
                ShopItemDeals item = UtilGeneral.InstantiateObject<ShopItemDeals>(ListDeals[0].gameObject, ContainerDeals);
                ListDeals.Add(item);
            }

            // tampilkan daftar deals yang tersedia 
            for (i = 0; i < DealList.Count; i++)
            {
                string dealID = DealList[i];
                GameDeals dataDeals = CollectionDeals.GetInstance().GetData(dealID);

                // tampilkan item (belum dibeli)
                ListDeals[i].gameObject.SetActive(true);
                ListDeals[i].ShowDeals(dataDeals, _screen.ShowConfirmDeal);
                // With three deals they sit at x = 0, 244 and 488, and card packs then start at
                // 732.
                ListDeals[i].transform.localPosition = new Vector3(DealItemWidth * i, 0, 0);
            }

            // pastikan sisa item deals disembunyikan
            for (; i < ListDeals.Count; i++)
            {
                ListDeals[i].gameObject.SetActive(false);
            }
            #endregion

            #region Card Gacha
            // Card packs share ContainerDeals with the deals and continue the same row after them,
            // so each pack's slot is offset by the deal count.
            int startOffsetCardPack = DealList.Count;
            Dictionary<string, ConfCardGachaData> CardGachaList = SystemDynamic.GetInstance().CardGacha;
            List<string> CardGachaKeys = new List<string>(CardGachaList.Keys);
            // alokasi prefab card pack
            i = ListCard.Count;
            // Same pool rule as deals: ListCard[0] must exist and is cloned into ContainerDeals.
            for (; i < CardGachaKeys.Count; i++)
            {
                // alokasi item card pack
                ShopItemCard item = UtilGeneral.InstantiateObject<ShopItemCard>(ListCard[0].gameObject, ContainerDeals);
                ListCard.Add(item);
            }

            // tampilkan card pack yang tersedia 
            for (i = 0; i < CardGachaKeys.Count; i++)
            {
                string pack = CardGachaKeys[i];
                ConfCardGachaData dataCardPack = CardGachaList[pack];

                // tampilkan item (belum dibeli)
                ListCard[i].gameObject.SetActive(true);
                ListCard[i].ShowCardPack(pack, dataCardPack, _screen.ShowConfirmPack);
                // sorting container card pack dibelakang deals
                ListCard[i].transform.localPosition = new Vector3(DealItemWidth * (i + startOffsetCardPack), 0, 0);
            }

            // pastikan sisa item card pack disembunyikan
            for (; i < ListCard.Count; i++)
            {
                ListCard[i].gameObject.SetActive(false);
            }
            #endregion

            // perbesar UIWidget container jika perlu ( UIScroll berdasarkan bounds client area )
            WidgetDeals.width = Mathf.Max(DealContainerWidth, DealItemWidth * (DealList.Count + CardGachaKeys.Count));
            // The width counts deals and packs together. For example, 3 deals and 2 packs need 5 ×
            // 244 = 1220, which is below 1222, so the widget stays 1222; 6 items would widen it to
            // 1464.
            ScrollDeals.ResetPosition();
        }

        public void RefreshExchange()
        {
            ScrollDeals.gameObject.SetActive(false);
            ScrollExchange.gameObject.SetActive(true);

            List<string> ExchangeList = new List<string>();
            // Exchange IDs come from enumerating the whole exchange collection, then each is
            // looked up again by ID in the loop below.
            foreach (GameExchange cardExchange in CollectionExchange.GetInstance())
            {
                ExchangeList.Add(cardExchange.ExchangeID);
            }

            // alokasi prefab exchange
            int i = ListExchange.Count;
            // Exchange items are pooled like deals, cloning ListExchange[0], and are laid out with
            // the deal spacing and container width.
            for (; i < ExchangeList.Count; i++)
            {
                // alokasi item exchange
                ShopItemDeals item = UtilGeneral.InstantiateObject<ShopItemDeals>(ListExchange[0].gameObject, ContainerExchange);
                ListExchange.Add(item);
            }

            // tampilkan daftar exchange yang tersedia 
            for (i = 0; i < ExchangeList.Count; i++)
            {
                string exchangeID = ExchangeList[i];
                GameExchange dataExchange = CollectionExchange.GetInstance().GetData(exchangeID);

                // tampilkan item
                ListExchange[i].gameObject.SetActive(true);
                ListExchange[i].ShowExchange(dataExchange, _screen.ShowConfirmExchange);
                ListExchange[i].transform.localPosition = new Vector3(DealItemWidth * i, 0, 0);
            }

            // pastikan sisa item exchange disembunyikan
            for (; i < ListExchange.Count; i++)
            {
                ListExchange[i].gameObject.SetActive(false);
            }

            // perbesar UIWidget container jika perlu ( UIScroll berdasarkan bounds client area )
            WidgetExchange.width = Mathf.Max(DealContainerWidth, DealItemWidth *ExchangeList.Count);
            ScrollExchange.ResetPosition();
        }
        #endregion
    }
}
