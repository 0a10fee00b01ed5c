/*
 * Holds the working copy of one player's costumes while the profile popup is open. Initialize
 * copies the player's everyday and match costumes into a PopupProfileActionData and clears the
 * changed flag. ChangeCostume edits that copy and marks which group changed. GetData hands the
 * copy to the request. StoreDataToOriginal writes it back into the matching SelfUserData player
 * after the server accepts it.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Serializable with serialized private fields, so Unity can store and show the working copy
	/// held in the controller's public Simulation field.
	/// </summary>
	[Serializable]

	public class PopupProfileData
	{
		[SerializeField]
		private PopupRequestHandler.PopupProfileActionData _simulation;
		[SerializeField]
		private bool _isChanged;




		public PopupProfileData()
		{

		}

		public void Initialize(OtherUserPlayerData playerData)
		{
			_simulation = new PopupRequestHandler.PopupProfileActionData();
			// The flag is reset on each Initialize, so a fresh copy counts as unchanged until
			// ChangeCostume runs.
			_isChanged = false;

			_simulation.PlayerID = playerData.PlayerID;

			_simulation.PellanoCostume.Head   = playerData.PellaNo.Costume.Head;
			_simulation.PellanoCostume.Shirt  = playerData.PellaNo.Costume.Shirt;
			_simulation.PellanoCostume.Short  = playerData.PellaNo.Costume.Short;
			_simulation.PellanoCostume.Shoes  = playerData.PellaNo.Costume.Shoes;

			_simulation.MatchSkins.CT   = playerData.MatchData.Costume.CT;
			_simulation.MatchSkins.Tero = playerData.MatchData.Costume.Tero;
		}

		public void StoreDataToOriginal()
		{
			// The player is looked up by the copied ID in the user's own player list, and the
			// edits are written onto that record.
			SelfUserPlayerData playerData = SelfUserData.GetInstance().GetPlayer(_simulation.PlayerID);

			playerData.PellaNo.Costume.Head  = _simulation.PellanoCostume.Head;
			playerData.PellaNo.Costume.Shirt = _simulation.PellanoCostume.Shirt;
			playerData.PellaNo.Costume.Short = _simulation.PellanoCostume.Short;
			playerData.PellaNo.Costume.Shoes = _simulation.PellanoCostume.Shoes;

			playerData.MatchData.Costume.CT   = _simulation.MatchSkins.CT;
			playerData.MatchData.Costume.Tero = _simulation.MatchSkins.Tero;
		}

		public bool IsChanged()
		{
			return _isChanged;
		}

		/// <summary>
		/// Each case sets ChangePellano or ChangeMatch on the request so it shows which group was
		/// edited. _isChanged is set after the switch for every call, including types that match no
		/// case.
		/// </summary>
		public void ChangeCostume(EnumCostume type, string costumeID)
		{
			switch (type)
			{
				case EnumCostume.PellanoHead:
					_simulation.PellanoCostume.Head = costumeID;
					_simulation.ChangePellano = true;
					break;

				case EnumCostume.PellanoTorso:
					_simulation.PellanoCostume.Shirt = costumeID;
					_simulation.ChangePellano = true;
					break;

				case EnumCostume.PellanoBottom:
					_simulation.PellanoCostume.Short = costumeID;
					_simulation.ChangePellano = true;
					break;

				case EnumCostume.PellanoFootwear:
					_simulation.PellanoCostume.Shoes = costumeID;
					_simulation.ChangePellano = true;
					break;

				case EnumCostume.MatchCT:
					_simulation.MatchSkins.CT = costumeID;
					_simulation.ChangeMatch = true;
					break;

				case EnumCostume.MatchTero:
					_simulation.MatchSkins.Tero = costumeID;
					_simulation.ChangeMatch = true;
					break;
			}

			_isChanged = true;
		}

		public PopupRequestHandler.PopupProfileActionData GetData()
		{
			return _simulation;
		}
	}
}
