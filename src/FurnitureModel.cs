/*
 * Holds one furniture's data: colours, waypoints, placement mode, renderers, attachment links and
 * a link to its controller. Position and rotation values read from and write to the transform
 * directly, with rotation stored as quarter turns. Start wires the plane to the controller and
 * hides the waypoint markers.
 */
using UnityEngine;

namespace TELVILIO
{
    [System.Serializable]
    public class CustomHSVColor
    {
        /// <summary>
        /// The three HSV components are written to the shader's _HSV_* float properties by
        /// FurnitureController.ChangeMaterialColor.
        /// </summary>
        public int H;
        public float S;
        public float V;
    }

    [System.Serializable]
    public class FurnitureColor
    {
        public CustomHSVColor PrimaryColor;
        public CustomHSVColor SecondaryColor;
        public Color PrimaryUIColor;
        public Color SecondaryUIColor;
    }

    public class FurnitureModel : MonoBehaviour {
        #region Savable Interface        
        [UnityEngine.ContextMenu("Get WayPoints")]
        public void GetWaypoints()
        {
            // Start and entrance markers are looked for under the first child and paired by their
            // index, so there must be at least as many entrance markers as start markers.
            var startPos = UtilPellano.GetChildsWithTag<Transform>(transform.GetChild(0), "Furniture Start");
            var endPos = UtilPellano.GetChildsWithTag<Transform>(transform.GetChild(0), "Furniture Entrance");
            WayPoints = new FurnitureWayPoint[startPos.Length];
            for (int i = 0; i < WayPoints.Length; i++)
            {
                WayPoints[i] = new FurnitureWayPoint();
                WayPoints[i].Entrance = endPos[i];
                WayPoints[i].Start = startPos[i];
            }
        }

        public void Initialize(GameFurnitureData data)
        {
            Data = data;
        }
        #endregion

        #region methods
        public void ActiveCollider(bool isActive){
            Collider.enabled = isActive;
        }
        #endregion

        #region SetEmptySlotCount,SetPosition, SetRotation, SetColor

        public int EmptySlotCount {
            get { return _emptySlotCount; }
            set { _emptySlotCount = value; }
        }

        public Vector3 PositionValue {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }

        public int RotationValue {
            // Yaw divided by 90, rounded to three decimals, then truncated. Example: 89.9996°
            // gives 1.0 and then 1, while 359.9° gives 3.999 and then 3.
            get { return (int) System.Math.Round((double) (transform.localEulerAngles.y / 90f), 3); }
            set { transform.localRotation = Quaternion.Euler(0, value * 90, 0); }
        }

        public int ColorValue {
            get { return _colorValue; }
            set { _colorValue = value; }
        }
        #endregion
        private int _emptySlotCount;
        private int _colorValue;

        public string FurnitureID;
        public FurnitureWayPoint[] WayPoints;

		public enum PlacementModes { Free, StickOnWall, StickOnSurface }

        public FurnitureModel.PlacementModes PlacementMode;

        public SkinnedMeshRenderer[] Mesh;
        public SkinnedMeshRenderer Plane;
        public FurnitureViewer Viewer;
        public FurnitureController Controller;
        public BoxCollider Collider;
        public GameFurnitureData Data;		

        [UnityEngine.HideInInspector]
        public string OwnedID;

        public FurnitureColor[] AvailableColors;
        public Transform[] AttachablePositions;
        [UnityEngine.HideInInspector]
        public UnityEngine.Vector3[] PlaneEdges{
            // Left and right ends of the plane in this furniture's local space at height 1, used
            // as wall-ray origins; width uses the collider's own x size, scaled into this local space.
            get{
                Vector3[] edges = new Vector3[2];
                edges[0] = Plane.transform.localPosition;
                edges[0].x -= Plane.GetComponent<BoxCollider>().size.x * Plane.transform.localScale.x * 0.5f;
                edges[0].y = 1;
                edges[1] = Plane.transform.localPosition;
                edges[1].x += Plane.GetComponent<BoxCollider>().size.x * Plane.transform.localScale.x * 0.5f;
                edges[1].y = 1;
                return edges;
            }
        }
        public bool IsMonitorOn { get; set; }

        [UnityEngine.HideInInspector]
        public FurnitureModel AttachedToModel;
        [UnityEngine.HideInInspector]
        public int AttachedToPosIdx;

        private void Start()
        {
            // The plane gets a back-reference to the controller so that overlap hits on planes can
            // find their owning furniture.
            Plane.gameObject.AddComponent<FurniturePlane>().Initialize(Controller);

            foreach (var waypoint in WayPoints)
            {
                waypoint.Start.gameObject.SetActive(false);
                waypoint.Entrance.gameObject.SetActive(false);
            }
        }

        public string GenerateGID(){
            // The Unity instance ID without its sign, prefixed with "FR".
            string gID = string.Format("FR{0}", Mathf.Abs(this.gameObject.GetInstanceID()));
            return gID;
        }
    }
}
