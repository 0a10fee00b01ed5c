/*
 * Named price entry keyed by PriceID, with a floating-point price.
 */
namespace TELVILIO {
	public class GamePrice: BaseDataSystem {
		public string PriceID;
		public string Name;
		public float Price;

		public string DataID {
			get { return PriceID; }
		}
	}
}
