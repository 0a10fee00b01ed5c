/*
 * Keeps a male and a female figure in the scene, shows the one matching a gender and stores it as
 * the current figure. Costume changes go to that figure, so InitCustomFigure or InitDefaultFigure
 * must run before ChangeOneCostumePart, because _currentFigure starts null.
 */
using UnityEngine;

namespace TELVILIO
{
	using ModelType = GHFigureController;

	public class GHFigureContainer : MonoBehaviour
	{
		public ModelType MaleFigure;
		public ModelType FemaleFigure;

		private ModelType _currentFigure = null;

		public ModelType CurrentFigure
		{
			get { return _currentFigure; }
		}

		public ModelType InitCustomFigure (BasePlayerData playerData)
		{
			_currentFigure = GetFigure(playerData.Gender);
			_currentFigure.ChangeWholeFigure(playerData);

			return _currentFigure;
		}

		public void InitDefaultFigure (bool isMale)
		{
			_currentFigure = GetFigure(isMale);
			_currentFigure.DefaultWholeFigure(UtilCostume.GenderString(isMale));
		}

		public void ChangeOneCostumePart (string playerID, string costumeID, EnumCostume costumeType)
		{
			SelfUserPlayerData player = SelfUserData.GetInstance().GetPlayer(playerID);

			if ( player == null )
			{
				Debug.LogError("PlayerID not found.");
				return;
			}

			// Head costumes are tinted with the player's hair color; every other costume part uses
			// the skin color.
			int skinColor = costumeType == EnumCostume.PellanoHead
							? player.PellaNo.Avatar.HairColor
							: player.PellaNo.Avatar.SkinColor;

			ChangeOneCostumePart(costumeID, costumeType, player.GenderInString(), skinColor);
		}

		public void ChangeOneCostumePart (string costumeID, EnumCostume costumeType, string gender, int skinColor)
		{
			// The controller takes the skin color before the gender, the reverse of this method's
			// parameter order.
			_currentFigure.ChangeOneCostumePart(costumeID, costumeType, skinColor, gender);
		}

		public ModelType GetFigure (bool isMale)
		{
			// Shows only the requested figure and hides the other, but leaves _currentFigure
			// unchanged.
			MaleFigure.gameObject.SetActive(isMale);
			FemaleFigure.gameObject.SetActive(!isMale);
			return !isMale ? FemaleFigure : MaleFigure;
		}

		public void SetActiveAllFigure (bool isActive)
		{
			MaleFigure.gameObject.SetActive(isActive);
			FemaleFigure.gameObject.SetActive(isActive);
		}
	}
}
