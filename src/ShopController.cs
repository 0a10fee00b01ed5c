/*
 * Runs the pellano furnishing shop. It handles buying furniture, rooms and paints, moving
 * furniture to and from storage, selling furniture, destroying rooms, expanding the pellano, and
 * returning to play mode. Each buy method checks Gems or GCash against the catalog cost. A private
 * completion method then charges the player, updates the saved pellano data in SelfUserData and
 * refreshes the scene and UI. One second later it switches to edit mode and reopens the shop.
 * Selling and destroying wait for a confirmation pop-up whose callback does the work.
 * IsWaitingShopShow blocks Close while a purchase is finishing, and _isRoomChanged collects room
 * edits so Close rescans pathfinding once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class ShopController : MonoBehaviour {
        /// <summary>
        /// The {0} slot receives the floored sell price computed in SellFurniture.
        /// </summary>
        const string ItemSaleInfoFormat = "Do you want to sell this furniture for {0} GCash?";
        /// <summary>
        /// Has no placeholder, so the string.Format call in DestroyRoom returns this text
        /// unchanged.
        /// </summary>
        const string RoomDestroyInfoFormat = "Do you want to destroy this room? This cannot be undone.";

        public FurnitureContainer FurContainer;
        public PellanoModel GHModel;
        public PellanoController GHController;
        public PellanoCamera GHCamera;
        public GameObject ShopFooter;
        public ShopFurnitureContainer ShopContainer;
        public FurnishObjectEditorContainer FurnishObjectContainer;
        public RoomObjectEditorContainer RoomObjectContainer;
        public GHShopNotify NotifyBuy;
        public GHShopNotify NotifySell;

        [SerializeField] private ButtonTELVILIO _editRoomButton;
        [SerializeField] private ButtonTELVILIO _expandGHButton;
        [SerializeField] private ButtonTELVILIO _exitButton;
        [SerializeField] private ButtonTELVILIO _matchBuffInfoButton;

        /// <summary>
        /// Set when a room is bought, updated or destroyed. Close reads and resets it, and runs the
        /// Astar scan only when it was set.
        /// </summary>
        private bool _isRoomChanged = false;
        /// <summary>
        /// Cached by RefreshMatchBuffButton. ShowMatchBuffTooltip reads this cache, so the tooltip
        /// shows totals as of the last refresh.
        /// </summary>
        private PlayerAttribute _furnitureAttr;
        
        /// <summary>
        /// Set true at the start of every buy. It goes false on a failed balance check, or in the
        /// delayed step that ends a successful purchase. Close returns at once while it is true.
        /// </summary>
        public bool IsWaitingShopShow { get; private set; }
        public ButtonTELVILIO TabFurniture;
        /// <summary>
        /// Written by each buy method from the catalog data. The matching completion method and its
        /// delayed step read it to choose between Gems and GCash. Because it is shared, it holds
        /// only the most recent purchase's flag.
        /// </summary>
        private bool _isPremium = false;

        /// <summary>
        /// Registers ShowMatchBuffTooltip as the OnFinished callback of the match-buff button, so
        /// clicks do nothing until this has run.
        /// </summary>
        public void Initialize() {
            ShopContainer.Initialize();
            EventDelegate.Add(_matchBuffInfoButton.OnFinished, new EventDelegate.Callback(ShowMatchBuffTooltip));
        }

        /// <summary>
        /// Returns false after showing a pop-up, or true after OnBuyFurniture has charged and
        /// placed the item. On success IsWaitingShopShow stays true until the delayed step in
        /// OnBuyFurniture. Example: a premium item costing 50 with 30 Gems shows "Not enough Gems"
        /// and returns false.
        /// </summary>
        public bool BuyFurniture() {
            IsWaitingShopShow = true;

            string furnitureID = FurContainer.FurnitureSelected.FurnitureID;
            GameFurnitureData furnitureData = BaseCollectionSystem<CollectionFurnitures,
                GameFurnitureData>.GetInstance().GetData(furnitureID);
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            _isPremium = furnitureData.IsPremium;

            // Premium items are checked only against Gems and others only against GCash. The test
            // is strictly less-than, so a balance equal to the cost passes.
            if(_isPremium && charData.Gems < furnitureData.Cost) {
                GeneralPopUpConfirmation.ShowInformation("Not enough Gems", "You don't have enough gems to buy furniture.");
                IsWaitingShopShow = false;
                return false;
            }

            if(!_isPremium && charData.GCash < furnitureData.Cost) {
                GeneralPopUpConfirmation.ShowInformation("Not enough GCash", "You don't have enough GCash to buy furniture.");
                IsWaitingShopShow = false;
                return false;
            }

            OnBuyFurniture();
            // The funnel counter is logged only after a successful purchase.
            AnalyticManager.LogFunnelProgressCounter("funnel_ghfurniture", 1);
            return true;
        }

        /// <summary>
        /// Same check-then-complete pattern as BuyFurniture, applied to the room selected in
        /// RoomContainer and its catalog entry.
        /// </summary>
        public bool BuyRoom() {
            IsWaitingShopShow = true;

            string roomID = GHController.RoomContainer.RoomSelected.Data.RoomID;
            GamePellanoRoomData roomData = BaseCollectionSystem<CollectionPellanoRooms, GamePellanoRoomData>.GetInstance().GetData(roomID);
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            _isPremium = roomData.IsPremium;

            if (_isPremium && charData.Gems < roomData.Cost) {
                GeneralPopUpConfirmation.ShowInformation("Not enough Gems", "You don't have enough gems to buy this room.");
                IsWaitingShopShow = false;
                return false;
            }

            if (!_isPremium && charData.GCash < roomData.Cost) {
                GeneralPopUpConfirmation.ShowInformation("Not enough GCash", "You don't have enough GCash to buy this room.");
                IsWaitingShopShow = false;
                return false;
            }

            OnBuyRoomComplete();
            return true;
        }

        /// <summary>
        /// Has no return value. Callers learn the outcome only from IsWaitingShopShow and the
        /// pop-up.
        /// </summary>
        public void BuyPaints() {
            IsWaitingShopShow = true;

            GameFurnitureData paintsData = GHController.RoomContainer.PaintSelected;
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            _isPremium = GHController.RoomContainer.PaintSelected.IsPremium;

            if (_isPremium && charData.Gems < paintsData.Cost) {
                // Only the Floor type gets the floor-tile wording; every other paint type is
                // reported as wallpaper.
                if (paintsData.Type == (uint)ConstFurniture.Types.Floor)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not enough Gems", "You don't have enough gems to buy this floor tile.");
                }
                else
                {
                    GeneralPopUpConfirmation.ShowInformation("Not enough Gems", "You don't have enough gems to buy this wallpaper.");
                }
                IsWaitingShopShow = false;
                return;
            }

            if (!_isPremium && charData.GCash < paintsData.Cost) {
                if (paintsData.Type == (uint)ConstFurniture.Types.Floor)
                {
                    GeneralPopUpConfirmation.ShowInformation("Not enough GCash", "You don't have enough GCash to buy this floor tile.");
                }
                else
                {
                    GeneralPopUpConfirmation.ShowInformation("Not enough GCash", "You don't have enough GCcash to buy this wallpaper.");
                }

                IsWaitingShopShow = false;
                return;
            }                            

            OnBuyPaintsComplete();
        }

        /// <summary>
        /// Finishes like a purchase but without any charge. The selected model is given an unplaced
        /// owned ID for the same furniture ID before OnTakeFurnitureComplete places it.
        /// </summary>
        public void TakeFurnitureFromStorage() {
            string furnitureID = FurContainer.FurnitureSelected.FurnitureID;
            UpdateDataModelFurniture(furnitureID, FurContainer.FurnitureSelected);
            OnTakeFurnitureComplete();            
        }

        /// <summary>
        /// GetUnPlacedFurniture returns the owned ID of an unplaced entry for this furniture ID. If
        /// it returns null or empty, the model keeps its OwnedID and nothing is saved. Otherwise
        /// the model takes that ID and its view state is written to that saved entry.
        /// </summary>
        void UpdateDataModelFurniture(string furID, FurnitureModel furModel) {
            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            string ownedID = ghSet.GetUnPlacedFurniture(furID);
            if(!string.IsNullOrEmpty(ownedID)) {
                furModel.OwnedID = ownedID;
                ghSet.SetDataFromView(ownedID, furModel);
            }
        }

        /// <summary>
        /// Saves the moved furniture's current view state under its existing owned ID. The member
        /// is notified of the removal first.
        /// </summary>
        public void UpdatePlacedFurniture()
        {
            FurnitureModel furModel = FurContainer.FurnitureSelected;
            string ownedID = furModel.OwnedID;

            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            GHController.Member.NotifyRemoveFurniture(ownedID);

            ghSet.SetDataFromView(ownedID, furModel);
            OnUpdateFurnitureComplete();
        }

        /// <summary>
        /// Passes false to AddRoomToBase, while a fresh purchase in OnBuyRoomComplete passes true.
        /// </summary>
        public void UpdateRoom() {
            RoomModel roomModel = GHController.RoomContainer.RoomSelected;
            GHController.RoomContainer.AddRoomToBase(roomModel, false);
            OnUpdateRoomComplete();
        }

        /// <summary>
        /// Only shows the confirmation; the sale itself happens in OnConfirmSell. If the owned ID
        /// is not in the saved list, error #9002 is shown and no pop-up appears.
        /// </summary>
        public void SellFurniture() {
            string ownedID = FurContainer.FurnitureSelected.OwnedID;
            string furnitureID = FurContainer.FurnitureSelected.FurnitureID;
            // Selling needs the furniture to exist in the saved pellano list; without it the ID
            // lookup in OnSellFurnitureComplete would throw.
            if(!SelfUserData.GetInstance().UserPellano.FurnitureList.ContainsKey(ownedID)) {
                MainLoader.ShowPopupError("#9002");
                return;
            }

            GameFurnitureData furnitureModel = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance().GetData(furnitureID);
            // The price is floored after scaling. Example: cost 75 with a multiplier of 0.3 gives
            // 22.5, shown as 22. OnSellFurnitureComplete repeats the same formula.
            string infomation = string.Format(ItemSaleInfoFormat, Mathf.FloorToInt(furnitureModel.Cost * BaseInstanceSystem<SystemStatic>.GetInstance().General.FurnitureSellMultiplier));
            GeneralPopUpConfirmation.ShowConfirmation("Sell Item", infomation, "Sell", "Close", OnConfirmSell, null);
        }

        /// <summary>
        /// Only asks for confirmation. OnConfirmDestroyRoom does the removal if the player agrees.
        /// </summary>
        public void DestroyRoom() {
            string infomation = string.Format(RoomDestroyInfoFormat, 0);
            GeneralPopUpConfirmation.ShowConfirmation("Destroy Room", infomation, "Destroy", "Close", OnConfirmDestroyRoom, null);
        }

        /// <summary>
        /// Marks the saved entry as unplaced but keeps it, so GetUnPlacedFurniture can hand it back
        /// when the furniture is taken from storage.
        /// </summary>
        public void PutFurnitureToStorage(FurnitureModel furniture) {
            SelfUserData.GetInstance().UserPellano.SetFurniturePlacedData(furniture.OwnedID, false);
            OnPutFurnitureComplete(furniture);
        }

        void OnConfirmSell() {
            OnSellFurnitureComplete();
        }

        void OnConfirmDestroyRoom() {
            OnDestroyRoomComplete();
        }

        /// <summary>
        /// Charges the player and generates a new owned ID, then adds that ID to the saved list.
        /// UpdateDataModelFurniture then may swap the generated ID for whichever unplaced entry
        /// GetUnPlacedFurniture returns for this furniture ID, and writes the view state there.
        /// </summary>
        void OnBuyFurniture() {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            string selectedFurID = FurContainer.FurnitureSelected.FurnitureID;
            // The cost is read from the catalog again. The currency depends on the _isPremium
            // value that BuyFurniture just set.
            int furnitureCost = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance().GetData(selectedFurID).Cost;

            if (_isPremium) {
                charData.ModifyGems(-furnitureCost);
            } else {
                charData.ModifyGCash(-furnitureCost);
            }

            FurnitureModel furModel = FurContainer.FurnitureSelected;
            furModel.OwnedID = furModel.GenerateGID();

            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            ghSet.AddNewFurniture(furModel.OwnedID, selectedFurID);
            UpdateDataModelFurniture(selectedFurID, FurContainer.FurnitureSelected);            
            UtilAchievement.PurchaseFuniture(1);
            // Every purchase counts toward the general achievement. Only Appliance, Decoration and
            // Gadget types also count toward a type-specific one.
            switch ((ConstFurniture.Types)BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance().GetData(selectedFurID).Type) {
                case ConstFurniture.Types.Appliance: UtilAchievement.PurchaseApplianceFuniture(1); break;
                case ConstFurniture.Types.Decoration: UtilAchievement.PurchaseDecorationFurniture(1); break;
                case ConstFurniture.Types.Gadget: UtilAchievement.PurchaseGadgetFurniture(1); break;
            }
            GHModel.FurnitureModelPlaced.Add(furModel);            

            //Adjust Pellano UI            
            AdjustGHShopUI();

            //Notification
            string notification = string.Format("-{0}", furnitureCost);
            // The notice text is the cost with a minus sign (120 becomes "-120"). It is anchored
            // at the new model and passed the premium flag.
            NotifyBuy.Active(notification, furModel.transform, _isPremium);

            //Active clicked object
            furModel.ActiveCollider(true);
            // The spawn animation is told whether the model is wall-mounted.
            furModel.Viewer.PlaySpawnAnim(furModel.PlacementMode == FurnitureModel.PlacementModes.StickOnWall);

            //Finalized
            FurContainer.ClearSelectedFurniture();
            // Runs after the new entry is in the saved data, so the recomputed attribute totals
            // include it.
            this.RefreshMatchBuffButton();

            // The rest runs one second later. Until then IsWaitingShopShow stays true and Close is
            // ignored.
            UtilGeneral.RunWithSecondDelay(1f, () => {
                // MaxLevel trails Level after a purchase that raised the pellano level; the
                // difference is the number of levels gained, e.g. Level 7 and MaxLevel 5 give a
                // milestone pop-up for 2 levels, shown only after EditPellano calls back.
                if(charData.PellaNo.MaxLevel < charData.PellaNo.Level) {
                    int levelupCount = charData.PellaNo.Level - charData.PellaNo.MaxLevel;
                    PellanoRequestHandler.EditPellano(true, () => {
                        PopupPellanoMilestone.ShowPopup(levelupCount, null);
                    });
                }

                // While tutorial 9 is active the close button is left as it is.
                if(!TutorialManager.IsInTutorial(9)) {
                    this.ShowFurnishCloseButton(true);
                }

                GHController.ChangeToEditMode();
                ShopContainer.ShowLast();
                IsWaitingShopShow = false;
            });
        }

        void AdjustGHShopUI() {
            GHController.AdjustGHUI();
            CheckButtonStatus();
        }

        /// <summary>
        /// Saves the room under the selected room's owned ID before charging. It then adds the room
        /// to the base as new, clears the selection and finalizes, all before the delayed return to
        /// edit mode.
        /// </summary>
        void OnBuyRoomComplete() {
            _isRoomChanged = true;
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            UserPellaNoRoomData roomData = GHController.RoomContainer.RoomSelected.Data;
            GamePellanoRoomData gameRoomData = BaseCollectionSystem<CollectionPellanoRooms, GamePellanoRoomData>
                .GetInstance().GetData(roomData.RoomID);

            string ownedID = GHController.RoomContainer.RoomSelected.OwnedID;
            ghSet.RoomList.Add(ownedID, roomData);

            if (_isPremium) {
                charData.ModifyGems(-gameRoomData.Cost);
            } else {
                charData.ModifyGCash(-gameRoomData.Cost);
            }


            //Notification
            string notification = string.Format("-{0}", gameRoomData.Cost);
            NotifyBuy.Active(notification, GHController.RoomContainer.RoomSelected.transform, _isPremium);
            
            // Passes true here because the room is new; UpdateRoom passes false for an existing
            // room.
            GHController.RoomContainer.AddRoomToBase(GHController.RoomContainer.RoomSelected, true);

            //Finalized
            GHController.RoomContainer.ClearSelectedRoom();
            // Called after the selection is cleared, the same order UpdateRoom uses.
            GHController.RoomContainer.FinalizeRooms();
            
            UtilGeneral.RunWithSecondDelay(1f, () => {

                ShowFurnishCloseButton(true);

                GHController.ChangeToEditMode();
                ShopContainer.ShowLast();
                IsWaitingShopShow = false;
            });
        }

        /// <summary>
        /// Charges for every changed room, not just one. Example: a paint costing 40 applied to 3
        /// changed rooms costs 120.
        /// </summary>
        void OnBuyPaintsComplete() {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            // Only the base room's wall and floor IDs are copied into the pellano data here;
            // other rooms carry their paint in their own room data.
            RoomModel baseRoom = GHController.RoomContainer.ChangedRooms.Find(r => r.IsBase);
            if (baseRoom != null)
            {
                NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
                ghSet.BaseRoomWallID = baseRoom.Data.WallID;
                ghSet.BaseRoomFloorID = baseRoom.Data.FloorID;
            }

            int totalCost = GHController.RoomContainer.PaintSelected.Cost * GHController.RoomContainer.ChangedRooms.Count;
            if (_isPremium) {
                charData.ModifyGems(-totalCost);
            } else {
                charData.ModifyGCash(-totalCost);
            }

            // Records the paint's data ID in HomeAdditionalInfo after payment.
            HomeAdditionalInfo.GetInstance().AddNewFloorPaint(GHController.RoomContainer.PaintSelected.DataID);

            //Notification
            string notification = string.Format("-{0}", totalCost);
            // The notice is anchored to the first changed room, so ChangedRooms must hold at least
            // one room.
            NotifyBuy.Active(notification, GHController.RoomContainer.ChangedRooms[0].transform, _isPremium);

            GHController.RoomContainer.ClearSelectedPaint();

            UtilGeneral.RunWithSecondDelay(1f, () => {
                ShowFurnishCloseButton(true);
                GHController.ChangeToEditMode();
                ShopContainer.ShowLast();
                IsWaitingShopShow = false;
            });
        }

        /// <summary>
        /// Public tail of the storage flow. Compared with OnBuyFurniture it skips charging,
        /// achievements, the notice and the close button, and it never touches IsWaitingShopShow.
        /// </summary>
        public void OnTakeFurnitureComplete() {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            FurnitureModel furModel = FurContainer.FurnitureSelected;
            GHModel.FurnitureModelPlaced.Add(furModel);

            //Adjust Pellano UI            
            AdjustGHShopUI();

            //Active clicked object
            furModel.ActiveCollider(true);
            furModel.Viewer.PlaySpawnAnim(furModel.PlacementMode == FurnitureModel.PlacementModes.StickOnWall);

            //Finalized
            FurContainer.ClearSelectedFurniture();
            this.RefreshMatchBuffButton();

            UtilGeneral.RunWithSecondDelay(1f, () => {
                if(charData.PellaNo.MaxLevel < charData.PellaNo.Level) {
                    int levelupCount = charData.PellaNo.Level - charData.PellaNo.MaxLevel;
                    PellanoRequestHandler.EditPellano(true, () => {
                        PopupPellanoMilestone.ShowPopup(levelupCount, null);
                    });
                }

                GHController.ChangeToEditMode();
                ShopContainer.ShowLast();
            });
        }

        /// <summary>
        /// The furniture ID is read from the saved entry, which SellFurniture has confirmed exists.
        /// The refund is computed before the entry is removed, then GCash is credited. Scene,
        /// points and UI are updated after the data change.
        /// </summary>
        void OnSellFurnitureComplete() {
            FurnitureModel furModel = FurContainer.FurnitureSelected;
            string ownedID = furModel.OwnedID;

            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            string furnitureID = ghSet.FurnitureList[ownedID].FurnitureID;

            GameFurnitureData furnitureModel = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance().GetData(furnitureID);
            ConfGeneral confGeneral = BaseInstanceSystem<SystemStatic>.GetInstance().General;
            int sellAmount = Mathf.FloorToInt(confGeneral.FurnitureSellMultiplier * furnitureModel.Cost);

            ghSet.FurnitureList.Remove(ownedID);
            SelfUserData.GetInstance().UserCharData.ModifyGCash(sellAmount);

            GHModel.FurnitureModelPlaced.Remove(furModel);
            GHController.Member.NotifyRemoveFurniture(furModel.FurnitureID);

            GHController.AdjustPoint();
            GHController.VisualUI.AdjustPellanoUI();

            string notification = string.Format("+{0}", sellAmount);
            // The sell notice is anchored to the model's first child, so the model needs at least
            // one child transform.
            NotifySell.Active(notification, furModel.transform.GetChild(0), false);

            // The collider is turned off before the model is handed to DestroyFurniture.
            furModel.ActiveCollider(false);

            // Destroys the selected model before the selection is cleared, because it is passed
            // the selection itself.
            FurContainer.DestroyFurniture(FurContainer.FurnitureSelected);
            FurContainer.ClearSelectedFurniture();
            FurnishObjectContainer.Close();
            this.RefreshMatchBuffButton();
        }

        /// <summary>
        /// Removes the room from the saved list first, then from the base, then destroys its view
        /// and closes the editor. It flags the change so the next Close rescans pathfinding.
        /// </summary>
        void OnDestroyRoomComplete() {
            _isRoomChanged = true;

            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            string ownedID = GHController.RoomContainer.RoomSelected.OwnedID;
            ghSet.RoomList.Remove(ownedID);

            GHController.RoomContainer.RemoveRoomFromBase(GHController.RoomContainer.RoomSelected, false);

            GHController.RoomContainer.DestroySelectedRoom();
            GHController.RoomContainer.ClearSelectedRoom();
            RoomObjectContainer.Close();
        }

        /// <summary>
        /// Scene-side half of PutFurnitureToStorage. The model is removed and destroyed, while its
        /// saved entry stays as unplaced.
        /// </summary>
        void OnPutFurnitureComplete(FurnitureModel furniture) {
            GHModel.FurnitureModelPlaced.Remove(furniture);
            GHController.Member.NotifyRemoveFurniture(furniture.OwnedID);

            GHController.AdjustPoint();
            GHController.VisualUI.AdjustPellanoUI();

            FurContainer.DestroyFurniture(furniture);
            FurContainer.ClearSelectedFurniture();
            FurnishObjectContainer.Close();

            this.RefreshMatchBuffButton();
        }

        void OnUpdateFurnitureComplete() {
            FurnitureModel furModel = FurContainer.FurnitureSelected;

            GHController.Member.NotifyRemoveFurniture(furModel.FurnitureID);
            FurContainer.ClearSelectedFurniture();
        }

        /// <summary>
        /// No pathfinding scan happens here; only the flag is set and Close does the scan.
        /// </summary>
        void OnUpdateRoomComplete() {
            _isRoomChanged = true;
            GHController.RoomContainer.ClearSelectedRoom();
            GHController.RoomContainer.FinalizeRooms();
        }

        #region ShopButton Actions

        /// <summary>
        /// When CameraAngleIdx is -1, the camera is toggled to an angle before the furniture editor
        /// opens.
        /// </summary>
        public void OnEditObjectsButtonClicked() {            
            if (GHController.GHCamera.CameraAngleIdx == -1) {
                GHController.GHCamera.ToggleCameraAngle(false);
            }

            // Hides only the footer; this controller's GameObject stays active.
            HideShop();
            GHController.FurnishController.ShowNoEditor(FurnishController.EditMode.Furniture);
            FurContainer.SetActiveCollider(true);
        }

        /// <summary>
        /// Same camera step as furniture editing, but enables room colliders and opens the room
        /// editor mode.
        /// </summary>
        public void OnEditRoomsButtonClicked() {
            if (GHController.GHCamera.CameraAngleIdx == -1) {
                GHController.GHCamera.ToggleCameraAngle(false);
            }

            HideShop();
            GHController.FurnishController.ShowNoEditor(FurnishController.EditMode.Room);
            GHController.RoomContainer.SetActiveColliders(true);
        }

        #endregion

        /// <summary>
        /// Ignored while a purchase is finishing. Otherwise it cancels any open editor for the
        /// current mode, saves the pellano, rescans pathfinding if rooms changed, backs up the
        /// simulation and switches to play mode, then updates tutorial progress.
        /// </summary>
        public void Close() {
            if (IsWaitingShopShow) {
                return;
            }

            if (GHController.FurnishController.CurrentEditMode == FurnishController.EditMode.Furniture) {
                if (FurnishObjectContainer.gameObject.activeSelf) {
                    FurnishObjectContainer.Cancel();
                }
            }
            else if (GHController.FurnishController.CurrentEditMode == FurnishController.EditMode.Room) {
                if (GHController.FurnishController.RoomEditorObject.gameObject.activeSelf) {
                    GHController.FurnishController.RoomEditorObject.Cancel();
                }
            }
            else if (GHController.FurnishController.CurrentEditMode == FurnishController.EditMode.Floor
                || GHController.FurnishController.CurrentEditMode == FurnishController.EditMode.Wall) {
                if(GHController.FurnishController.PaintEditorObject.gameObject.activeSelf) {
                    GHController.FurnishController.PaintEditorObject.Cancel();
                }
            }            

            // The edit is sent before play mode resumes so the saved pellano matches what the
            // simulation backup captures.
            PellanoRequestHandler.EditPellano(false, null);
            // The flag is reset before scanning, so a burst of room edits costs a single scan.
            if(_isRoomChanged) {
                _isRoomChanged = false;
                GHController.Astar.Scan();
            }

            // The backup is taken after any rescan, so it reflects the current room layout.
            GHController.CreateBackUpSimulation();            
            GHController.ChangeToPlayMode();
            
            TutorialManager.SetTutorialProgress((int)Constants.Tutorial.FurnishCloseFurnish);
            TutorialManager.HandleTutorialUI((int)Constants.Tutorial.FurnishDone);
        }

        public void HideShop() {            
            ShopFooter.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unlike HideShop, this also activates the controller's own GameObject. It then refreshes
        /// button visibility and the match-buff button.
        /// </summary>
        public void ShowShop() {
            gameObject.SetActive(true);
            ShopFooter.gameObject.SetActive(true);
            ShopContainer.Show();

            this.CheckButtonStatus();
            this.RefreshMatchBuffButton();
        }

        /// <summary>
        /// Gates features on the BuildRoom unlock level. Example: with unlock level 5 and MaxLevel
        /// 4, the floor, wall and room tabs and the edit-room button are hidden. At MaxLevel 5 the
        /// edit-room button still needs at least one owned room.
        /// </summary>
        public void CheckButtonStatus() {
            var unlockLevel = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano.FeatureLocked["BuildRoom"].Level;
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;            
            _editRoomButton.gameObject.SetActive(charData.PellaNo.MaxLevel >= unlockLevel && ghSet.RoomList.Count > 0);
            // The expand button appears only below the last expansion level, when the next one is
            // valid for the current max pellano level.
            _expandGHButton.gameObject.SetActive(!ghSet.IsExpansionLevelMax(ghSet.ExpansionLevel) && ghSet.ValidateExpansion(ghSet.ExpansionLevel + 1, charData.PellaNo.MaxLevel));
            // Tabs is indexed by the EditMode enum value, so the tab order must follow that enum.
            ShopContainer.Tabs[(int)FurnishController.EditMode.Floor].gameObject.SetActive(charData.PellaNo.MaxLevel >= unlockLevel);
            ShopContainer.Tabs[(int)FurnishController.EditMode.Wall].gameObject.SetActive(charData.PellaNo.MaxLevel >= unlockLevel);
            ShopContainer.Tabs[(int)FurnishController.EditMode.Room].gameObject.SetActive(charData.PellaNo.MaxLevel >= unlockLevel);
        }

        /// <summary>
        /// Refuses at max expansion. It compares GCash with the cost from the current level to the
        /// next and asks for confirmation only when the player can pay. Nothing is charged until
        /// OnConfirmUpgradePellano.
        /// </summary>
        public void UpgradePellano() {
            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            if (ghSet.IsExpansionLevelMax(ghSet.ExpansionLevel)) {
                GeneralPopUpConfirmation.ShowInformation("Max Level", "Already at maximum expansion level.");
                return;
            }

            int currentGCash = SelfUserData.GetInstance().UserCharData.GCash;
            int cost = SelfUserData.GetInstance().UserPellano.GetExpansionCost(ghSet.ExpansionLevel, ghSet.ExpansionLevel + 1);

            if (currentGCash < cost) {
                // A balance equal to the cost passes, since the test is strictly less-than.
                GeneralPopUpConfirmation.ShowInformation("Not enough GCash", "You need " + cost + "GCash to expand.");
            } else {                
                if (GHController.GHCamera.CameraAngleIdx == -1) {
                    GHController.GHCamera.ToggleCameraAngle(false);
                }

                string infomation = "Expand to a new pellano for " + cost + " GCash? this action cannot be undone.";
                GeneralPopUpConfirmation.ShowConfirmation("Confirm Expand", infomation, "Upgrade", "Cancel", OnConfirmUpgradePellano, null);
            }
        }

        /// <summary>
        /// Charges before ExpandPellano. CheckButtonStatus then re-evaluates the expand button for
        /// the new expansion level.
        /// </summary>
        public void OnConfirmUpgradePellano() {
            int currentLevel = SelfUserData.GetInstance().UserPellano.ExpansionLevel;
            // The cost is read again at confirmation instead of being kept from UpgradePellano;
            // both use the same levels, so it is the amount the player was shown.
            int cost = SelfUserData.GetInstance().UserPellano.GetExpansionCost(currentLevel, currentLevel + 1);
            SelfUserData.GetInstance().UserCharData.ModifyGCash(-cost);
            GHController.ExpandPellano();

            this.CheckButtonStatus();
        }

        public void ShowFurnishCloseButton(bool status) {
            _exitButton.gameObject.SetActive(status);
        }

        /// <summary>
        /// Builds one line per nonzero attribute in AttributeTypeList order and drops the final
        /// newline. When no attribute is nonzero the fallback text is shown. Example: two nonzero
        /// attributes give two lines of "Name +value".
        /// </summary>
        public void ShowMatchBuffTooltip() {
            const string TITLE = "Bonus Stats From Object";
            string info = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach(string attrName in ConstAttribute.AttributeTypeList) {
                int value = _furnitureAttr[attrName];
                if(value == 0) {
                    continue;
                }

                sb.AppendFormat("{0} +{1}\n", ConstAttribute.GetAttrName(attrName), _furnitureAttr[attrName]);
            }

            if(sb.Length == 0) {
                info = "Don't have bonus stats.";
            } else {
                sb.Remove(sb.Length - 1, 1); //remove last \n
                info = sb.ToString();
            }

            Tooltip.ShowTooltip(TITLE, info);
        }

        /// <summary>
        /// Recomputes attribute totals from the saved pellano data and caches them for the tooltip.
        /// The button shows only when some total is nonzero.
        /// </summary>
        private void RefreshMatchBuffButton() {
            NewUserPellano ghSet = SelfUserData.GetInstance().UserPellano;
            _furnitureAttr = ghSet.GetTotalFurnitureAttr();
            _matchBuffInfoButton.gameObject.SetActive(!_furnitureAttr.IsAttributeZero());
        }
    }
}
