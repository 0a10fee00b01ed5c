/*
 * Drives a paint-editing panel over the room container's list of changed rooms. Each paint change
 * prices the edit as paint cost times changed-room count and shows the undo button only while
 * changes exist. Undo reverts the newest change, Confirm buys only if something changed, and
 * Cancel reverts every change before returning to the shop.
 */
using UnityEngine;

namespace TELVILIO
{
public class PaintObjectEditorContainer : MonoBehaviour
{
	public PellanoController GHController;
	public UILabel NameLabel;
	public UILabel PriceLabel;
	public GameObject UndoButton;

	public PaintObjectEditorContainer ()
	{
	}

	public void Open()
	{
		NameLabel.text = GHController.RoomContainer.PaintSelected.Name;
		PriceLabel.text = "0";
		gameObject.SetActive (true);
	}

	public void OnRoomPaintChanged()
	{
		int cost = GHController.RoomContainer.PaintSelected.Cost;
		// For example, cost 150 with 3 changed rooms shows 450; the N0 format adds group
		// separators, as in 1,200.
		PriceLabel.text = (cost * GHController.RoomContainer.ChangedRooms.Count).ToString("N0");

		UndoButton.SetActive (GHController.RoomContainer.ChangedRooms.Count > 0);
	}

	public void Undo()
	{
		// Reverts the newest change, then refreshes the price and undo button.
		GHController.RoomContainer.RevertRoomPaint (GHController.RoomContainer.ChangedRooms.Count - 1);
		OnRoomPaintChanged ();
	}

	public void Confirm()
	{
		if (GHController.RoomContainer.ChangedRooms.Count > 0) {
			GHController.ShopController.BuyPaints ();
		}
		GHController.RoomContainer.SetActiveBaseColliders (false);
		Close ();
	}

	public void Cancel()
	{
		// Cancel does nothing while the shop is still waiting to show.
		if (GHController.ShopController.IsWaitingShopShow) {
			return;
		}

		// trả lại nếu có thay đổi
		while (GHController.RoomContainer.ChangedRooms.Count > 0) {
			GHController.RoomContainer.RevertRoomPaint (GHController.RoomContainer.ChangedRooms.Count - 1);
		}

		// xóa lưu
		GHController.RoomContainer.ClearSelectedPaint ();

		// tắt coliders
		GHController.RoomContainer.SetActiveBaseColliders (false);
		GHController.RoomContainer.SetActiveColliders (false);

		// hiển thị Shop trở về Shop
		GHController.ShopController.ShowShop();
		GHController.ShopController.ShopContainer.ShowLast ();

		Close ();
	}

	public void Close()
	{
		gameObject.SetActive (false);
	}
}

}
