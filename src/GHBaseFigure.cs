/*
 * Holds the six renderers that skin prefabs write meshes and materials into. SetBase copies
 * another figure's renderer references, so both then point at the same renderers.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GHBaseFigure : MonoBehaviour
	{
		public SkinnedMeshRenderer Hair;
		public SkinnedMeshRenderer Face;
		public SkinnedMeshRenderer Shirt;
		public SkinnedMeshRenderer Short;
		public SkinnedMeshRenderer Shoes;
		public SkinnedMeshRenderer Head;

		protected void SetBase (GHBaseFigure source)
		{
			Hair = source.Hair;
			Face = source.Face;
			Shirt = source.Shirt;
			Short = source.Short;
			Shoes = source.Shoes;
			Head = source.Head;
		}
	}
}
