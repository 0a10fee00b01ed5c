/*
 * Drives the furnishing edit panel. Each Show method hides every sub-editor, records the edit
 * mode, opens one editor, sets the footer prompt and then activates the panel. CurrentEditMode is
 * the state it shares with OnBackButtonClicked, which reads it to decide whether back cancels the
 * current selection or returns the scene controller to edit mode. EditSource records where an
 * edited item came from and is passed through to the furniture and room editors.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
public class FurnishController : MonoBehaviour {
	public EditSource _currentEditSource;

	const string NoFurnitureSelectedInstructionText = "Tap a furniture to move/edit";
	const string NoRoomSelectedInstructionText = "Tap a room to move/edit";
	const string BuyFurnitureInstructionText = "Place furniture inside the pellano";
	const string FurnitureSelectedInstructionText = "Move/edit furniture";
	const string BuyRoomInstructionText = "Place room inside the pellano";
	const string FloorSelectedInstructionText = "Select a floor to be changed";
	const string WallSelectedInstructionText = "Select a wall to be changed";

	public FurnishObjectEditorContainer FurnitureEditorObject; 
	public UnityEngine.GameObject FloorEditorObject; 
	public RoomObjectEditorContainer RoomEditorObject;
	public PaintObjectEditorContainer PaintEditorObject;
	public UnityEngine.GameObject BackButton;
	public UILabel InstructionFooter;

	public EditMode CurrentEditMode{
		get;private set;
	}

	public enum EditMode{
		Furniture,
		Room,
		Floor,
		Wall
	}

	public enum EditSource{
		Buy,
		FromStorage,
		FromPellano
	}

	public void ShowFurnitureEditor(FurnitureModel model, EditSource source){
		DeselectAll ();
		CurrentEditMode = EditMode.Furniture;
		FurnitureEditorObject.Open (model,source);
		InstructionFooter.text = FurnitureSelectedInstructionText;
		gameObject.SetActive (true);
	}

	public void ShowRoomEditor(RoomModel model, EditSource source){
		DeselectAll ();
		CurrentEditMode = EditMode.Room;
		RoomEditorObject.Open (model,source);
		InstructionFooter.text = BuyRoomInstructionText;
		gameObject.SetActive (true);
	}

	public void ShowPaintEditor(GameFurnitureData paint){
		DeselectAll ();
		// Any paint type other than Floor is treated as a wall.
		CurrentEditMode = paint.Type == (int)ConstFurniture.Types.Floor ? EditMode.Floor : EditMode.Wall;
		PaintEditorObject.Open ();
		InstructionFooter.text = CurrentEditMode == EditMode.Floor ? FloorSelectedInstructionText : WallSelectedInstructionText;
		gameObject.SetActive (true);
	}

	public void ShowNoEditor(EditMode mode){
		CurrentEditMode = mode;
		// Only Furniture gets the furniture prompt; Room, Floor and Wall all fall through to the
		// room prompt.
		InstructionFooter.text = CurrentEditMode == EditMode.Furniture ? NoFurnitureSelectedInstructionText : NoRoomSelectedInstructionText;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides all four sub-editors. Every Show method except ShowNoEditor calls this first, so at
	/// most one editor stays visible after those calls.
	/// </summary>
	public void DeselectAll(){
		FurnitureEditorObject.gameObject.SetActive (false);
		FloorEditorObject.gameObject.SetActive (false);
		RoomEditorObject.gameObject.SetActive (false);
		PaintEditorObject.gameObject.SetActive (false);
	}

	/// <summary>
	/// What back does depends on CurrentEditMode. If something is selected in that mode, the
	/// matching editor cancels it; otherwise the scene controller, reached through the furniture
	/// editor, switches back to edit mode. Floor and Wall read their paint selection from the room
	/// editor's container.
	/// </summary>
	public void OnBackButtonClicked(){
		if (CurrentEditMode == EditMode.Furniture) {
			if (FurnitureEditorObject.GHController.FurContainer.FurnitureSelected != null) {
				FurnitureEditorObject.Cancel ();
			}else{
				FurnitureEditorObject.GHController.ChangeToEditMode ();
			}
		} else if (CurrentEditMode == EditMode.Room) {
			if (RoomEditorObject.GHController.RoomContainer.RoomSelected != null) {
				RoomEditorObject.Cancel ();
			} else {
				FurnitureEditorObject.GHController.ChangeToEditMode ();
			}
		} else if (CurrentEditMode == EditMode.Floor || CurrentEditMode == EditMode.Wall) {
			if (RoomEditorObject.GHController.RoomContainer.PaintSelected != null) {
				PaintEditorObject.Cancel ();
			} else {
				FurnitureEditorObject.GHController.ChangeToEditMode ();
			}
		}
	}

	public void OnPellanoHeaderClicked(){
		Tooltip.ShowTooltip("Place more furnitures to increase Pellano Level");
	}
}
}
