/*
 * Holds references to a clock widget, its fill tween and play tween.
 */
using UnityEngine;

namespace TELVILIO
{
public class PlayerProgressClock : MonoBehaviour 
{
	public UIWidget Widget;
	public TweenFill Fill;
	public UIPlayTween PlayTween;
}
}
