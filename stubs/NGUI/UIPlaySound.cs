// Stands in for NGUI's UIPlaySound: holds the clip a click would play (audio is silent here).
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
}
