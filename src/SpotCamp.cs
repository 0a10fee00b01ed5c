/*
 * Scene marker holding camping settings: a range defaulting to -45 and 45, a direction, priority
 * flags and a group number.
 */
using UnityEngine;

namespace TELVILIO
{
public class SpotCamp : MonoBehaviour 
{
	public float CampMaxLeft = -45;
	public float CampMaxRight = 45;
	public float CampDirection;
	public bool SniperPriority;
	public bool LowPriority;
	public int GroupNumber ;
}
}
