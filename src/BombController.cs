/*
 * Tracks the match's single bomb through planting, dropping and pickup. A planted bomb counts down
 * once per match tick until it explodes. PrepareGame resets every state flag and hides the object.
 * PlaceBomb and DropBomb show the bomb at a player's position, and RemoveBomb and RetrieveBomb
 * hide it again. MatchUpdate is driven once per tick from outside and runs the countdown only
 * while IsActivated is set.
 */
using UnityEngine;

namespace TELVILIO
{
	public class BombController : MonoBehaviour
	{
		// Components
		public GameObject           Explosion;
		public GameObject           BombUI;
		public AudioSource          SoundSource;
		
		// State
		public bool                 IsActivated;
		public bool                 IsDropped;
		public bool                 IsExploded;
		public float                TimeCountdown;
		
		// Data
		public DataBomb             PlantSite;
		
		// Event Data
		private PlayerController    _bomber;
		private PlayerController    _dropper;
		
		private void OnEnable()
		{
			BombUI.SetActive(true);
		}
		
		private void OnDisable()
		{
			if (BombUI != null)
			{
				BombUI.SetActive(false);
			}
		}
		
		/// <summary>
		/// Returns the bomb to its start-of-round state. Deactivating the object also hides BombUI
		/// through OnDisable.
		/// </summary>
		public void PrepareGame()
		{
			_bomber = null;
			_dropper = null;
			PlantSite = null;
			
			IsActivated = false;
			IsDropped = false;
			IsExploded = false;
			TimeCountdown = 0;
			
			Explosion.SetActive(false);
			gameObject.SetActive(false);
		}
		
		#region Mechanic Method
		
		public void PlaceBomb(PlayerController bomber)
		{
			_bomber = bomber;

			// Chooses the bomb site whose centre area matches the area the bomber stands in. If
			// several sites match, the last one in BombList wins; if none matches, PlantSite keeps
			// its earlier value.
			foreach (DataBomb data in MatchController.Instance.Map.BombList)
			{
				if (data.BombCenter.Area == bomber.MoveArea)
				{
					PlantSite = data;
				}
			}
			
			IsActivated = true;
			// The countdown is in seconds and MatchUpdate subtracts ConstMatch.SecondsPerTick from
			// it each tick. For example, 35 seconds at 0.1 seconds per tick runs out after 350
			// ticks.
			TimeCountdown = 35f;

			gameObject.SetActive(true);

			this.gameObject.transform.position = bomber.MovePosition;
		}
		
		public void RemoveBomb()
		{
			IsActivated = false;
			gameObject.SetActive(false);
		}
		
		public void DropBomb(PlayerController dropper)
		{
			_dropper = dropper;
			
			IsDropped = true;
			
			gameObject.SetActive(true);
			
			// A dropped bomb goes to the dropper's MoveTarget, whereas a planted bomb goes to the
			// bomber's MovePosition.
			this.gameObject.transform.position = dropper.MoveTarget;
		}
		
		public void RetrieveBomb(PlayerController player)
		{
			IsDropped = false;

			// DropBomb must have run first, because _dropper is only set there.
			_dropper.Model.HaveBomb = false;

			gameObject.SetActive(false);
		}
		
		#endregion

		public void MatchUpdate()
		{
			if (IsActivated)
			{
				TimeCountdown -= ConstMatch.SecondsPerTick;
				
				// On expiry the explosion sound plays and the player passed to PlaceBomb gets a
				// BombExplode stat. The match is then notified and the explosion object is shown.
				if (TimeCountdown <= 0)
				{
					IsExploded = true;

					SoundSource.PlayOneShot(MatchController.Instance.AssetPool.GetSound(MatchPool.Sound.BombExploded));
						
					_bomber.Stats.AddStat(DataPlayerStats.StatsType.BombExplode);
							
					MatchController.Instance.NotifyBombExplode();
					Explosion.SetActive(true);
				}
			}
		}
	}
}
