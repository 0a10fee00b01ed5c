/*
 * Shows the card tab for one side and wires its value, setup and list parts together. Each part
 * gets Refresh as its change callback, so an edit in one redraws all three.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class TacticCard : MonoBehaviour
	{
		public GameObject TabCT;
		public GameObject TabTR;
		public TacticCardValue CardValue;
		public TacticCardSetup CardSetup;
		public TacticCardList CardList;

		public TacticCard()
		{ }

		public void Initialize(bool isCT)
		{
			TabCT.SetActive(isCT);
			TabTR.SetActive(!isCT);

			CardValue.Initialize(isCT);
			CardSetup.Initialize(isCT, CardList.ShowTooltip, Refresh, CardList.FillCard);
			CardList.Initialize(isCT, Refresh);

			TutorialManager.HandleTutorialUI(7, () =>
			{
				CardList.GetFirstCard().TacticShowPopupLevelup();
			});
		}

		public void Refresh()
		{
			CardValue.Refresh();
			CardSetup.Refresh();
			CardList.Refresh();
		}
	}
}
