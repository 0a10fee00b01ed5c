/*
 * Keeps every spawned furniture as a child of this object and tracks the one being edited.
 * Initialize must run before the other methods, since it creates the red material copy and both
 * lists. SelectFurniture saves the selection's position, rotation and color so
 * RevertSelectedFurniture can restore them, switches colliders so the floor planes take touches,
 * tints invalid placement red, opens the editor and previews the point change. Furniture found
 * colliding is gathered once each, tinted red, then either reverted or sent to storage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class FurnitureContainer : MonoBehaviour
	{
		public PellanoController GHController;

		[SerializeField]
		private Material _redMaterialRef;

		[HideInInspector]
		public FurnitureModel FurnitureSelected;

		/// <summary>
		/// Filled elsewhere and read by the editor's Confirm; each value indexes
		/// FurniturePlacementErrorMessages.
		/// </summary>
		public List<FurniturePlacementErrors> PlacementErrors;

		private List<FurnitureController> _collidedFurnitures;

		private Vector3 _originalFurniturePosition;
		private int _originalFurnitureRotationIdx;
		private int _originalFurnitureColorIdx;

		/// <summary>
		/// Order must match FurniturePlacementErrors, since the enum value is used as the index.
		/// </summary>
		public static readonly string[] FurniturePlacementErrorMessages = new string[] {
			"Colliding with other objects"
			, "Invalid positioning"
			, "Path to furniture is unreachable"
			, "Out of pellano area"
		};
		public enum FurniturePlacementErrors
		{
			CollideWithObjects,
			InvalidPosition,
			InvalidPath,
			OutOfArea
		}

		public Material RedMaterialInstance{ get; private set; }

		public void Initialize()
		{
			// Instantiate gives a copy, so tinting uses this instance rather than the shared
			// asset.
			RedMaterialInstance = Instantiate(_redMaterialRef) as Material;
			PlacementErrors = new List<FurniturePlacementErrors>();
			_collidedFurnitures = new List<FurnitureController>();
		}

		public void SelectFurniture(FurnitureModel furniture, FurnishController.EditSource source)
		{
			if (GHController.ShopController.IsWaitingShopShow)
			{
				return;
			}

			// Clearing first reverts the previous selection's material and point preview.
			ClearSelectedFurniture();

			FurnitureSelected = furniture;

			_originalFurniturePosition = FurnitureSelected.PositionValue;
			_originalFurnitureRotationIdx = FurnitureSelected.RotationValue;
			_originalFurnitureColorIdx = FurnitureSelected.ColorValue;
			// All furniture colliders go off and floor-plane colliders on, then the selected one's
			// collider is turned back on.
			SetActiveCollider(false);
			SetActiveFurniturePlaneCollider(true);
			FurnitureSelected.Plane.GetComponent<Renderer>().enabled = true;
			if (FurnitureSelected.Controller.IsPlacementValid)
			{
				FurnitureSelected.Controller.RevertMaterial();
			}
			else
			{
				FurnitureSelected.Controller.ChangeMaterial(RedMaterialInstance);
			}
			FurnitureSelected.ActiveCollider(true);

			GHController.FurnishController.ShowFurnitureEditor(furniture, source);
			// Placed furniture previews its points as negative, new furniture as positive;
			// ClearSelectedFurniture resets the preview to 0.
			if (source == FurnishController.EditSource.FromPellano)
			{
				GHController.VisualUI.AdjustPellanoPointAddition(-furniture.Data.PellanoPoint);
			}
			else
			{
				GHController.VisualUI.AdjustPellanoPointAddition(furniture.Data.PellanoPoint);
			}

			GHController.GHCamera.MoveCamera3DToTarget(furniture.transform);
		}

		public void RotateSelectedFurniture()
		{
			if (FurnitureSelected == null)
			{
				return;
			}
			FurnitureSelected.Controller.Rotate();
			// Attached models are moved onto the attach point with the same index after rotating;
			// empty slots are skipped.
			if (FurnitureSelected.Controller.AttachedModels != null)
			{
				for (int i = 0; i < FurnitureSelected.Controller.AttachedModels.Length; i++)
				{
					if (FurnitureSelected.Controller.AttachedModels[i] != null)
					{
						FurnitureSelected.Controller.AttachedModels[i].transform.position = FurnitureSelected.AttachablePositions[i].position;
					}
				}
			}
		}

		public void RevertSelectedFurniture()
		{
			if (FurnitureSelected == null)
			{
				return;
			}

			// Restores the values saved by the last SelectFurniture, so it only makes sense for
			// that same furniture.
			FurnitureSelected.PositionValue = _originalFurniturePosition;
			FurnitureSelected.RotationValue = _originalFurnitureRotationIdx;
			FurnitureSelected.ColorValue = _originalFurnitureColorIdx;
			if (FurnitureSelected.Controller.AttachedModels != null)
			{
				for (int i = 0; i < FurnitureSelected.Controller.AttachedModels.Length; i++)
				{
					if (FurnitureSelected.Controller.AttachedModels[i] != null)
					{
						FurnitureSelected.Controller.AttachedModels[i].transform.position = FurnitureSelected.AttachablePositions[i].position;
					}
				}
			}
		}

		public void ClearSelectedFurniture()
		{
			// With nothing selected, only the preview, editor selection and colliders are reset.
			if (FurnitureSelected != null)
			{
				FurnitureSelected.Controller.RevertMaterial();
			}

			FurnitureSelected = null;
			GHController.VisualUI.AdjustPellanoPointAddition(0);
			GHController.FurnishController.DeselectAll();
			SetActiveFurniturePlaneCollider(false);
			SetActiveCollider(true);
		}

		public void DestroyFurniture(FurnitureModel furniture)
		{
			// Attached models go to storage before their holder is removed.
			if (furniture.Controller.AttachedModels != null)
			{
				for (int i = 0; i < furniture.Controller.AttachedModels.Length; i++)
				{
					if (furniture.Controller.AttachedModels[i] != null)
					{
						GHController.ShopController.PutFurnitureToStorage(furniture.Controller.AttachedModels[i]);
					}
				}
			}
			
			// DestroyImmediate removes it at once, so later GetComponentsInChildren calls in the
			// same frame no longer find it.
			DestroyImmediate(furniture.gameObject);
		}

		public void AddCollidedFurnitures(FurnitureController furniture)
		{
			// Repeats are ignored so each furniture is tinted and listed only once.
			if (_collidedFurnitures.Contains(furniture))
			{
				return;
			}
			furniture.Model.Plane.enabled = true;
			furniture.ChangeMaterial(RedMaterialInstance);
			_collidedFurnitures.Add(furniture);
		}

		public void ClearCollidedFurnitures()
		{
			for (int i = 0; i < _collidedFurnitures.Count; i++)
			{
				_collidedFurnitures[i].RevertMaterial();
				_collidedFurnitures[i].Model.Plane.enabled = false;
			}
			_collidedFurnitures.Clear();
		}

		public void StoreCollidedFurnitures()
		{
			for (int i = 0; i < _collidedFurnitures.Count; i++)
			{
				// Sends each to storage and empties the list without reverting materials or
				// planes.
				GHController.ShopController.PutFurnitureToStorage(_collidedFurnitures[i].Model);
			}
			_collidedFurnitures.Clear();
		}


		public void SetActiveFurniturePlaneCollider(bool isActive)
		{
			// Models attached to another model are skipped. Each plane is activated with its
			// renderer hidden, so only its collider changes.
			FurnitureController[] furnitures = transform.GetComponentsInChildren<FurnitureController>();
			foreach(FurnitureController f in furnitures)
			{
				if(f.Model.AttachedToModel!= null)
				{
					continue;
				}
				f.Model.Plane.gameObject.SetActive(true);
				f.Model.Plane.GetComponent<Renderer>().enabled = false;
				f.Model.Plane.GetComponent<Collider>().enabled = isActive;
			}
		}

		public void SetActiveCollider(bool isActive)
		{
			FurnitureController[] furnitures = transform.GetComponentsInChildren<FurnitureController>();
			foreach(FurnitureController f in furnitures)
			{
				f.Model.ActiveCollider(isActive);
			}
		}

		public FurnitureController SpawnNewFurniture(string furID)
		{
			// Loads the prefab at "3D Assets/Furniture/" plus the id under this transform, then
			// initializes the model with its catalogue data before the controller.
			FurnitureController furnitureController = UtilGeneral.InstantiateObject<FurnitureController>("3D Assets/Furniture/" + furID, transform); 
			GameFurnitureData data = CollectionFurnitures.GetInstance().GetData(furID);
			furnitureController.Model.Initialize(data);
			furnitureController.Initialize(this);
			return furnitureController;
		}
	}
}
