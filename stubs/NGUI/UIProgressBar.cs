// Stands in for NGUI's UIProgressBar: holds a value and runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private float _value = 1f;
	[SerializeField] private float _alpha = 1f;

	public float value
	{
		get { return _value; }
		set { Set(value); }
	}

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = value; }
	}

	/// <summary>Sets the value, kept within 0..1; onChange runs when it changed and notify is set.</summary>
	public void Set(float val, bool notify = true)
	{
		val = Mathf.Clamp01(val);
		if (_value == val) return;
		_value = val;
		if (notify) EventDelegate.Execute(onChange);
	}
}
