/*
 * Drives the panel for placing one room on the pellano, either a room being bought or an existing
 * room being moved. Open records where the room came from, and Confirm, Cancel and Close branch on
 * that, so Open must run before any of them. Door, rotate and per-side expand or shrink requests
 * pass straight to GHController.RoomContainer. RoomScaleButton handles call the expand and shrink
 * methods while they are dragged. Confirm checks placement before buying or updating, and both
 * Confirm and Cancel end in Close when they finish.
 */
using UnityEngine;

namespace TELVILIO
{
  public class RoomObjectEditorContainer : MonoBehaviour
  {
    public PellanoController GHController;
    public UILabel NameLabel;
    public UILabel PriceLabel;
    public Transform[] ExpandButtons;
    public GameObject SelectDoorRoot;
    public UILabel SelectedDoorLabel;

    RoomModel _model;
    /// <summary>
    /// Set by Open; Confirm, Cancel and Close each choose their branch from it.
    /// </summary>
    FurnishController.EditSource _prevSource;

    public void Open(RoomModel model, FurnishController.EditSource source)
    {
      _model = model;
      _prevSource = source;

      NameLabel.text = _model.name;
      // The price is shown only when buying; rooms moved from the pellano already belong to the
      // player.
      PriceLabel.gameObject.SetActive(source == FurnishController.EditSource.Buy);
      if (source == FurnishController.EditSource.Buy)
      {
        GamePellanoRoomData data = CollectionPellanoRooms.GetInstance().GetData(model.Data.RoomID);
        // "N0" gives a whole number with the current culture's group separators, e.g. a cost of
        // 12500 shows as 12,500 in an English culture.
        PriceLabel.text = data.Cost.ToString ("N0");
      }
      gameObject.SetActive(true);

      // SelectedDoorIdx is zero-based, so index 0 is shown as "Door 1".
      SelectedDoorLabel.text = "Door " + (GHController.RoomContainer.SelectedDoorIdx + 1);
    }

    public void SetRoomAnchors(int idx, Transform anchor)
    {
      // idx indexes ExpandButtons; the RoomScaleButton below that entry anchors its parent widget
      // to the given transform.
      RoomScaleButton button = ExpandButtons[idx].GetComponentInChildren<RoomScaleButton>();
      button.SetAnchor(anchor.gameObject);
    }

    public void OnMoveDoorLeftButtonClicked()
    {
      GHController.RoomContainer.MoveSelectedDoor(-1);
    }

    public void OnMoveDoorRightButtonClicked()
    {
      GHController.RoomContainer.MoveSelectedDoor(1);
    }

    public void OnDoorSelectButtonClicked()
    {
      GHController.RoomContainer.ChangeSelectedDoor();
      SelectedDoorLabel.text = "Door " + (GHController.RoomContainer.SelectedDoorIdx + 1);
    }

    public void Confirm()
    {
      if (GHController.RoomContainer.IsSelectedRoomValid)
      {
        // Furniture collided with the room is stored before BuyRoom or UpdateRoom runs; if the
        // purchase fails the method returns and the editor stays open.
        GHController.FurContainer.StoreCollidedFurnitures();
        if (_prevSource == FurnishController.EditSource.Buy)
        {
          bool isSuccess = GHController.ShopController.BuyRoom();
          if (!isSuccess)
            return;
        }
        else
        {
          // The room is fetched before UpdateRoom, then its wallpaper and floor are reapplied from
          // the IDs in its data.
          RoomModel room = GHController.RoomContainer.RoomSelected;
          GHController.ShopController.UpdateRoom();
          room.ChangeWallpaper(room.Data.WallID);
          room.ChangeFloorTile(room.Data.FloorID);
        }
        Close();
      }
      else
      {
        // The placement error enum is cast to an index into RoomPlacementErrorMessages, so the
        // enum order must match the array order.
        string msg = "Cannot place room here because:\n"
            + RoomContainer.RoomPlacementErrorMessages [(int)GHController.RoomContainer.SelectedPlacementError];
        GeneralPopUpConfirmation.ShowInformation("Error", msg);
      }
    }

    public void Rotate()
    {
      GHController.RoomContainer.RotateSelectedRoom();
    }

    public void ExpandTop()
    {
      GHController.RoomContainer.ExpandSelectedRoomTop();
    }

    /// <summary>
    /// Returns the container's result; RoomScaleButton moves its drag origin only when this is
    /// true.
    /// </summary>
    public bool ShrinkTop()
    {
      return GHController.RoomContainer.ShrinkSelectedRoomTop();
    }

    public void ExpandRight()
    {
      GHController.RoomContainer.ExpandSelectedRoomRight();
    }

    public bool ShrinkRight()
    {
      return GHController.RoomContainer.ShrinkSelectedRoomRight();
    }

    public void ExpandBottom()
    {
      GHController.RoomContainer.ExpandSelectedRoomBottom();
    }

    public bool ShrinkBottom()
    {
      return GHController.RoomContainer.ShrinkSelectedRoomBottom();
    }

    public void ExpandLeft()
    {
      GHController.RoomContainer.ExpandSelectedRoomLeft();
    }

    public bool ShrinkLeft()
    {
      return GHController.RoomContainer.ShrinkSelectedRoomLeft();
    }

    public void Cancel()
    {
      // While the shop is waiting to show, Cancel does nothing and the panel stays open.
      if (GHController.ShopController.IsWaitingShopShow)
        return;

      if (_prevSource == FurnishController.EditSource.FromPellano)
      {
        // For a moved room the edit is reverted, the room is added back to the base, then the
        // layout is refreshed and finalized.
        GHController.RoomContainer.RevertSelectedRoom();
        GHController.RoomContainer.AddRoomToBase(GHController.RoomContainer.RoomSelected, false);
        GHController.RoomContainer.OnSelectedRoomUpdated();
        GHController.RoomContainer.FinalizeRooms();
      }
      else
      {
        // A room on the buy path is destroyed and the shop is shown again at its last view.
        GHController.RoomContainer.DestroySelectedRoom();
        GHController.ShopController.ShowShop();
        GHController.ShopController.ShopContainer.ShowLast();
      }
      // Cleared after the branch, since both branches read RoomSelected first.
      GHController.RoomContainer.ClearSelectedRoom();
      GHController.FurContainer.ClearCollidedFurnitures(); 
      Close();
    }

    public void Destroy()
    {
      // Removes the room through the shop controller and drops the stored collided furniture;
      // unlike Cancel it does not call Close.
      GHController.ShopController.DestroyRoom();
      GHController.FurContainer.ClearCollidedFurnitures();
    }

    public void Close()
    {
      // The furnish editor is reset only for rooms edited from the pellano; the buy path returns
      // to the shop instead.
      if (_prevSource == FurnishController.EditSource.FromPellano)
        GHController.FurnishController.ShowNoEditor(FurnishController.EditMode.Room);

      gameObject.SetActive(false);
    }
  }
}
