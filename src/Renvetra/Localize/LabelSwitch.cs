/*
 * Wraps the UILabel component on a GameObject so callers can read and write its text and reach or
 * add the LocalizeLabel beside it.
 */
using UnityEngine;

namespace Renvetra.Localize
{
	public class LabelSwitch
	{
		private UILabel		_label;

		public LabelSwitch(UILabel label)
		{
			_label		= label;
		}

		public static System.Type GetLabelType()
		{
			return typeof(UILabel);
		}

		public static LabelSwitch GetLabel(MonoBehaviour obj)
		{
			return new LabelSwitch(obj.GetComponent<UILabel>());
		}

		public static void SetText(MonoBehaviour obj, string content)
		{
			// GetComponent returns null when no UILabel is present, so this line then throws.
			obj.GetComponent<UILabel>().text = content;
		}

		public string		text {
			get { return _label.text; }
			set { _label.text = value; }
		}

		public LocalizeLabel GetLocalizeLabel()
		{
			return _label.GetComponent<LocalizeLabel>();
		}

		public MonoBehaviour GetObject()
		{
			return _label;
		}

		public LocalizeLabel AddLocalizeLabel()
		{
			// Adds a new LocalizeLabel on every call, even if one already exists.
			return _label.gameObject.AddComponent<LocalizeLabel>();
		}

	}
}
