/*
 * Dresses a figure by loading skin prefabs from Resources paths built from a part folder, an ID or
 * type, a color and a gender string. Each prefab copies its mesh and material onto one of the
 * inherited renderers. The head slot also switches between showing the Head renderer and showing
 * Hair, and a missing asset falls back to hair shown with no head item.
 */
using UnityEngine;

namespace TELVILIO
{
	using SkinType = GHFigureCustomEquip;

	public class GHFigureController : GHBaseFigure
	{
		public GHFigureViewer Viewer;
		public Transform Pelvis;

		public void DefaultWholeFigure (string gender)
		{
			// The default look loads fixed asset names for hair, face, shirt, short and shoes, and
			// has no head item.
			var hairAsset = UtilGeneral.GetPrefabAsset<SkinType>("3D Assets/Player/Hair/FigureHair_001_1_" + gender);
			var faceAsset = UtilGeneral.GetPrefabAsset<SkinType>("3D Assets/Player/Face/FigureFace_001_0_" + gender);
			var shirtAsset = UtilGeneral.GetPrefabAsset<SkinType>("3D Assets/Player/Shirt/FigureShirt_Ordinary_0_" + gender);
			var shortAsset = UtilGeneral.GetPrefabAsset<SkinType>("3D Assets/Player/Short/FigureShort_Ordinary_0_" + gender);
			var shoesAsset = UtilGeneral.GetPrefabAsset<SkinType>("3D Assets/Player/Shoes/FigureShoes_Ordinary_0_" + gender);

			Head.gameObject.SetActive(false);
			Hair.gameObject.SetActive(true);

			hairAsset.ChangeSkin(this);
			faceAsset.ChangeSkin(this);
			shirtAsset.ChangeSkin(this);
			shortAsset.ChangeSkin(this);
			shoesAsset.ChangeSkin(this);
		}

		public void ChangeWholeFigure (BasePlayerData playerData)
		{
			var ghPlayerData = playerData.PellaNo;
			string gender = playerData.GenderInString();

			int hairColor = ghPlayerData.Avatar.HairColor;
			int skinColor = ghPlayerData.Avatar.SkinColor;

			// An empty shirt, short or shoes ID falls back to the player's default costume ID. The
			// head slot gets no fallback, so an empty head ID means no head item.
			string defaultCostumeID = playerData.GetDefaultCostumeID();

			# region process costume default id.
			string shirtID = GetProcessedCostumeID(defaultCostumeID, ghPlayerData.Costume.Shirt);
			string bottomID = GetProcessedCostumeID(defaultCostumeID, ghPlayerData.Costume.Short);
			string footwearID = GetProcessedCostumeID(defaultCostumeID, ghPlayerData.Costume.Shoes);
			# endregion

			ChangeOneBodyPart(ghPlayerData.Avatar.FaceType, EnumBodyPart.Face, skinColor, gender);
			// Hair is tinted with the hair color, while face, torso, bottom and footwear use the
			// skin color.
			ChangeOneBodyPart(ghPlayerData.Avatar.HairType, EnumBodyPart.Hair, ghPlayerData.Avatar.HairColor, gender);

			ChangeOneCostumePart(ghPlayerData.Costume.Head, EnumCostume.PellanoHead, hairColor, gender);
			ChangeOneCostumePart(shirtID, EnumCostume.PellanoTorso, skinColor, gender);
			ChangeOneCostumePart(bottomID, EnumCostume.PellanoBottom, skinColor, gender);
			ChangeOneCostumePart(footwearID, EnumCostume.PellanoFootwear, skinColor, gender);
		}

		public void ChangeOneBodyPart (int partType, EnumBodyPart bodyPart, int color, string gender)
		{
			string folderPath = UtilCostume.GetFolderBodyPart(bodyPart);
			// Body-part types are zero-padded to three digits, so folder Hair, type 3 and color 2
			// give 3D Assets/Player/Hair/FigureHair_003_2_ followed by the gender string.
			string path = string.Format("3D Assets/Player/{0}/Figure{0}_{1:000}_{2}_{3}", folderPath, partType, color, gender);

			ChangeOnePart(path, false);
		}

		public void ChangeOneCostumePart (string costumeID, EnumCostume costumeType, int skinColor, string gender)
		{
			#region special part
			var isHeadGHCostume = costumeType == EnumCostume.PellanoHead;

			if ( isHeadGHCostume )
			{
				// An empty or default head costume hides Head, shows Hair and returns without
				// loading any asset.
				if ( string.IsNullOrEmpty(costumeID) || UtilCostume.IsDefaultGHCostume(costumeID) )
				{
					Head.gameObject.SetActive(false);
					Hair.gameObject.SetActive(true);
					return;
				}

				Head.gameObject.SetActive(true);
			}
			#endregion

			string folderPath = UtilCostume.GetFolderCostume(costumeType);
			// Unlike body parts, the costume ID goes into the path as given, with no padding.
			string resourcePath = string.Format("3D Assets/Player/{0}/Figure{0}_{1}_{2}_{3}", folderPath, costumeID, skinColor, gender);

			ChangeOnePart(resourcePath, isHeadGHCostume);
		}

		private void ChangeOnePart (string path, bool isHead)
		{
			var asset = UtilGeneral.GetPrefabAsset<SkinType>(path);
			// Whichever part is missing, the figure falls back to hair shown and head hidden
			// before the warning.
			if ( asset == null )
			{
				Head.gameObject.SetActive(false);
				Hair.gameObject.SetActive(true);

				Debug.LogWarning(string.Format("Asset {0} not found in Resources folder.", path));
				return;
			}

			asset.ChangeSkin(this);
		}

		public void ChangeSkin (SkinType skin)
		{
			skin.ChangeSkin(this);
		}

		private string GetProcessedCostumeID (string defaultCostumeID, string costumeID)
		{
			return !string.IsNullOrEmpty(costumeID) ? costumeID : defaultCostumeID;
		}
	}
}
