/*
 * Shows every cup of a chosen category in a scrollable grid, under a title that counts cups won
 * against all cups. ShowCupGallery sets up the category buttons with ShowCupByCategory as their
 * callback, then selects the user's own category, or the first button if none matches.
 * ShowCupByCategory sorts the category's cups by name and grows a pool of item views as needed. It
 * then fills one item per cup and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TELVILIO {
    public class PopupCupGallery : SimpleExtendPopup<PopupCupGallery> {

        [Header("Headers")]
        [SerializeField] private UILabel _title;
        [SerializeField] private ButtonCupCategory[] _categoryButtons;

        [Header("Items")]
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private GameObject _prefabItem;

        [Header("Item Positionings")]
        [SerializeField] private Vector2 _itemSize;
        [SerializeField] private Transform _parentItem;
        [SerializeField] private Vector2 _positionFirst;
        [SerializeField] private Vector2 _offset;
        [SerializeField] private int _rowCount;


        /// <summary>
        /// Pool of item views that only grows; items past the current cup count are hidden rather
        /// than destroyed.
        /// </summary>
        private List<BlockCupGalleryItem> _items;
        /// <summary>
        /// Lets the pool survive repeated ShowCupGallery calls on the same instance.
        /// </summary>
        private bool _isInitialized;



        #region General
        public static void ShowPopupGallery(EventDelegate.Callback onClose) {
            var popup = ScreenShowPopup("Prefab UI/Popup Cup Gallery");
            popup.ShowCupGallery(onClose);
        }

        private void Initialize() {
            _items = new List<BlockCupGalleryItem>();
            _isInitialized = true;
        }

        public void ShowCupGallery(EventDelegate.Callback onClose) {
            if (!_isInitialized) {
                Initialize();
            }

            OnClose = onClose;

            string cupCode = SelfUserData.GetInstance().UserCup.CupCode;
            int buttonIndex = -1;

            int totalCollectedCup = UtilCup.GetHistoricalTotalCupWon();
            int totalCup = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().TotalCupCount;
            _title.text = string.Format("CUP GALLERY ({0}/{1})", totalCollectedCup, totalCup);
            for (int i = 0; i < _categoryButtons.Length; i++) {
                _categoryButtons[i].SetupView(false, ShowCupByCategory);
                if (_categoryButtons[i].BindedCategory.Equals(cupCode)) {
                    buttonIndex = i;
                }
            }

            // Falls back to the first button when no category matches the user's cup code.
            buttonIndex = buttonIndex != -1 ? buttonIndex : 0;
            _categoryButtons[buttonIndex].Select();
        }

        private void ShowCupByCategory(string category) {
            List<GameCup> cups = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetCupsByType(category);
            // Sorted by name with string.CompareTo, which orders by the current culture.
            cups.Sort((x, y) => {
                return x.Name.CompareTo(y.Name);
            });

            if (_items.Count < cups.Count) {
                for (int i = _items.Count; i < cups.Count; i++) {
                    BlockCupGalleryItem item = UtilGeneral.InstantiateObject<BlockCupGalleryItem>(_prefabItem, _parentItem);
                    // Fills columns top to bottom. With _rowCount 2, item 3 sits at row 1 and
                    // column 1, so x = first.x + (size.x + offset.x) and y = first.y - (size.y +
                    // offset.y).
                    int row = i % _rowCount;
                    int column = i / _rowCount;
                    float x = _positionFirst.x + column * (_itemSize.x + _offset.x);
                    float y = _positionFirst.y - row * (_itemSize.y + _offset.y);
                    item.transform.localPosition = new Vector2(x, y);
                    _items.Add(item);
                }
            }

            for (int i = 0; i < cups.Count; i++) {
                BlockCupGalleryItem item = _items[i];
                item.gameObject.SetActive(true);
                item.SetupView(cups[i]);
            }

            // Hides the items from cups.Count up to the end of the pool.
            if (cups.Count < _items.Count) {
                int diff = _items.Count - cups.Count;
                for (int i = cups.Count, iMax = cups.Count + diff; i < iMax; i++) {
                    _items[i].gameObject.SetActive(false);
                }
            }

            // Moves the scroll back to its start after the content changes.
            _scrollView.ResetPosition();
        }
        #endregion
    }
}
