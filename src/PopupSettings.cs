/*
 * Offers a choice between graphics quality levels 0 and 1. Each click applies the level, saves it
 * in device persistence, and redraws which button is marked.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopupSettings : SimpleExtendPopup<PopupSettings>
	{
		[SerializeField] 
		private GameObject _buttonLow;

		[SerializeField]
		private GameObject _buttonHigh;

		private void Start()
		{
			RefreshUI();
		}

		/// <summary>
		/// Shows the second child of the button that matches the current level and hides it on the
		/// other. Any level other than 0 or 1 leaves both unchanged.
		/// </summary>
		private void RefreshUI()
		{
			if(QualitySettings.GetQualityLevel()==0)
			{
				_buttonHigh.transform.GetChild(1).gameObject.SetActive(false);
				_buttonLow.transform.GetChild(1).gameObject.SetActive(true);
			}
			
			if(QualitySettings.GetQualityLevel()==1)
			{
				_buttonHigh.transform.GetChild(1).gameObject.SetActive(true);
				_buttonLow.transform.GetChild(1).gameObject.SetActive(false);
			}
		}

		public static void ShowPopup(EventDelegate.Callback onFinished)
		{
			PopupSettings popup = ScreenShowPopup("Prefab UI/Popup Graphic Options");
			popup.Show(onFinished);
		}
		
		/// <summary>
		/// Only stores the close callback. The buttons are first drawn in Start.
		/// </summary>
		public void Show(EventDelegate.Callback onFinished)
		{
			OnClose = onFinished;
		}

		public void OnClickLowQuality()
		{
			UtilQuality.SetQualitySettings(0);
			BasePersistenceSystem<DevicePersistenceSystem>.GetInstance().DevAuth.SetQuality(0);
			RefreshUI();
		}
		
		public void OnClickHighQuality()
		{
			UtilQuality.SetQualitySettings(1);
			BasePersistenceSystem<DevicePersistenceSystem>.GetInstance().DevAuth.SetQuality(1);
			RefreshUI();
		}
	}
}
