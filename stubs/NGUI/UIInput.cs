// Stands in for NGUI's UIInput: a text field that holds its value.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] private string _value = "";

	public string value
	{
		get { return _value; }
		set { _value = value ?? ""; }
	}
}
