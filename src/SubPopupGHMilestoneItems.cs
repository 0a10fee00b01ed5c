/*
 * Shows a popup listing either shop item cards or furniture cards in a horizontal strip, hiding
 * the other list's root. Each Show overload hides the old cards, reuses or instantiates one card
 * per entry, lays the cards side by side, sizes the strip widget and its BoxCollider to the total
 * width, and plays the open animation. The closed callback is kept until OnNextButtonClicked hides
 * the popup and runs it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class SubPopupGHMilestoneItems : MonoBehaviour
    {
        private const int MinListCountToCenter = 5;

        [SerializeField] private GameObject _shopItemsRoot = null;
        [SerializeField] private GameObject _shopItemListItemPrefab = null;
        [SerializeField] private Transform _shopItemListRoot = null;
        [SerializeField] private UIScrollView _shopItemScrollView = null;

        [SerializeField] private GameObject _furnituresRoot = null;
        [SerializeField] private GameObject _furnituresListItemPrefab = null;
        [SerializeField] private Transform _furnituresListRoot = null;
        [SerializeField] private UIScrollView _furnitureScrollView = null;

        [SerializeField] private Animation _anim;

        /// <summary>
        /// Set by whichever Show overload ran last.
        /// </summary>
        private EventDelegate.Callback _onClosed;

        public void Show(Dictionary<int, List<string>> shopItemIds, EventDelegate.Callback onClosed)
        {
            _onClosed = onClosed;

            _furnituresRoot.SetActive(false);
            // Every child is hidden first so cards left over from a longer earlier list stay
            // hidden; only cards reached in this pass are reactivated.
            SetActiveShopItemItems(false);

            int i = 0;
            foreach (int shopId in shopItemIds.Keys)
            {
                foreach (string itemID in shopItemIds[shopId])
                {
                    var item = GetShopItemListItem(i);
                    // Cards go left to right from x = 0; with a card width of 200, the third card
                    // (i = 2) sits at x = 400.
                    item.transform.localPosition = new Vector3(i * item.GetComponent<UnlockItemCardUI>().Width, 0, 0);
                    item.GetComponent<UnlockItemCardUI>().Initialize(shopId, itemID);
                    item.SetActive(true);

                    ++i;
                }
            }

            // Strip width is the card count times the prefab's card width: 4 cards of width 200
            // give 800, and an empty dictionary gives 0.
            _shopItemListRoot.GetComponent<UIWidget>().width = i * _shopItemListItemPrefab.GetComponent<UnlockItemCardUI>().Width;

            // With 5 or fewer cards the strip moves left from the scroll view's absolute x by half
            // its total width: scroll x = -300 and 4 cards of width 200 give 300 - 400 = -100.
            // Longer lists keep their current x.
            if (i <= 5)
            {
                Vector3 position = _shopItemListRoot.transform.localPosition;
                var scrollPosition = _shopItemScrollView.transform.localPosition;
                position.x = Mathf.Abs(scrollPosition.x) - i * _shopItemListItemPrefab.GetComponent<UnlockItemCardUI>().Width * 0.5f;
                _shopItemListRoot.transform.localPosition = position;
            }

            // The collider's center sits at half the strip width so it spans cards starting at x =
            // 0 and running rightward.
            var collider = _shopItemListRoot.GetComponent<BoxCollider>();
            collider.size = _shopItemListRoot.GetComponent<UIWidget>().localSize;
            collider.center = new Vector3(collider.size.x * 0.5f, 0, 0);

            _shopItemsRoot.SetActive(true);
            gameObject.SetActive(true);
            ActiveAnimation.Play(_anim, AnimationOrTween.Direction.Forward);
        }

        public void Show(List<GameFurnitureData> furnitures, EventDelegate.Callback onClosed)
        {
            _onClosed = onClosed;

            _shopItemsRoot.SetActive(false);
            SetActiveFurnitureItems(false);

            int i = 0;
            foreach (GameFurnitureData data in furnitures)
            {
                var item = GetFurnitureListItem(i);
                // Furniture cards are spaced by each card's own widget width, while the strip
                // width below uses the prefab's width.
                item.transform.localPosition = new Vector3(i * item.GetComponent<UIWidget>().width, 0, 0);
                item.GetComponent<ShopFurnitureItem>().ChangeDisplay(data, 0);
                item.SetActive(true);

                ++i;
            }

            _furnituresListRoot.GetComponent<UIWidget>().width = i * _furnituresListItemPrefab.GetComponent<UIWidget>().width;

            if (i <= 5)
            {
                Vector3 position = _furnituresListRoot.transform.localPosition;
                var scrollPosition = _furnitureScrollView.transform.localPosition;
                position.x = Mathf.Abs(scrollPosition.x) - i * _furnituresListItemPrefab.GetComponent<UIWidget>().width * 0.5f;
                _furnituresListRoot.transform.localPosition = position;
            }

            var collider = _furnituresListRoot.GetComponent<BoxCollider>();
            collider.size = _furnituresListRoot.GetComponent<UIWidget>().localSize;
            collider.center = new Vector3(collider.size.x * 0.5f, 0, 0);

            _furnituresRoot.SetActive(true);
            gameObject.SetActive(true);
            ActiveAnimation.Play(_anim, AnimationOrTween.Direction.Forward);
        }

        public void OnNextButtonClicked()
        {
            gameObject.SetActive(false);
            UtilGeneral.ExecuteCallback(ref _onClosed);
        }

        private GameObject GetFurnitureListItem(int index)
        {
            // Child 0 of the root is never handed out: slot index maps to child index + 1. With 3
            // children, indices 0 and 1 reuse children 1 and 2, and index 2 instantiates a new
            // card under the root.
            if (index >= _furnituresListRoot.childCount - 1)
            {
                return UtilGeneral.InstantiateObject(_furnituresListItemPrefab, _furnituresListRoot);
            }

            return _furnituresListRoot.GetChild(index + 1).gameObject;
        }

        private void SetActiveFurnitureItems(bool isActive)
        {
            foreach (Transform card in _furnituresListRoot)
                card.gameObject.SetActive(isActive);
        }

        private GameObject GetShopItemListItem(int index)
        {
            if (index >= _shopItemListRoot.childCount - 1)
            {
                return UtilGeneral.InstantiateObject(_shopItemListItemPrefab, _shopItemListRoot);
            }

            return _shopItemListRoot.GetChild(index + 1).gameObject;
        }

        private void SetActiveShopItemItems(bool isActive)
        {
            foreach (Transform card in _shopItemListRoot)
                card.gameObject.SetActive(isActive);
        }
    }
}
