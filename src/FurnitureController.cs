/*
 * Runs the interactive side of one placed furniture: dragging and snapping it to walls or onto
 * other furniture, rotating it, tinting it red while its spot is invalid, and timing its monitor
 * screen. Initialize must be called first, because every other method reads the shared
 * FurnitureContainer and the original materials it caches. The drag handler moves the object, then
 * reads IsPlacementValid to choose between the red material and the original ones. Each read of
 * IsPlacementValid also refills the container's PlacementErrors list and, for the selected
 * furniture, its list of collided furniture. Attachment state is kept on both sides: this
 * furniture's AttachedModels slots and the child model's AttachedToModel and AttachedToPosIdx.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class FurnitureController : MonoBehaviour {
        #region public members

        public FurnitureModel Model;
        /// <summary>
        /// One slot per entry of Model.AttachablePositions, so slot i sits at
        /// AttachablePositions[i]; the array is created on first use by GetAttachablePosIdx or
        /// AttachModel and stays null until then.
        /// </summary>
        public FurnitureModel[] AttachedModels { get; private set; }

        /// <summary>
        /// Runs every placement check and also has side effects: it rebuilds the container's error
        /// list and collided-furniture list, and it enables the plane collider for the duration of
        /// the checks.
        /// </summary>
        public bool IsPlacementValid {
            get {
				// Errors are cleared on every read, so the list only ever describes the most
				// recent evaluation.
				_container.PlacementErrors.Clear();
                if (_container.FurnitureSelected == Model)
                {
                    _container.ClearCollidedFurnitures();                    
                }
                string logMessage = string.Empty;
                // Collider.bounds is empty while a collider is disabled, so the plane collider is
                // switched on here for the checks and switched back at the end.
                var collider = Model.Plane.GetComponent<Collider>();
                var prevState = collider.enabled;
                collider.enabled = true;
                // The box is axis-aligned (identity rotation) and uses the bounds' extents, so a
                // rotated plane is tested by its world-space bounding box.
                var results = Physics.OverlapBox(collider.bounds.center, collider.bounds.extents, Quaternion.identity, LayerMask.GetMask("Clicked 3D Pellano Object", "3D Environment"));

                int collideWithFurnitureCount = 0;
                string furnitureName = string.Empty;
                foreach (var col in results)
                {
                    var id = col.gameObject.GetInstanceID();
                    // Hits count as collisions unless they belong to this object, to its own
                    // plane, or to a floor tile (TileModel or RoomTileController); anything else
                    // in the two layers counts, walls included.
                    if (id != this.gameObject.GetInstanceID() && id != Model.Plane.gameObject.GetInstanceID() && col.GetComponent<TileModel>() == null && col.GetComponent<RoomTileController>() == null)
                    {
                        collideWithFurnitureCount++;
						// Only other furniture planes are reported to the container, and only
						// while this furniture is the selected one.
						if (col.GetComponent<FurniturePlane>() != null && _container.FurnitureSelected == Model)
						{
							_container.AddCollidedFurnitures(col.GetComponent<FurniturePlane>().Controller);		
						}
                        if (_isLogInvalidPlacement)
                        {
                            furnitureName += col.gameObject.name + "(" + col.GetInstanceID() + "), ";
                        }
                    }
                }
                if (collideWithFurnitureCount > 0)
                {
                    _container.PlacementErrors.Add(FurnitureContainer.FurniturePlacementErrors.CollideWithObjects);
                    if (_isLogInvalidPlacement)
                    {
                        logMessage += "collided with " + furnitureName + "\n";
                    }
                }

                bool isSticked = true;
                // For wall-mounted furniture, a ray runs 0.5 units forward from each end of the
                // plane, and both rays must hit a collider tagged "Pellano Wall"; for Free mode
                // isSticked stays true.
                if (Model.PlacementMode == FurnitureModel.PlacementModes.StickOnWall)
                {
                    bool isLeftMatched = false, 
                        isRightMatched = false;
                    RaycastHit hitInfo;
                    var rayOrigin = new Vector3[] {
                        this.transform.TransformPoint(Model.PlaneEdges[0]),
                        this.transform.TransformPoint(Model.PlaneEdges[1])
                    };
                    var rayEndPoint = new Vector3[] {
                        rayOrigin[0] + this.transform.forward * WallboundRayDistance,
                        rayOrigin[1] + this.transform.forward * WallboundRayDistance
                    };
                    if (Physics.Linecast(rayOrigin[0], rayEndPoint[0], out hitInfo))
                    {
                        if (hitInfo.collider.CompareTag("Pellano Wall"))
                        {
                            isLeftMatched = true;
                        }
                    }
                    if (Physics.Linecast(rayOrigin[1], rayEndPoint[1], out hitInfo))
                    {
                        if (hitInfo.collider.CompareTag("Pellano Wall"))
                        {
                            isRightMatched = true;
                        }
                    }
                    isSticked = isLeftMatched && isRightMatched;
                } else if (Model.PlacementMode == FurnitureModel.PlacementModes.StickOnSurface)
                {
                    // Furniture resting on another model is accepted at once; none of the path,
                    // area or wall checks below run in that case.
                    if (Model.AttachedToModel != null)
                    {
                        return true;
                    }
                }
                if (!isSticked)
                {
                    _container.PlacementErrors.Add(FurnitureContainer.FurniturePlacementErrors.InvalidPosition);
                    if (_isLogInvalidPlacement)
                    {
                        logMessage += "furniture sticking not valid\n\n";
                    }
                }
                // With no waypoints the path check passes; otherwise it passes as soon as one
                // waypoint entrance is reachable from the entrance of GHController's Model.
                var isPathValid = Model.WayPoints.Length == 0;
                foreach (var waypoint in Model.WayPoints)
                {
                    if (UtilPellano.IsPathPossible(_container.GHController.Model.Entrance.position, waypoint.Entrance.position))
                    {
                        isPathValid = true;
                        break;
                    }
                }
                if (!isPathValid)
                {
                    _container.PlacementErrors.Add(FurnitureContainer.FurniturePlacementErrors.InvalidPath);
                    if (_isLogInvalidPlacement)
                    {
                        logMessage += "path not possible\n\n";
                    }
                }

                var minPosition = _container.GHController.RoomContainer.MinPellanoPosition;
                var maxPosition = _container.GHController.RoomContainer.MaxPellanoPosition;
				// The z comparisons are inverted relative to x, so this expects
				// MinPellanoPosition.z to be the larger z and MaxPellanoPosition.z the
				// smaller.
				var isInArea = collider.bounds.min.x >= minPosition.x && collider.bounds.max.z <= minPosition.z
								&& collider.bounds.max.x <= maxPosition.x && collider.bounds.min.z >= maxPosition.z;
                if (!isInArea)
                {
                    _container.PlacementErrors.Add(FurnitureContainer.FurniturePlacementErrors.OutOfArea);
                    if (_isLogInvalidPlacement)
                    {
                        logMessage += "out of bound: min " + collider.bounds.min + "/" + minPosition + ", max " + collider.bounds.max + "/" + maxPosition + "\n\n";
                    }
                }

                bool overlapWithWall = false;
                // A second overlap, on the environment layer only, looks for wall-tagged
                // colliders; a hit adds CollideWithObjects, so that error can appear twice when
                // furniture is hit too.
                results = Physics.OverlapBox(collider.bounds.center, collider.bounds.extents, Quaternion.identity, LayerMask.GetMask("3D Environment"));
                if (results.Length > 0)
                {
                    for (int i = 0; i < results.Length; i++)
                    {
                        if (results[i].CompareTag("Pellano Wall"))
                        {
                            overlapWithWall = true;
                            break;
                        }
                    }
                }
                if (overlapWithWall)
                {
                    _container.PlacementErrors.Add(FurnitureContainer.FurniturePlacementErrors.CollideWithObjects);
                    if (_isLogInvalidPlacement)
                    {
                        logMessage += "collided with wall\n\n";
                    }
                }

                if (_isLogInvalidPlacement)
                {
                    Debug.Log("placement log\n" + logMessage);
                }


                collider.enabled = prevState;

                // The result is true only when no furniture was hit, the bounds lie in the area,
                // the sticking check passed and no wall overlaps.
                return collideWithFurnitureCount <= 0 && isInArea && isSticked && !overlapWithWall;
            }
        }

        /// <summary>
        /// While the monitor is on, time accumulates and the screen is re-randomized every
        /// MonitorChangeTime seconds (10 s, about 600 frames at 60 fps), after which the timer
        /// restarts.
        /// </summary>
        private void Update()
        {
            if (Model.IsMonitorOn)
            {
                _monitorOnTime += Time.deltaTime;
                if (_monitorOnTime >= MonitorChangeTime && Model.IsMonitorOn)
                {
                    RandomizeMonitorMaterial();
                    _monitorOnTime = 0f;
                }
            }
        }

        #endregion

        #region public method
        /// <summary>
        /// Client must call this method at the first time it is instantiated.
        /// </summary>
        /// <param name="container"></param>
        public void Initialize(FurnitureContainer container){
            // Each renderer's shared material is stored under its instance ID, so RevertMaterial
            // can restore it later; Dictionary.Add throws if the same renderer is listed twice in
            // Model.Mesh.
            _container = container;
            _originalPlaneColor = Model.Plane.material.color;
            _originalMaterials = new System.Collections.Generic.Dictionary<int, Material>();
            for (int i = 0; i < Model.Mesh.Length; i++)
            {
                _originalMaterials.Add(Model.Mesh[i].GetInstanceID(), Model.Mesh[i].sharedMaterial);
            }
        }
        
		/// <summary>
		/// The monitor is marked on only when a material was found; a null result leaves both the
		/// material and IsMonitorOn unchanged.
		/// </summary>
		public void RandomizeMonitorMaterial()
        {
            string fID = Model.FurnitureID;
            Material randomMonitorMat = UtilPellano.GetRandomMonitorMaterial(fID);
            if (randomMonitorMat != null)
            {
                ChangeMonitorMaterial(randomMonitorMat);
                Model.IsMonitorOn = true;
            }
        }

        /// <summary>
        /// Unlike RandomizeMonitorMaterial, this always switches the monitor off and resets its
        /// timer, even when no default material is returned.
        /// </summary>
        public void DefaultMonitorMaterial()
        {
            Material defaultMonitorMat = UtilPellano.GetDefaultMonitorMateral(Model.FurnitureID);
            if (defaultMonitorMat != null)
            {
                ChangeMonitorMaterial(defaultMonitorMat);
            }
            Model.IsMonitorOn = false;
            _monitorOnTime = 0f;                                    
		}
		/// <summary>
		/// Needs Model.Mesh[0] to have at least two material slots; slot 1 holds the screen.
		/// Renderer.sharedMaterials returns a copy of the array, so the edited array has to be
		/// assigned back.
		/// </summary>
		private void ChangeMonitorMaterial(Material mat)
        {
            Material[] newMaterial = Model.Mesh[0].sharedMaterials;
            newMaterial[1] = mat;
            Model.Mesh[0].sharedMaterials = newMaterial;
        }
        
        /// <summary>
        /// In editmode, this selects the furniture for edit
        /// </summary>
        private void OnClick(){
            // Does nothing outside edit mode, and does nothing when this furniture is already
            // selected.
            if( (_container.GHController.PellanoState == EnumPellano.EditMode && _container.FurnitureSelected == Model ) ||
                _container.GHController.PellanoState != EnumPellano.EditMode )
                return;

            _container.SelectFurniture(Model, FurnishController.EditSource.FromPellano);
        }

        /// <summary>
        /// Moves the camera if fewer than 2 touches are detected on touchscreen
        /// </summary>
        /// <param name="delta"></param>
        private void OnDrag(Vector2 delta) {
            // Unless this is the furniture being edited, a drag pans the camera instead; with two
            // or more touches the camera does not move.
            if( (_container.GHController.PellanoState == EnumPellano.EditMode && _container.FurnitureSelected != Model ) ||
                _container.GHController.PellanoState != EnumPellano.EditMode) {
                    if (UICamera.activeTouches.Count < 2) {
                        _container.GHController.GHCamera.Move(delta / 50f); // just a simple move of camera, not actually dragging furniture
                    }
            }
        }

        /// <summary>
        /// Moves the furniture to the dragged position
        /// </summary>
        /// <param name="cursorPos"></param>
		public void OnFurnitureDragged(Vector3 cursorPos){
            // Wall mode snaps the object to a wall it faces squarely, surface mode attaches it to
            // furniture that has a free slot, and any other mode simply follows the cursor.
            if (Model.PlacementMode == FurnitureModel.PlacementModes.StickOnWall)
            {
                var wallNormalCheckPos = cursorPos;
                // The probe starts half a ray length behind the cursor at height 1 and is twice as
                // long, so it finds a wall on either side of the cursor within 0.5 units.
                Vector3 rayStartPos = cursorPos - this.transform.forward * WallboundRayDistance;
                rayStartPos.y = 1f;
                Vector3 rayEndPoint = rayStartPos + this.transform.forward * WallboundRayDistance * 2f;
                Debug.DrawLine(rayStartPos, rayEndPoint);

                RaycastHit hitInfo;
                if (Physics.Linecast(rayStartPos, rayEndPoint, out hitInfo, LayerMask.GetMask("3D Environment")))
                {
                    if (hitInfo.collider.CompareTag("Pellano Wall"))
                    {
                        var wallRot = hitInfo.collider.transform.eulerAngles;
                        float deltaRot = Mathf.Abs(Mathf.DeltaAngle(wallRot.y, this.transform.eulerAngles.y));
                        // Only walls parallel to the furniture (yaw difference of 0 or 180
                        // degrees) snap it; otherwise the cursor position is used unchanged.
                        if (Mathf.Approximately(deltaRot, 0f) || Mathf.Approximately(deltaRot, 180f)) // not rotated
                        {
                            var wallCenter = hitInfo.point;
                            wallCenter.y = 0f;
                            // The 0.05 offset is applied on the axis and side that RotationValue
                            // faces. Example: a hit at (3, 1, 5) with rotation 0 gives (3, 0,
                            // 4.95).
                            if (Model.RotationValue == 0)
                            {
                                wallCenter.z -= WallboundPlacementDistance;
                            } else if (Model.RotationValue == 1)
                            {
                                wallCenter.x -= WallboundPlacementDistance;
                            } else if (Model.RotationValue == 2)
                            {
                                wallCenter.z += WallboundPlacementDistance;
                            } else if (Model.RotationValue == 3)
                            {
                                wallCenter.x += WallboundPlacementDistance;
                            }
                            wallNormalCheckPos = wallCenter;
                        }
                    }
                }
                else
                {
                    // When no environment hit was found, a parallel wall 0.5 ahead of the current
                    // position keeps the furniture where it is until the cursor moves more than
                    // StickReleaseDistance (2 units) away. Example: 1.5 away it stays, 2.5 away it
                    // follows the cursor.
                    rayStartPos = this.transform.position;
                    rayEndPoint = rayStartPos + this.transform.forward * WallboundRayDistance;
                    if (Physics.Linecast(rayStartPos, rayEndPoint, out hitInfo))
                    {
                        if (hitInfo.collider.CompareTag("Pellano Wall"))
                        {
                            var wallRot = hitInfo.collider.transform.eulerAngles;
                            float deltaRot = Mathf.Abs(Mathf.DeltaAngle(wallRot.y, this.transform.eulerAngles.y));
                            if (Vector3.Distance(this.transform.position, cursorPos) <= StickReleaseDistance)
                            {
                                if (Mathf.Approximately(deltaRot, 0f) || Mathf.Approximately(deltaRot, 180f)) // not rotated
                                {
                                    wallNormalCheckPos = this.transform.position;
                                }
                            }
                        }
                    }
                }

                this.transform.position = wallNormalCheckPos;
            } else if (Model.PlacementMode == FurnitureModel.PlacementModes.StickOnSurface)
            {
                if (Model.AttachedToModel != null)
                {
                    // detaching scenario
                    var distance = Vector3.Distance(this.transform.position, cursorPos);
                    // An attached item stays in its slot until the cursor is more than 2 units
                    // away; only then does it detach and jump to the cursor.
                    if (distance > StickReleaseDistance)
                    {
                        DetachSelf();
                        this.transform.position = cursorPos;
                    }
                }
                else
                {
                    this.transform.position = cursorPos;
                    var collider = Model.Plane.GetComponent<Collider>();
                    // The first overlapping furniture plane that has a free attachable slot takes
                    // this item; the loop stops after the first successful attach.
                    var results = Physics.OverlapBox(collider.bounds.center, collider.bounds.extents, Quaternion.identity, LayerMask.GetMask("Clicked 3D Pellano Object"));
                    if (results.Length > 0)
                    {
                        foreach (var col in results)
                        {
                            if (col.GetComponent<FurniturePlane>() != null)
                            {
                                var attachedFurnitureModel = col.GetComponent<FurniturePlane>().Controller.Model;
                                if (attachedFurnitureModel.AttachablePositions.Length > 0)
                                {
                                    int attachablePosIdx = attachedFurnitureModel.Controller.GetAttachablePosIdx();
                                    if (attachablePosIdx >= 0)
                                    {
                                        AttachSelfTo(attachedFurnitureModel, attachablePosIdx);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                this.transform.position = cursorPos;
            }

            // Attached children follow their slot positions and take this furniture's validity
            // tint. Each IsPlacementValid read below runs all checks again and rebuilds
            // PlacementErrors.
            if (AttachedModels != null)
            {
                for (int i = 0; i < AttachedModels.Length; i++)
                {
                    if (AttachedModels[i] != null)
                    {
                        AttachedModels[i].transform.position = Model.AttachablePositions[i].position;
                        if (IsPlacementValid)
                        {
                            AttachedModels[i].Controller.RevertMaterial();
                        } else
                        {
                            AttachedModels[i].Controller.ChangeMaterial(_container.RedMaterialInstance);
                        }
                    }
                }
            }

            if (IsPlacementValid)
            {
                RevertMaterial();
            } else
            {
                ChangeMaterial(_container.RedMaterialInstance);
            }    
        }

        public void Rotate()
        {
            // Cycles 0→1→2→3→0; the setter turns the value into a yaw of value×90 degrees.
            // Validity is checked again because the footprint and wall-facing change.
            Model.RotationValue += 1;
            if (Model.RotationValue > 3)
            {
                Model.RotationValue = 0;
            }
            if (IsPlacementValid)
            {
                RevertMaterial();
            }
            else
            {
                ChangeMaterial(_container.RedMaterialInstance);
            }
        }

        /// <summary>
        /// Guarded by _isMaterialChanged, so repeated calls while the item is already tinted do
        /// nothing, and each renderer keeps its current main texture and colour choice.
        /// </summary>
        public void ChangeMaterial(Material newMaterial)
        {
            if (!_isMaterialChanged)
            {
                for (int i = 0; i < Model.Mesh.Length; i++)
                {
                    var tex = Model.Mesh[i].material.mainTexture; // cache current main texture
                    Model.Mesh[i].material = newMaterial;
                    Model.Mesh[i].material.mainTexture = tex; // override shader material's original texture
                    ChangeMaterialColor(Model.ColorValue);
                }
                Model.Plane.material.color = Color.red;

                _isMaterialChanged = true;
            }
        }

        public void RevertMaterial()
        {
            // Does nothing unless ChangeMaterial ran first; it relies on the dictionary filled by
            // Initialize and throws if a renderer was not cached there.
            if (_isMaterialChanged)
            {
                for (int i = 0; i < Model.Mesh.Length; i++)
                {
                    var tex = Model.Mesh[i].material.mainTexture; // cache current main texture
                    Model.Mesh[i].material = _originalMaterials[Model.Mesh[i].GetInstanceID()];
                    Model.Mesh[i].material.mainTexture = tex; // override shader material's original texture
                    ChangeMaterialColor(Model.ColorValue);
                }
                Model.Plane.material.color = _originalPlaneColor;

                _isMaterialChanged = false;
            }
        }

        /// <summary>
        /// colorIdx must be a valid index into AvailableColors; when that list is empty the call
        /// returns without change. Each material receives six HSV shader values, three for the
        /// primary colour and three for the secondary.
        /// </summary>
        public void ChangeMaterialColor(int colorIdx)
        {
            if (Model.AvailableColors.Length <= 0)
            { return; }

            FurnitureColor color = Model.AvailableColors[colorIdx];
            for (int i = 0; i < Model.Mesh.Length; i++)
            {
                Material mat = Model.Mesh[i].material;
                mat.SetFloat("_HSV_H", color.PrimaryColor.H);
                mat.SetFloat("_HSV_S", color.PrimaryColor.S);
                mat.SetFloat("_HSV_V", color.PrimaryColor.V);
                mat.SetFloat("_HSV_H_2", color.SecondaryColor.H);
                mat.SetFloat("_HSV_S_2", color.SecondaryColor.S);
                mat.SetFloat("_HSV_V_2", color.SecondaryColor.V);
                Model.Mesh[i].material = mat;
            }
        }

        /// <summary>
        /// Retrieve idx of an empty attachable position.
        /// </summary>
        public int GetAttachablePosIdx()
        {
            // Returns the first empty slot, or -1 when all slots are taken or the model has no
            // attachable positions.
            if (AttachedModels == null)
            {
                AttachedModels = new FurnitureModel[Model.AttachablePositions.Length];
            }
            for (int i = 0; i < AttachedModels.Length; i++)
            {
                if (AttachedModels[i] == null)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Place this model into its parent attachablePos
        /// </summary>
        public void AttachModel(int idx, FurnitureModel model)
        {
            // idx must lie inside AttachablePositions; an existing entry at that index is
            // overwritten.
            if (AttachedModels == null)
            {
                AttachedModels = new FurnitureModel[Model.AttachablePositions.Length];
            }
            AttachedModels[idx] = model;
        }

        /// <summary>
        /// Remove this model from its parent attachablePos
        /// </summary>
        public void DetachModel(int idx)
        {
            // Expects AttachedModels to have been created already by GetAttachablePosIdx or
            // AttachModel.
            AttachedModels[idx] = null;
        }

        public void AttachSelfTo(FurnitureModel surfaceModel, int idx)
        {
            // AttachedToPosIdx must be set before it is used on the next two lines. The plane is
            // hidden so its collider stops appearing in overlap checks.
            Model.AttachedToModel = surfaceModel;
            Model.AttachedToPosIdx = idx;
            Model.AttachedToModel.Controller.AttachModel(Model.AttachedToPosIdx, Model);
            Model.transform.position = Model.AttachedToModel.AttachablePositions[Model.AttachedToPosIdx].position;
            Model.Plane.gameObject.SetActive(false); // attached, so no need of its plane
        }

        public void DetachSelf()
        {
            // Requires a current parent; afterwards AttachedToPosIdx is -1 and the plane is active
            // again, so the item is checked as standalone furniture.
            Model.AttachedToModel.Controller.DetachModel(Model.AttachedToPosIdx);
            Model.AttachedToModel = null;
            Model.AttachedToPosIdx = -1;
            Model.Plane.gameObject.SetActive(true);
        }
        #endregion

        #region private members        
        /// <summary>
        /// Seconds between random monitor screens while the monitor is on.
        /// </summary>
        private const float MonitorChangeTime = 10f;
        private float _monitorOnTime;

        // wallbound stuff
        private const float WallboundRayDistance = 0.5f;
        /// <summary>
        /// Gap left between a wall hit point and the snapped furniture, applied along the axis that
        /// the rotation faces.
        /// </summary>
        private const float WallboundPlacementDistance = 0.05f;
		/// <summary>
		/// Cursor distance beyond which furniture leaves a wall or a surface slot.
		/// </summary>
		private const float StickReleaseDistance = 2f;

        private FurnitureContainer _container;

        private bool _isMaterialChanged = false;
        private Color _originalPlaneColor;
        private System.Collections.Generic.Dictionary<int, Material> _originalMaterials;

        [SerializeField]
        private bool _isLogInvalidPlacement;
        #endregion

    }
}
