/*
 * Six skin types, each copying its mesh and material onto one renderer of the figure: Short, Face,
 * Shoes, Hair, Head or Shirt.
 */
using UnityEngine;

namespace TELVILIO
{
	using Skin = GHFigureController;

	public class BottomSkin : GHFigureCustomEquip
	{
		public override void ChangeSkin (Skin figureSkin)
		{
			ChangeEquip(figureSkin.Short);
		}
	}

	public class FaceSkin : GHFigureCustomEquip
	{
		public override void ChangeSkin (Skin figureSkin)
		{
			ChangeEquip(figureSkin.Face);
		}
	}

	public class FootwearSkin : GHFigureCustomEquip
	{
		public override void ChangeSkin (Skin figureSkin)
		{
			ChangeEquip(figureSkin.Shoes);
		}
	}

	public class HairSkin : GHFigureCustomEquip
	{
		public override void ChangeSkin (Skin figureSkin)
		{
			ChangeEquip(figureSkin.Hair);
		}
	}

	public class HeadSkin : GHFigureCustomEquip
	{
		public bool HideHair;

		public override void ChangeSkin (Skin figureSkin)
		{
			ChangeEquip(figureSkin.Head);
			// A head item with HideHair set hides the hair; a later default or missing head turns
			// the hair back on in the controller.
			figureSkin.Hair.gameObject.SetActive(!HideHair);
		}
	}

	public class TorsoSkin : GHFigureCustomEquip
	{
		public override void ChangeSkin (Skin figureSkin)
		{
			ChangeEquip(figureSkin.Shirt);
		}
	}
}
