/*
 * Instantiates the figure prefab for a gender under a container. LoadNewFigure always creates a
 * new instance and leaves any earlier one in place. LoadNewFigureWithCheck keeps the current
 * instance when the gender matches, destroys and replaces it when the gender changes, and returns
 * it inactive. An empty _currentGenderModel marks that nothing has been loaded yet.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GHFigureSpawner : MonoBehaviour
	{
		private GHFigureController _currentFigure;

		private string _currentGenderModel = string.Empty;

		public GHFigureController LoadNewFigure (SelfUserPlayerData playerData, Transform container)
		{
			string gender = playerData.GenderInString();
			string path = string.Format("3D Assets/Player/Figure_{0}", gender);
			_currentFigure = UtilGeneral.InstantiateObject(path, container).GetComponent<GHFigureController>();

			_currentGenderModel = gender;

			return _currentFigure;
		}

		public GHFigureController LoadNewFigureWithCheck (SelfUserPlayerData playerData, Transform container)
		{
			string gender = playerData.GenderInString();
			string path = string.Format("3D Assets/Player/Figure_{0}", gender);

			if ( _currentGenderModel == string.Empty )
			{
				_currentGenderModel = gender;
				_currentFigure = UtilGeneral.InstantiateObject(path, container).GetComponent<GHFigureController>();
			}
			else if ( _currentGenderModel != gender )
			{
				_currentGenderModel = gender;
				Destroy(_currentFigure.gameObject);
				_currentFigure = UtilGeneral.InstantiateObject(path, container).GetComponent<GHFigureController>();
			}

			_currentFigure.gameObject.SetActive(false);

			return _currentFigure;
		}
	}
}
