/*
 * Opens the shared selection panel and fills it with costumes of this component's CostumeType,
 * activating the panel before Show runs.
 */
using UnityEngine;



namespace TELVILIO
{
	public class ShowSelectSkins : MonoBehaviour
	{
		public SelectSkinContainer SelectSkins;
		public EnumCostume CostumeType;
		

		public void ShowSelectSkin()
		{
			SelectSkins.gameObject.SetActive(true);

			SelectSkins.Show(CostumeType);
		}
	}
}
