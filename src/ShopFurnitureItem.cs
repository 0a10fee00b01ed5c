/*
 * Renders one pooled shop tile in two modes. ChangeDisplay fills the name, image, price, stored
 * count and a property line from room or furniture data. ChangeLockedDisplay hides that content,
 * shows a lock with the name and unlock level, and disables the button. Update records the tile's
 * ID as revealed once the tile is visible and unlocked, and a click forwards the ID to the owning
 * container.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ShopFurnitureItem : MonoBehaviour
    {
        // Number constants
        private const float _addedResourcePosition = 27f;

        // String constants
        private const string PropertyTypeNone = "DECORATIVE";
        /// <summary>
        /// These strings fill the property label, and the buff text has a line break so it spans
        /// two lines.
        /// </summary>
        private const string PropertyTypeProduce = "PRODUCE";
        private const string PropertyTypeBuff = "MATCH\nBUFF";

        public string DataID { get; private set; }
        public ShopFurnitureContainer Container;

        public UITexture ItemTexture;
        public GameObject ContentObject;
        public GameObject[] Resources;
        public UILabel ResourcePropertyTypeLabel;
        public UILabel ResourceValueLabel;
        public GameObject NewLabel;
        public UILabel InInventoryCountLabel;
        public ShopPriceNormal Price;
        public UILabel ItemName;
        public UILabel PellanoPoint;
        public ButtonTELVILIO ButtonAction;
        public GameObject LockObject;
        public UILabel LockNameLabel;
        public UILabel LockLevelLabel;

        private bool _checkRevealed = false;
        private UIWidget _widget;

        void Awake()
        {
            // The widget is cached once because Update reads its visibility every frame.
            _widget = GetComponent<UIWidget>();
        }

        void Update()
        {
            // This runs at most once per ChangeDisplay, since the flag is cleared there and set
            // here. A tile whose lock object is missing or active is never recorded.
            if (this.DataID != string.Empty && !this._checkRevealed && _widget.isVisible)
            {
                if (LockObject != null)
                {
                    if (!this.LockObject.activeInHierarchy)
                    {
                        HomeScreen screen = BaseExtendScreen<HomeScreen>.GetInstance();
                        screen.Controller.RevealedFurnishItem.Add(this.DataID);
                        this._checkRevealed = true;
                    }
                }
            }
        }

        public void ChangeDisplay(GamePellanoRoomData data)
        {
            this.ButtonAction.isEnabled = true;
            // Clearing the flag lets Update report the new ID, and DataID is also what a click
            // later passes to the container.
            this._checkRevealed = false;
            this.DataID = data.DataID;

            this.ContentObject.SetActive(true);
            this.LockObject.SetActive(false);

            this.ItemName.text = data.Name;
            UtilImage.SetFurniture(this.ItemTexture, data.RoomID);
            this.PellanoPoint.gameObject.SetActive(false);

            // Passing two nulls leaves the DECORATIVE label with an empty value and every resource
            // icon hidden.
            this.AdjustProperties(null, null);

            // The New label shows until this ID is revealed under the "ShopRevealedFurniture" key
            // in persisted user data.
            this.NewLabel.SetActive(!SystemPersistence.GetInstance().User.RevealedItem.IsItemRevealed(
                "ShopRevealedFurniture", this.DataID));

            this.ItemName.text = data.Name;
            this.Price.gameObject.SetActive(true);
            // Premium items are priced in gems and all others in GCash.
            this.Price.ChangeDisplay(data.Cost, (data.IsPremium) ? EnumCurrency.Gems : EnumCurrency.GCash);

            this.InInventoryCountLabel.transform.parent.gameObject.SetActive(false);
        }

        public void ChangeDisplay(GameFurnitureData data, int storedCount)
        {
            this.ButtonAction.isEnabled = true;
            this._checkRevealed = false;
            this.DataID = data.DataID;

            this.ContentObject.SetActive(true);
            this.LockObject.SetActive(false);

            this.ItemName.text = data.Name;
            this.PellanoPoint.gameObject.SetActive(!(data.Type == (int)ConstFurniture.Types.Floor) && !(data.Type == (int)ConstFurniture.Types.Wallpaper));
            this.PellanoPoint.text = string.Format("+{0} Pts", data.PellanoPoint);
            UtilImage.SetFurniture(this.ItemTexture, data.FurnitureID);

            // Items already in storage never show the New label.
            if (storedCount <= 0)
            {
                bool isAlreadyShown =
                    SystemPersistence.GetInstance().User.RevealedItem.IsItemRevealed("ShopRevealedFurniture", this.DataID);

                this.NewLabel.SetActive(!isAlreadyShown);
            }
            else
            {
                this.NewLabel.SetActive(false);
            }

            this.InInventoryCountLabel.transform.parent.gameObject.SetActive(storedCount > 0);
            this.InInventoryCountLabel.text = string.Format("x{0}", storedCount);

            // walls and floor is a special case
            if (data.Type == (int)ConstFurniture.Types.Floor || data.Type == (int)ConstFurniture.Types.Wallpaper)
            {
                // Floor and wallpaper always show a price, since the shop passes them a stored
                // count of 0. Other items show a price only when none are stored, and show the
                // count otherwise.
                this.Price.gameObject.SetActive(true);
                this.Price.ChangeDisplay(data.Cost, (data.IsPremium) ? EnumCurrency.Gems : EnumCurrency.GCash);
            }
            else if (storedCount <= 0)
            {
                this.Price.gameObject.SetActive(true);
                this.Price.ChangeDisplay(data.Cost, (data.IsPremium) ? EnumCurrency.Gems : EnumCurrency.GCash);
            }
            else
            {
                this.Price.gameObject.SetActive(false);
                this.InInventoryCountLabel.text = string.Format("x{0}", storedCount);
            }

            this.AdjustProperties(data.Resources, data.BonusAttr);
        }

        public void ChangeLockedDisplay(string itemName, int unlockLevel)
        {
            // Only the button and visibility change here. DataID and the revealed flag keep their
            // earlier values, and the active lock object keeps Update from recording the item.
            this.ButtonAction.isEnabled = false;

            this.ContentObject.SetActive(false);
            this.LockObject.SetActive(true);

            this.LockNameLabel.text = itemName;
            this.LockLevelLabel.text = UtilTextFormat.FormatNumber(unlockLevel);
        }

        public void ClickedShopBuyFurniture()
        {
            // The container decides what the click does from its own current filter, not from this
            // tile's data type.
            this.Container.OnClickedShopItem(this.DataID);
        }

        private void AdjustProperties(GameFurnitureData.FurnitureResource resources, PlayerAttribute attributes)
        {
            // set as none by default
            this.ResourcePropertyTypeLabel.text = PropertyTypeNone;

            this.ResourceValueLabel.text = string.Empty;

            // Resource icons are indexed by ConstFurniture's resource order (StaminaInt to CoinInt).
            for (int x = 0; x < this.Resources.Length; x++)
                this.Resources[x].SetActive(false);

            // The first non-zero resource wins and returns at once, so furniture that produces
            // anything never shows a buff. Resources needs at least ConstFurniture.ResourceNumber
            // entries, because x indexes both.
            if (resources != null)
            {
                for (int x = 0; x < ConstFurniture.ResourceNumber; x++)
                {
                    if (resources[x] != 0)
                    {
                        this.ResourcePropertyTypeLabel.text = PropertyTypeProduce;

                        this.Resources[x].SetActive(true);
                        this.ResourceValueLabel.gameObject.SetActive(true);
                        this.ResourceValueLabel.text = resources[x].ToString();
                        return;
                    }
                }
            }

            if (attributes != null)
            {
                // Each non-zero attribute overwrites the label and value, so if the second and
                // fourth listed attributes are non-zero, the fourth one is displayed.
                for (int x = 0; x < ConstAttribute.AttributeTypeList.Length; x++)
                {
                    if (attributes[ConstAttribute.AttributeTypeList[x]] != 0)
                    {
                        this.ResourcePropertyTypeLabel.text = PropertyTypeBuff;
                        this.ResourceValueLabel.gameObject.SetActive(true);
                        this.ResourceValueLabel.text = string.Format("{0} +{1}",
                            ConstAttribute.GetAttrName(ConstAttribute.AttributeTypeList[x]),
                            attributes[ConstAttribute.AttributeTypeList[x]]);
                    }
                }
            }
        }
    }
}
