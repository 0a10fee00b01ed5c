/*
 * Explains a missing storage permission in an in-scene panel rather than a screen popup. The panel
 * is created inactive; each Show method sets the text, stores the OK callback and activates it.
 * Close hides the panel and runs that callback.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopupPermission : MonoBehaviour
	{
		public UILabel PermissionText;

		private EventDelegate.Callback _onClose;

		public static PopupPermission GenerateInActivePopup(GameObject permissionObject, Transform parent)
		{
			var popup = UtilGeneral.InstantiateObject<PopupPermission>(permissionObject, parent);
			popup.gameObject.SetActive(false);
			return popup;
		}

		private void SetTextData(string text)
		{
			PermissionText.text = text;
		}

		public void ShowTextNeverGranted(EventDelegate.Callback onOk)
		{
			_onClose = onOk;

			// The second placeholder names the app as it appears in the device settings path.
			var title = string.Format("To play {0},  please enable storage permission from your device settings > {1} > Permissions.", UtilName.GetFormattedApplicationName(), UtilName.GetApplicationName());

			var finalStr = string.Format("{0}", title);

			SetTextData(finalStr);

			gameObject.SetActive(true);
		}

		public void ShowTextPermissionRequired(EventDelegate.Callback onOk)
		{
			_onClose = onOk;

			var title = "Storage Permission required";

			var desc = string.Format("To play {0}, please grant storage permission. This allows this game to load game assets.", UtilName.GetFormattedApplicationName());

			var finalStr = string.Format("{0}\n\n{1}", title, desc);

			SetTextData(finalStr);

			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
			UtilGeneral.ExecuteCallback(ref _onClose);
		}
	}
}
