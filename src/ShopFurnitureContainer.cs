/*
 * Runs the furniture shop's horizontal item strip. Initialize builds a pool of item tiles and
 * sorts the furniture and room collections by unlock level. Each filter tab then calls Show, which
 * fills tiles from the pool in order, grows the pool when needed, hides the leftovers and resizes
 * the scroll container. Clicking a tile returns to OnClickedShopItem, which, depending on the
 * current filter, spawns a room, applies a paint or spawns furniture, and then hides the shop.
 * SaveLastShown and ShowLast together restore the last tab and scroll position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    public class ShopFurnitureContainer : MonoBehaviour
    {
        /// <summary>
        /// Layout values are in UI units. Each tile takes ItemWidth plus PerItemSpace, and the
        /// container never gets narrower than MinContainerWidth.
        /// </summary>
        private const int MinContainerWidth = 1285;
        private const int ItemWidth = 218;
        private const int PerItemSpace = 5;
        private const int ContainerOffset = -352;

        public FurnitureContainer FurnitureContainer;
        public RoomContainer RoomContainer;
        public ShopController ShopController;
        public ShopFurnitureItem Item;
        public UIWidget Container;
        public UIWidget ItemWidget;
        public UIScrollView ScrollView;
        public GameObject EmptyLabel;
        public GameObject Scrollbar;
        public BlockToggleVisual[] Tabs;

        /// <summary>
        /// _currentFilter holds a ConstFurniture.Types value cast to int and also serves as the
        /// index into Tabs. _lastTabIdx and the two scroll fields hold what SaveLastShown records
        /// for ShowLast.
        /// </summary>
        private int _currentFilter;
        private List<GameFurnitureData> _orderedFurnitureData;
        private List<GamePellanoRoomData> _orderedRoomData;
        private int _lastTabIdx;
        private float _scrollviewLastPosX;
        private float _scrollviewLastOffsetX;

        public List<ShopFurnitureItem> ShopItemList { get; set; }

        public void Initialize()
        {
            // Initialize must run before any Show call, because the pool and both ordered lists
            // are created only here.
            this._currentFilter = (int)ConstFurniture.Types.Gadget;
            this._lastTabIdx = this._currentFilter;

            // The scene's template Item is pool entry 0 and ten clones follow, so the pool starts
            // with eleven hidden tiles.
            this.ShopItemList = new List<ShopFurnitureItem>();
            this.ShopItemList.Add(this.Item);

            for (int i = 0; i < 10; i++)
            {
                this.GetNewShopItem();
            }

            foreach (ShopFurnitureItem item in this.ShopItemList)
            {
                item.gameObject.SetActive(false);
            }

            // OrderBy is a stable sort, so sorting by ID and then by LevelUnlock gives level order
            // with ties kept in ID order. Show relies on this order to find the next unlock level.
            this._orderedFurnitureData = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>
                .GetInstance().OrderBy(o => o.FurnitureID).OrderBy(o => o.LevelUnlock).ToList();

            this._orderedRoomData = BaseCollectionSystem<CollectionPellanoRooms, GamePellanoRoomData>
                .GetInstance().OrderBy(o => o.RoomID).OrderBy(o => o.LevelUnlock).ToList();
        }

        public void OnClickedShopItem(string dataID)
        {
            // The tab and scroll position are saved before acting so ShowLast can bring the shop
            // back to the same place after it is hidden.
            this.SaveLastShown(_currentFilter);

            if (_currentFilter == (int)ConstFurniture.Types.Room)
            {
                GamePellanoRoomData data = BaseCollectionSystem<
                    CollectionPellanoRooms, GamePellanoRoomData>.GetInstance().GetData(dataID);

                RoomModel room = RoomContainer.SpawnRoom(new UserPellaNoRoomData(data), false);
                room.ChangeWallVisibility(ShopController.GHCamera.CameraAngleIdx);
                // The owned id is "RM" plus the absolute instance id of the spawned object, which
                // gives the room an id before it is selected as a purchase.
                room.OwnedID = "RM" + Mathf.Abs(room.gameObject.GetInstanceID()).ToString();

                RoomContainer.SelectRoom(room, FurnishController.EditSource.Buy);

                ShopController.HideShop();
            }
            else if (_currentFilter == (int)ConstFurniture.Types.Floor ||
                _currentFilter == (int)ConstFurniture.Types.Wallpaper)
            {
                // Floors and wallpapers are not spawned as objects; their data goes to SelectPaint
                // instead.
                GameFurnitureData data = this._orderedFurnitureData.Find(f => f.FurnitureID == dataID);

                RoomContainer.SelectPaint(data);

                ShopController.HideShop();
            }
            else
            {
                FurnitureModel furniture = FurnitureContainer.SpawnNewFurniture(dataID).Model;
                // Unlike rooms, furniture uses the raw instance id as its owned id, with no prefix
                // and a possible minus sign.
                furniture.OwnedID = furniture.gameObject.GetInstanceID().ToString();
                PellanoCamera ghCamera = ShopController.GHController.GHCamera;

                // set furniture on center of screen (X,Z axis) in its "parent grid" with height equal to current cursor height
                Vector3 cameraPos = ghCamera.transform.parent.position;
                cameraPos.y = ghCamera.Cursor.position.y;
                ghCamera.Cursor.position = cameraPos;

                furniture.PositionValue = ghCamera.Cursor.localPosition;

                // If any copy of this ID is in storage, placing it counts as taking from storage;
                // if none is stored, it counts as a purchase.
                FurnishController.EditSource source = (SelfUserData.GetInstance().UserPellano.StorageCount(dataID) <= 0) ? FurnishController.EditSource.Buy : FurnishController.EditSource.FromStorage;
                FurnitureContainer.SelectFurniture(furniture, source);
                ShopController.HideShop();
            }
        }

        // methods called from UI callback
        public void FilterAppliance()
        {
            // Every filter except floor and wallpaper leaves the MENU camera angle before showing,
            // while those two switch into it instead.
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Appliance);
        }

        public void FilterDecoration()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Decoration);
        }

        public void FilterFurniture()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Furniture);
        }

        public void FilterGadget()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Gadget);
        }

        public void FilterOffice()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Office);
        }

        public void FilterStorage()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Stored);
        }

        public void FilterRoom()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx == ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(false);
            }
            this.Show((int)ConstFurniture.Types.Room);
        }

        public void FilterFloor()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx != ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(true);
            }
            this.Show((int)ConstFurniture.Types.Floor);
        }

        public void FilterWallpaper()
        {
            if (FurnitureContainer.GHController.GHCamera.CameraAngleIdx != ConstCameraAngleIndex.MENU)
            {
                FurnitureContainer.GHController.GHCamera.ToggleCameraAngle(true);
            }
            this.Show((int)ConstFurniture.Types.Wallpaper);
        }

        public void Show()
        {
            this.Show(_currentFilter);
            // Tabs is indexed by the filter constant, so tab order must match ConstFurniture.Types
            // values.
            this.Tabs[_currentFilter].Select();
        }

        public void ShowLast()
        {
            // Show resets the scroll view through ChangeContainerWidth, so the saved X position
            // and clip offset must be written back after it, not before.
            this.Show(this._lastTabIdx);
            this.Tabs[_lastTabIdx].Select();
            Vector3 tempScrollViewPos = ScrollView.transform.position;
            tempScrollViewPos.x = _scrollviewLastPosX;
            ScrollView.transform.position = tempScrollViewPos;
            Vector2 tempScrollViewClipOffset = ScrollView.GetComponent<UIPanel>().clipOffset;
            tempScrollViewClipOffset.x = _scrollviewLastOffsetX;
            ScrollView.GetComponent<UIPanel>().clipOffset = tempScrollViewClipOffset;
        }

        public void Show(int filterIndex)
        {
            // Storage and rooms don't come from the furniture collection, so they take their own
            // paths and skip the level logic below.
            _currentFilter = filterIndex;
            // ======== SPECIAL FUNCTION (NOT FROM BASE COLLECTION) ========
            if (_currentFilter == (int)ConstFurniture.Types.Stored)
            {
                this.ShowStorageOnly();
                return;
            }

            if (_currentFilter == (int)ConstFurniture.Types.Room)
            {
                this.ShowPellanoRooms();
                return;
            }

            // build container based on current max level (get last level indicator)           
            int maxGHLevel = SelfUserData.GetInstance().UserCharData.PellaNo.MaxLevel;
            int maxDisplayLevel = 0;
            int countItem = 0;

            ConfPellano configPellanoSystem = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano;
            int wallFloorBuildLevel = 0;
            // Without a BuildRoom entry the build level stays 0 and never raises a floor or
            // wallpaper unlock level.
            if (configPellanoSystem.FeatureLocked.ContainsKey("BuildRoom"))
            {
                wallFloorBuildLevel = configPellanoSystem.FeatureLocked["BuildRoom"].Level;
            }

            // Because the list is sorted by level, Find returns the lowest unlock level above the
            // player's for this type, or 99 when there is none. For example, player level 7 with
            // the next gadget at level 9 gives a display cap of 9, so level 9 gadgets appear
            // locked and level 10 gadgets are skipped.
            GameFurnitureData next = this._orderedFurnitureData.Find(f => f.Type == filterIndex && f.LevelUnlock > maxGHLevel);
            int maxAvailableLevel = (next == null) ? 99 : next.LevelUnlock;

            maxDisplayLevel = Mathf.Max(maxGHLevel, maxAvailableLevel);

            // get number of furniture displayed dynamically according to resource, build, and level indicator
            foreach (GameFurnitureData data in this._orderedFurnitureData)
            {
                // max level should not be more than through floor/wallpaper build level (if lesser)
                int unlockLevel = 0;
                if (_currentFilter == (int)ConstFurniture.Types.Floor ||
                    _currentFilter == (int)ConstFurniture.Types.Wallpaper)
                {
                    // Floor and wallpaper unlock no earlier than the BuildRoom level. With a build
                    // level of 15, a floor listed at level 3 counts as level 15 and is skipped
                    // whenever the cap is lower.
                    unlockLevel = Mathf.Max(wallFloorBuildLevel, data.LevelUnlock);
                }
                else
                {
                    unlockLevel = data.LevelUnlock;
                }

                // segregate by filter
                if (filterIndex != data.Type) continue;

                // segregate by max pellano level
                if (unlockLevel > maxDisplayLevel) continue;

                // must be buyable
                if (!data.IsPurchasable) continue;

                // get number of the item on storage
                // walls and floor is limited to 1 only
                int storedCount = (_currentFilter == (int)ConstFurniture.Types.Floor || _currentFilter == (int)ConstFurniture.Types.Wallpaper) ? 0 : SelfUserData.GetInstance().UserPellano.StorageCount(data.FurnitureID);

                // Tiles come from the pool by a running count, so matching items fill tiles 0, 1,
                // 2 and onward from left to right.
                ShopFurnitureItem block = this.GetItem(countItem);
                block.gameObject.SetActive(true);

                // A stored copy shows the normal tile even below the unlock level. Otherwise,
                // items above the player's level show as locked with their unlock level.
                if (storedCount > 0 || unlockLevel <= maxGHLevel)
                {
                    block.ChangeDisplay(data, storedCount);
                }
                else if (unlockLevel <= maxDisplayLevel)
                {
                    block.ChangeLockedDisplay(data.Name, unlockLevel);
                }

                countItem++;
            }

            // countItem now equals the number of tiles in use, which sets the width and decides
            // whether the empty label and scrollbar appear.
            this.ChangeContainerWidth(countItem);

            // remaining objects not used will be hidden
            for (; countItem < ShopItemList.Count; countItem++)
            {
                ShopItemList[countItem].gameObject.SetActive(false);
            }
        }

        public void SaveLastShown(int tabIdx)
        {
            this._lastTabIdx = tabIdx;
            // Both the transform X and the panel clip offset X are stored, because ShowLast writes
            // back exactly these two values.
            _scrollviewLastPosX = this.ScrollView.transform.position.x;
            _scrollviewLastOffsetX = this.ScrollView.GetComponent<UIPanel>().clipOffset.x;
        }

        private void ShowStorageOnly()
        {
            NewUserPellano ghData = SelfUserData.GetInstance().UserPellano;
            Dictionary<string, UserFurnitureData> tempFurnitureList = ghData.FurnitureList;
            List<string> checkedIDs = new List<string>();
            int countItem = 0;

            foreach (KeyValuePair<string, UserFurnitureData> keyValuePair in tempFurnitureList)
            {
                UserFurnitureData furniture = keyValuePair.Value;
                // Placed furniture is not offered. checkedIDs stops a FurnitureID from getting a
                // second tile when several entries share it.
                if (furniture.IsPlaced) continue;

                if (checkedIDs.IndexOf(furniture.FurnitureID) >= 0) continue;

                int storedCount = ghData.StorageCount(furniture.FurnitureID);
                if (storedCount > 0)
                {
                    checkedIDs.Add(furniture.FurnitureID);

                    // get data from collection
                    GameFurnitureData data = this._orderedFurnitureData.Find(f => f.FurnitureID == furniture.FurnitureID);

                    ShopFurnitureItem furnitureModel = this.GetItem(countItem);
                    furnitureModel.gameObject.SetActive(true);
                    furnitureModel.ChangeDisplay(data, storedCount);

                    countItem++;
                }
            }

            this.ChangeContainerWidth(countItem);

            // remaining objects not used will be hidden
            for (; countItem < ShopItemList.Count; countItem++)
            {
                ShopItemList[countItem].gameObject.SetActive(false);
            }
        }

        private void ShowPellanoRooms()
        {
            this._currentFilter = (int)ConstFurniture.Types.Room;
            SelfUserCharData userCharData = SelfUserData.GetInstance().UserCharData;

            int maxGHLevel = userCharData.PellaNo.MaxLevel;
            // Rooms show up to ten levels past the player's level, not just the next unlock tier.
            // For example, player level 5 and BuildRoom level 8 make every room count as at least
            // level 8, so those rooms appear locked at 8, and rooms needing more than 15 are
            // skipped.
            int maxDisplayLevel = maxGHLevel + 10;

            ConfPellano configPellanoSystem = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano;
            int wallFloorBuildLevel = 0;
            if (configPellanoSystem.FeatureLocked.ContainsKey("BuildRoom"))
            {
                wallFloorBuildLevel = configPellanoSystem.FeatureLocked["BuildRoom"].Level;
            }

            int countItem = 0;
            foreach (GamePellanoRoomData data in this._orderedRoomData)
            {
                // max level should not be more than through floor/wallpaper build level (if lesser)
                int unlockLevel = Mathf.Max(wallFloorBuildLevel, data.LevelUnlock);

                // segregate by max pellano level
                if (unlockLevel > maxDisplayLevel) continue;

                ShopFurnitureItem block = this.GetItem(countItem);

                if (unlockLevel <= maxGHLevel)
                {
                    block.ChangeDisplay(data);
                }
                else if (unlockLevel <= maxDisplayLevel)
                {
                    block.ChangeLockedDisplay(data.Name, unlockLevel);
                }

                block.gameObject.SetActive(true);
                countItem++;
            }

            this.ChangeContainerWidth(countItem);

            // remaining objects not used will be hidden
            for (; countItem < ShopItemList.Count; countItem++)
            {
                ShopItemList[countItem].gameObject.SetActive(false);
            }
        }

        public ShopFurnitureItem GetItem(string furnitureID)
        {
            // Returns null when no pooled tile currently holds that data ID.
            return ShopItemList.Find(o => string.Equals(o.DataID, furnitureID));
        }

        private ShopFurnitureItem GetNewShopItem()
        {
            ShopFurnitureItem item = UtilGeneral.InstantiateObject<ShopFurnitureItem>(
                                         this.Item.gameObject, this.Container.transform);

            // The position is set before the tile joins the list, so the current list count is the
            // new tile's slot index.
            this.ChangeShopItemPosition(item.transform);

            this.ShopItemList.Add(item);

            return item;
        }

        private void ChangeShopItemPosition(Transform block)
        {
            // Slots are 223 units apart. The first clone, created while only the template is
            // listed, sits at X 223, and the fifth clone sits at 1115.
            float space = this.ShopItemList.Count * (ItemWidth + PerItemSpace);
            Vector3 position = new Vector3(space, 0, 0);
            block.localPosition = position;
        }

        private void ChangeContainerWidth(int index)
        {
            // Width counts 223 per item (218 plus the 5-unit gap), e.g. 10 items give 2230.
            this.Container.width = Mathf.Max(MinContainerWidth, index * (ItemWidth + PerItemSpace));
            bool isEmpty = index == 0;
            this.EmptyLabel.SetActive(isEmpty);
            // An empty result disables scrolling and shows the empty label. The scrollbar appears
            // only above six tiles; for example, seven tiles give a 1561-wide container with a
            // scrollbar.
            this.ScrollView.ResetPosition();
            this.ScrollView.enabled = !isEmpty;

            this.Scrollbar.SetActive(index > 6);
        }

        private ShopFurnitureItem GetItem(int index)
        {
            // Every caller here asks for indices in increasing order from 0, so each request needs
            // at most one new tile, and that tile lands at the requested index.
            if (index >= this.ShopItemList.Count)
            {
                return this.GetNewShopItem();
            }

            return this.ShopItemList[index];
        }
    }
}
