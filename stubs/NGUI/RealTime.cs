// Stands in for NGUI's RealTime: the frame's time step, unscaled (tweens that ignore time scale use it).
using UnityEngine;

public static class RealTime
{
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
