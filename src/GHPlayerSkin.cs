using UnityEngine;

namespace TELVILIO
{
	using Skin = GHFigureController;

	/// <summary>
	/// Each skin subclass copies its mesh into one slot of the figure; the slot is picked by the
	/// subclass.
	/// </summary>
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
}
