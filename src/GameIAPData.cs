/*
 * In-app purchase entry mapping an IapID to its Android and iOS store SKUs.
 */
namespace TELVILIO {
	public class GameIAPData: BaseDataSystem {
		public string IapID;
		public string AndroidSKU;
		public string IosSKU;

		public string DataID {
			get { return IapID; }
		}
	}
}
