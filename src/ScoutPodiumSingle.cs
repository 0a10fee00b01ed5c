/*
 * Single-pull podium: Prepare resets the container and puts the figure on the hidden tier podium,
 * and Show reveals it and stores it as CurrentPodium. Show must follow Prepare.
 */
using UnityEngine;

namespace TELVILIO
{
	public class ScoutPodiumSingle : MonoBehaviour 
	{
		public PodiumContainer Container;

		private SelfUserPlayerData _playerData;

		public Podium CurrentPodium { get; set; }

		public void Prepare(SelfUserPlayerData playerData)
		{
			this._playerData = playerData;
			this.Container.ResetPodium();

			// Set 3D Model
			var podium = this.Container.GetPodium(playerData.PlayerType);

			// Assign custom model with equipment
			podium.InitFigure(playerData);
		}

		public void Show()
		{
			this.CurrentPodium = this.Container.SetPodium(this._playerData.PlayerType);
			Debug.Log(string.Format("Display for id: {0}", this._playerData.PlayerID));
		}
	}
}
