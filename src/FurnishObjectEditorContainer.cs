/*
 * Shows an edit panel pinned to one furniture model, where the player drags, recolors, confirms,
 * cancels, stores or sells it. Open must run first: it records the model and where the edit came
 * from (bought, taken from storage, or already placed), and that source then decides which buttons
 * and price show and what Cancel, Confirm and Close do. Dragging casts the touch onto the floor
 * layer and moves the container's selected furniture on a 0.2-unit grid, keeping the grab offset
 * measured on press. Confirm and Cancel hand the result to the shop and furniture container
 * reached through GHController, then hide the panel.
 */
using UnityEngine;

namespace TELVILIO
{
	public class FurnishObjectEditorContainer : MonoBehaviour
	{
		[SerializeField]
		private UIPlayTween _circleTween;

		public PellanoController GHController;

		private FurnitureModel _model;

		/// <summary>
		/// Edit source passed to Open; every later handler reads it to choose its behaviour.
		/// </summary>
		private FurnishController.EditSource _prevSource;

		public GameObject InstructionObject;

		public UILabel NameLabel;

		public ShopPriceNormal Price;

		public GameObject ColorPickerObject;

		public GameObject ButtonColor;

		public GameObject ButtonStore;

		public GameObject ButtonSell;

		public ButtonTELVILIO ButtonCancel;

		public GameObject GlowObject;

		public bool IsWaitingFromShop;

		/// <summary>
		/// Horizontal offset from the floor point first touched to the furniture position, so
		/// dragging keeps the grab point instead of snapping the pivot under the finger.
		/// </summary>
		private Vector3 _touchToFurnitureOffset;

		public void Open(FurnitureModel model, FurnishController.EditSource source)
		{
			_model = model;
			_prevSource = source;
			// Anchoring the widget to the model makes the panel follow the furniture on screen.
			gameObject.GetComponent<UIWidget>().SetAnchor(model.gameObject);

			NameLabel.text = _model.Data.Name;

			// Storage edits hide the currency icon and show Price's second child instead, because
			// the number shown is a stored count rather than a cost.
			Price.PriceIcon.gameObject.SetActive(_prevSource != FurnishController.EditSource.FromStorage);
			Price.transform.GetChild(1).gameObject.SetActive(_prevSource == FurnishController.EditSource.FromStorage);

			if (_prevSource == FurnishController.EditSource.Buy)
			{
				Price.ChangeDisplay(_model.Data.Cost, (_model.Data.IsPremium ? EnumCurrency.Gems : EnumCurrency.GCash));
			}
			else if (_prevSource == FurnishController.EditSource.FromStorage)
			{

				// Shows how many of this furniture are in storage, passed through the same price
				// display.
				Price.ChangeDisplay(SelfUserData.GetInstance().UserPellano.StorageCount(model.Data.FurnitureID),EnumCurrency.GCash);
			}
			else if (_prevSource == FurnishController.EditSource.FromPellano)
			{
				// Resale value is cost times the sell multiplier, floored: cost 250 with
				// multiplier 0.5 gives 125. Premium items override this with 10% of cost, so 250
				// gives 25, still shown as GCash.
				int returnPrice = Mathf.FloorToInt(_model.Data.Cost*BaseInstanceSystem<SystemStatic>.GetInstance().General.FurnitureSellMultiplier);
				if(model.Data.IsPremium)
				{
					returnPrice = Mathf.FloorToInt(_model.Data.Cost*0.1f);
				}
				Price.ChangeDisplay(returnPrice,EnumCurrency.GCash);
			}

			ButtonSell.SetActive(_prevSource == FurnishController.EditSource.FromPellano);

			// With no colors on the model the color button's collider is off, so it cannot be
			// tapped.
			ButtonColor.GetComponent<Collider>().enabled = _model.AvailableColors.Length > 0;

			// Each picker child stands for one color index; children beyond the color count are
			// hidden. Child sprites 2 and 3 get the primary and secondary colors with alpha forced
			// to 1 so the swatch is opaque, and the child matching the current ColorValue is
			// selected.
			for (int i = 0; i < ColorPickerObject.transform.childCount; i++)
			{
				ColorPickerObject.transform.GetChild(i).gameObject.SetActive(i < _model.AvailableColors.Length);
				if (i < _model.AvailableColors.Length)
				{
					Color c = _model.AvailableColors[i].PrimaryUIColor;
					c.a = 1f;
					ColorPickerObject.transform.GetChild(i).GetChild(2).GetComponent<UISprite>().color = c;
					c = _model.AvailableColors[i].SecondaryUIColor;
					c.a = 1f;
					ColorPickerObject.transform.GetChild(i).GetChild(3).GetComponent<UISprite>().color = c;

					if (i == _model.ColorValue)
					{
						ColorPickerObject.transform.GetChild(i).GetComponent<BlockToggleVisual>().Select();
					}
				}
			}

			ButtonStore.SetActive(_prevSource == FurnishController.EditSource.FromPellano);
			ButtonCancel.gameObject.SetActive(_prevSource != FurnishController.EditSource.FromPellano);

			// The picker is a toggle, so a picker left open from an earlier edit is closed here
			// and each Open starts with it hidden.
			if (ColorPickerObject.activeSelf)
			{
				SetActiveColorPicker();
			}

			gameObject.SetActive(true);

			TutorialManager.HandleTutorialUI(Tutorial.FURNITURE, null);

			bool isInTutorial = TutorialManager.IsInTutorial(Tutorial.FURNITURE);
			// During the furniture tutorial Cancel is disabled and the glow is shown.
			ButtonCancel.isEnabled = !isInTutorial;
			GlowObject.SetActive(isInTutorial);
		}

		private void OnPress(bool isPressed)
		{
			// The circle tween plays forward on press and back on release.
			_circleTween.Play(isPressed);
			if (isPressed)
			{
				UICamera.MouseOrTouch touch = UICamera.currentTouch;
				RaycastHit hit;
				if (Physics.Raycast(GHController.GHCamera.Camera3D.ScreenPointToRay(touch.pos), out hit, float.PositiveInfinity, LayerMask.GetMask("Pellano Floor")))
				{
					Vector3 pos = hit.point;
					// The hit is flattened to y 0 so the offset is measured from floor level; if
					// the ray misses, the previous offset is kept.
					pos.y = 0f;
					_touchToFurnitureOffset = GHController.FurContainer.FurnitureSelected.transform.position - pos;
				}
			}
		}

		private void OnDrag(Vector2 delta)
		{
			UICamera.MouseOrTouch touch = UICamera.currentTouch;
			RaycastHit hit;
			// The cursor moves only when the ray hits the floor layer; on a miss the furniture is
			// still moved from the cursor's last position.
			if (Physics.Raycast(GHController.GHCamera.Camera3D.ScreenPointToRay(touch.pos), out hit, float.PositiveInfinity, LayerMask.GetMask("Pellano Floor")))
			{
				Vector3 pos = hit.point;
				pos.y = 0f;
				GHController.GHCamera.Cursor.transform.position = pos;
			}

			Vector3 difference = GHController.GHCamera.Cursor.transform.position + _touchToFurnitureOffset;
			// Subtracting the remainder snaps to 0.2 steps: x 1.37 leaves 0.17 and becomes 1.2.
			// Since C# remainder keeps the sign, -1.37 becomes -1.2, so snapping is toward zero.
			difference.x -= difference.x%0.2f;
			difference.z -= difference.z%0.2f;
			GHController.FurContainer.FurnitureSelected.Controller.OnFurnitureDragged(difference);
		}

		private void OnDragEnd()
		{
			_circleTween.Play(false);
		}

		public void SetActiveColorPicker()
		{
			ColorPickerObject.SetActive(!ColorPickerObject.activeSelf);
		}

		public void ChangeColor(int colorIdx)
		{
			_model.ColorValue = colorIdx;
			_model.Controller.ChangeMaterialColor(_model.ColorValue);
		}

		public void Cancel()
		{
			// Ignored while the shop is waiting to appear.
			if (GHController.ShopController.IsWaitingShopShow)
			{
				return;
			}

			GHController.FurContainer.ClearCollidedFurnitures();

			// Placed furniture is put back to the values saved on selection; new or storage
			// furniture is destroyed and the shop reopens on its last view.
			if (_prevSource == FurnishController.EditSource.FromPellano)
			{
				GHController.FurContainer.RevertSelectedFurniture();
			}
			else
			{
				GHController.FurContainer.DestroyFurniture(GHController.FurContainer.FurnitureSelected);
				GHController.ShopController.ShowShop();
				GHController.ShopController.ShopContainer.ShowLast();
			}

			GHController.FurContainer.ClearSelectedFurniture();
			// Overrides the SetActiveCollider(true) inside ClearSelectedFurniture: colliders stay
			// on for placed furniture and go off when returning to the shop.
			GHController.FurContainer.SetActiveCollider(_prevSource == FurnishController.EditSource.FromPellano);

			Close();
		}

		public void Confirm()
		{
			if (_model.Controller.IsPlacementValid)
			{
				#region UPDATE FURNITURE DATA

				// A failed purchase returns before Close, leaving the panel open.
				if (_prevSource == FurnishController.EditSource.Buy)
				{
					// from shop
					if (!GHController.ShopController.BuyFurniture())
					{
						return;
					}
				}
				else if (_prevSource == FurnishController.EditSource.FromStorage)
				{
					// from storage
					GHController.ShopController.TakeFurnitureFromStorage();
				}
				else
				{
					// from pellano
					GHController.ShopController.UpdatePlacedFurniture();
				}
				#endregion

				Close();

				TutorialManager.HandleTutorialUI(Tutorial.FURNITURE, null);

			}
			else
			{
				// In the tutorial an invalid placement is ignored silently.
				bool isInTutorial = TutorialManager.IsInTutorial(Tutorial.FURNITURE);
				if(isInTutorial)
				{
					return;
				}

				string message = "Cannot place furniture because:";
				// One line per placement error, using the enum value as the index into the message
				// table.
				for (int i = 0; i < GHController.FurContainer.PlacementErrors.Count; i++)
				{
					message += "\n- " + FurnitureContainer.FurniturePlacementErrorMessages[(int)GHController.FurContainer.PlacementErrors[i]];
				}
				GeneralPopUpConfirmation.ShowInformation("Error", message);
			}
		}

		public void Close()
		{
			// Only placed furniture returns the furnish controller to its no-editor furniture
			// mode; other sources just hide the panel.
			if (_prevSource == FurnishController.EditSource.FromPellano)
			{
				GHController.FurnishController.ShowNoEditor(FurnishController.EditMode.Furniture);
			}

			gameObject.SetActive(false);
		}

		public void Store()
		{
			GHController.ShopController.PutFurnitureToStorage(GHController.FurContainer.FurnitureSelected);
			GHController.FurContainer.ClearCollidedFurnitures();
		}

		public void Sell()
		{
			GHController.ShopController.SellFurniture();
			GHController.FurContainer.ClearCollidedFurnitures();
		}
	}
}
