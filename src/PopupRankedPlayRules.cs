/*
 * Shows the ranked rules as a popup whose only control is a close button. The static helper loads
 * the prefab, then ShowRules stores the caller's close callback and binds the button to Close.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopupRankedPlayRules : SimpleExtendPopup<PopupRankedPlayRules>
	{
		#region Fields
		[Header( "Buttons" )]
		[ SerializeField ]	private ButtonTELVILIO _buttonClose;
		#endregion
		#region Methods
		public static void ShowPopupRules( EventDelegate.Callback onClose )
		{
			PopupRankedPlayRules popup = ScreenShowPopup( "Prefab UI/Popup Ranked Play Rules" );
			popup.ShowRules( onClose );
		}
		public void ShowRules( EventDelegate.Callback onClose )
		{
			OnClose = onClose;

			EventDelegate.Set( _buttonClose.OnFinished, Close );
		}
		#endregion
	}
}
