/*
 * Coordinates the reveal of scouted players on either a single podium or the multi-podium
 * carousel, along with the info panel. Each Prepare overload records the mode, remaining count and
 * shop or ticket data. ShowPodium reveals the next podium. Next either closes the panel or clears
 * the podium, counts down and rotates to the next one. ResetPodium is a coroutine that tears
 * everything down and then runs the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace TELVILIO
{
	public class ScoutPodium : MonoBehaviour 
	{
		public PanelGetPlayer GetPlayer;
		public ScoutPodiumSingle Single;
		public ScoutPodiumMultiple Multiple;
		public ScoutInfo Info;
	    public Camera Camera3D;
		
		private bool _isMultiple = false;
		private int _remaining = 0;
	    private ConfShopGacha _shopData = null;
	    private ConfTicketGacha _ticketData = null;

		public Podium CurrentPodium
		{
			// The single or multi podium is chosen by the mode set in the last Prepare call.
			get { return !_isMultiple ? Single.CurrentPodium : Multiple.CurrentPodium; }
		}

		public void Prepare(SelfUserPlayerData playerData, ConfShopGacha shopData, ConfTicketGacha ticketData)
		{
			_remaining = 0;
			_isMultiple = false;
		    _shopData = shopData;
            _ticketData = ticketData;

			Single.Prepare(playerData);

			// Only the single path fills the info panel here; the multi path fills it through
			// ChangePlayerInfo.
			Info.SetInfo(playerData, _remaining, this._shopData, this._ticketData);
		}

		public void Prepare(List<SelfUserPlayerData> playerList, ConfShopGacha shopData, ConfTicketGacha ticketData)
		{
			// Remaining excludes the player about to be shown: a five-player list gives 4.
			this._remaining = playerList.Count - 1;
			this._isMultiple = true;
		    _shopData = shopData;
            _ticketData = ticketData;

			Multiple.Prepare(playerList);
		}

		public void Next()
		{
			if (this._remaining == 0)
			{
				GetPlayer.Close();
			}
			else
			{
				// The VFX is switched off before EmptyCurrentPodium, because CurrentPodium is null
				// afterwards.
				this.CurrentPodium.SetActiveVFX(false);
				Info.gameObject.SetActive(false);

				EmptyCurrentPodium();

				_remaining = _remaining - 1;
				GetPlayer.PlayNextGacha();
				GetPlayer.ActiveOverlayCollider();
				Multiple.RotatePodium();
			}
		}

		public void ChangePlayerInfo()
		{
			this.Info.SetInfo(Multiple.CurrentPlayerData(), this._remaining, this._shopData, this._ticketData);
		}

		public void ShowPodium()
		{
			if (this._isMultiple)
			{
				this.Multiple.Show();
			}
			else
			{
				this.Single.Show();
			}
		}

	    public void EmptyCurrentPodium()
	    {
	        // Only the podium of the current mode is cleared; the other mode's reference is kept.
	        if (_isMultiple && Multiple.CurrentPodium != null)
	        {
	            Multiple.CurrentPodium = null;
	        }
	        else if(!_isMultiple && Single.CurrentPodium != null)
	        {
                Single.CurrentPodium = null;
            }  
	    }

		public IEnumerator ResetPodium(EventDelegate.Callback callback)
		{
		    // The 3D camera stays off while the reset spans several frames, and is turned back on
		    // only at the end.
		    this.Camera3D.enabled = false;
		    this.Info.gameObject.SetActive(false);

		    if (Single.CurrentPodium != null)
		    {
		        Single.CurrentPodium.ResetAnim();
                // One frame passes after the reset trigger before the podium object is disabled.
                yield return null;
                Single.CurrentPodium.gameObject.SetActive(false);
		    }
		    Single.gameObject.SetActive(false);

		    // PodiumList is null until the multi Prepare has run at least once.
		    if (Multiple.PodiumList != null && Multiple.PodiumList.Count > 0)
		    {
		        foreach (Podium podium in Multiple.PodiumList)
		        {
		            podium.ResetAnim();
		            yield return null;
                    podium.gameObject.SetActive(false);
		        }
		    }
            Multiple.ResetPodiumRotation();
		    Multiple.gameObject.SetActive(false);
			
            EmptyCurrentPodium();

		    GetPlayer.gameObject.SetActive(false);
			GetPlayer.ActiveOverlayCollider();

		    this.Camera3D.enabled = true;


            Debug.Log("Reset done.");
			if (callback != null) { callback(); };
		}
	}
}
