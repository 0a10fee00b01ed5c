/*
 * Shows either the normal or the sale price widget and hides the other, so only one of them is
 * active at a time.
 */
using UnityEngine;

namespace TELVILIO
{
	public class WarehousePrice: MonoBehaviour {

		public ShopPriceNormal PriceNormal;
		public ShopPriceSale PriceSale;


		public void DisplayPriceNormal(int price, bool isPremium) {
			PriceNormal.gameObject.SetActive (true);
			PriceSale.gameObject.SetActive (false);
		}

		public void DisplayPriceSale(int before, int after, bool isPremium) {
			PriceNormal.gameObject.SetActive (false);
			PriceSale.gameObject.SetActive (true);
		}

	}
}
