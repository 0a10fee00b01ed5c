// Stands in for NGUI's UIButtonColor: holds the state it is set to (the colours are not drawn).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Disabled,
	}

	internal State state = State.Normal;

	public void SetState(State newState, bool instant)
	{
		state = newState;
	}
}
