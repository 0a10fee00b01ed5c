// Stands in for NGUI's UIButtonScale (src only finds and removes it).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
