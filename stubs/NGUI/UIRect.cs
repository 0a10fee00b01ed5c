// Stands in for NGUI's UIRect: the anchor settings src reads and writes. Anchors are kept, not laid out.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
	}

	public class AnchorPoint
	{
		public int absolute;
		internal Transform target;
	}

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;
	public AnchorPoint topAnchor = new AnchorPoint();

	internal Transform anchorTarget;

	public void SetAnchor(Transform t)
	{
		anchorTarget = t;
		topAnchor.target = t;
	}

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		SetAnchor(go);
		topAnchor.absolute = top;
	}

	public void ResetAndUpdateAnchors()
	{
	}
}
