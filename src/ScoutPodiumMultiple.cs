/*
 * Runs a multi pull on a carousel of podium containers, with one player per container by index.
 * Prepare resets every container and places each player's figure on its tier podium while it is
 * still hidden. Show then advances the index, reveals that container's podium and records it for
 * reset. RotatePodium tweens the carousel a further 72°, a fifth of a full turn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
	public class ScoutPodiumMultiple : MonoBehaviour
	{
		private const float _anglePodium = 72f;

		public TweenRotation PodiumMulti;
		public UIPlayTween PlayTween;
		public PodiumContainer[] Containers;

		public Podium CurrentPodium { get; set; }
		public List<Podium> PodiumList { get { return _podiumList; } }

		private List<SelfUserPlayerData> _playerlist;
		private int _index;

		private Vector3 _newRotation;
		private List<Podium> _podiumList;

		public void Prepare(List<SelfUserPlayerData> playerList)
		{
			this._playerlist = playerList;
			// Starting at -1 makes the first Show land on index 0.
			this._index = -1;
			this._podiumList = new List<Podium>();

			for (int i = 0; i < Containers.Length; i++)
			{
				Containers[i].ResetPodium();
				// The player list is indexed once per container, so it needs at least
				// Containers.Length entries.
				var data = playerList[i].PlayerType;

				// Set 3D Model
				var podium = Containers[i].GetPodium(data);

				// Assign custom model with equipment
				podium.InitFigure(playerList[i]);
			}
		}

		public void Show()
		{
			_index = _index + 1;
			
			Debug.Log(string.Format("Display for id: {0}", _playerlist[_index].PlayerID));
			var data = _playerlist[_index].PlayerType;

			// Set 3D Model
			var podium = Containers[_index].SetPodium(data);

			CurrentPodium = podium;
			_podiumList.Add(podium);
		}

		/// <summary>
		/// Advances and logs only; nothing is shown and CurrentPodium is not changed.
		/// </summary>
		public void NextPodium()
		{
			this._index = this._index + 1;
			Debug.Log(string.Format("Display for id: {0}", _playerlist[_index].PlayerID));
		}

		public SelfUserPlayerData CurrentPlayerData()
		{
			return _playerlist[_index];
		}

		public void RotatePodium()
		{
			var currentRot = PodiumMulti.transform.rotation.eulerAngles;
			_newRotation = currentRot + new Vector3(0, _anglePodium, 0);
			PodiumMulti.from = currentRot;
			PodiumMulti.to = _newRotation;

			PlayTween.Play(true);
		}

        public void SkipPodiumRotation()
        {
            PodiumMulti.enabled = false;
            // Disabling the tween stops it from overwriting the jump to the target stored by the
            // last RotatePodium.
            PodiumMulti.transform.localRotation = Quaternion.Euler(_newRotation);
        }

		public void ResetPodiumRotation()
		{
			PodiumMulti.transform.localRotation = Quaternion.identity;
			PodiumMulti.from = Vector3.zero;
			PodiumMulti.to = Vector3.zero;
			_newRotation = Vector3.zero;
			// A fresh list drops the podiums recorded for the previous pull.
			_podiumList = new List<Podium>();
		}
	}
}
