// Stands in for NGUI's UIGrid: lays its children out in one row, a fixed cell width apart, in child
// order (inactive ones skipped when hideInactive), when it starts and when Reposition is called.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	private const float CellWidth = 200f;

	public bool hideInactive;

	private void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		int slot = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(slot * CellWidth, 0f, child.localPosition.z);
			slot++;
		}
	}
}
