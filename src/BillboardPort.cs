/*
 * Exposes two corner transforms and a UI widget as inspector-assignable fields.
 */
using UnityEngine;

public class BillboardPort : MonoBehaviour {

    public Transform TopLeft;
    public Transform BottomRight;
    public UIWidget Widget;

}
