/*
 * Shows one win or loss mark in a cup progress checklist, and SetViewActive shows or hides both of
 * its sprites together.
 */
using UnityEngine;

namespace TELVILIO
{
	public class ChecklistCupProgress : MonoBehaviour
	{
		[SerializeField]
		UISprite _spriteBackground;

		[SerializeField]
		UISprite _spriteChecklist;


		public void SetupView(bool isWin)
		{
			UtilColor.SetCupChecklistColor(_spriteBackground, isWin);
			UtilImage.SetCupChecklist(_spriteChecklist, isWin);
		}


		public void SetViewActive(bool isActive)
		{
			_spriteBackground.enabled = isActive;
			_spriteChecklist.enabled = isActive;
		}
	}
}
