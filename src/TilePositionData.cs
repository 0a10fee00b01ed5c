/*
 * Holds a mutable pair of integer tile coordinates.
 */
namespace TELVILIO{
	public class TilePositionData {

		public int X;
		public int Y;

		/// <summary>
		/// Leaves X and Y at zero.
		/// </summary>
		public TilePositionData(){}

		public TilePositionData(int x,int y){
			this.X=x;
			this.Y=y;
		}
	}
}
