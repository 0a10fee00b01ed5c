/*
 * Base for skin prefabs: subclasses pick a target renderer in ChangeSkin and call ChangeEquip,
 * which assigns Source's shared mesh and material to it.
 */
using UnityEngine;

namespace TELVILIO
{
	using FigureController = GHFigureController;

	public class GHFigureCustomEquip : MonoBehaviour
	{
		public SkinnedMeshRenderer Source;

		public virtual void ChangeSkin (FigureController figureSkin) { }

		protected void ChangeEquip (SkinnedMeshRenderer target)
		{
			target.sharedMesh = Source.sharedMesh;
			target.sharedMaterial = Source.sharedMaterial;
		}
	}
}
