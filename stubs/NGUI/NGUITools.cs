// Stands in for NGUI's NGUITools: the camera lookup, screen size and editor dirty mark src calls.
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	/// <summary>The camera of a UICamera on that layer, else the main camera.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (UICamera cam in UICamera.list.items)
		{
			if (cam != null && cam.gameObject.layer == layer && cam.cachedCamera != null) return cam.cachedCamera;
		}
		return Camera.main;
	}

	/// <summary>Marks an object changed for the editor: nothing to do at run time.</summary>
	public static void SetDirty(Object obj, string undoName = "Undo")
	{
	}
}
