/*
 * At Awake, fills the UILabel beside it with the current text for localizeKey, unless the key is
 * 0.
 */
using UnityEngine;

namespace Renvetra.Localize
{
	public class LocalizeLabel : MonoBehaviour
	{
		[SerializeField]
		public LocalizeKey		localizeKey;

		private void Awake()
		{
			if(localizeKey != 0)
				LabelSwitch.SetText(this, Localize.Get(localizeKey));
		}
	}

}
