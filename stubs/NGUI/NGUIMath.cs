// Stands in for NGUI's NGUIMath: the spring step src calls (SpringCamera).
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Moves from toward to as a spring of the given strength would over deltaTime seconds.</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float t = 1f - (float)System.Math.Exp(-strength * deltaTime);
		return Vector3.Lerp(from, to, t);
	}
}
