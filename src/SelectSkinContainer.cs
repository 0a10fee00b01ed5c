/*
 * Shows and applies the costume choices for one costume slot. Initialize builds, for every
 * EnumCostume type, the list of owned non-default costumes that still have a free copy, and
 * prepares a pool of reusable blocks. Show fills the pool for one type, listing the equipped
 * costume first. ChangeSkinAndSave records the pick in the controller's Simulation, moves equip
 * counts in the inventory, updates the available lists and previews the result. CloseContainer
 * returns the 3D preview to the current costume.
 */
using UnityEngine;
using System.Collections.Generic;


namespace TELVILIO
{
	public class SelectSkinContainer : MonoBehaviour
	{
		/// <summary>
		/// Grid cell size in pixels; blocks fill two rows and grow to the right in columns.
		/// </summary>
		const int _blockWidth = 170;
		const int _blockHeight = 250;



		public PopupMatchSkins MatchSkins;
		public PopupEverydayLooks EverydayLooks;
		public PopupProfileController Controller;

		public BlockSkinSelect Block;
		public UIWidget Container;
		public GameObject EmptyLabel;

		public UIScrollView ScrollView;
		public GameObject Scrollbar;


		/// <summary>
		/// The designer's container width, captured at the end of Initialize, so the container
		/// never shrinks below it.
		/// </summary>
		int _minContainerWidth;
		/// <summary>
		/// Per costume type, the owned IDs that still have at least one unequipped copy.
		/// </summary>
		Dictionary<EnumCostume, List<string>> _availableCostumeID;
		List<BlockSkinSelect> _listCosutmeBlock;

		EnumCostume _currentCostumeType;
		BlockSkinSelect _currentBlockSkin;
		string _currentCostumeID;


		public string CurrentCostumeID 
		{
			get 
			{ 
				return _currentCostumeID; 
			}
		}



		public void Initialize()
		{
			// The pool starts with the template Block plus 5 clones, which makes 6 blocks.
			int _initialBlockCount = 5;

			//Initialize avaible dictionary
			_availableCostumeID = new Dictionary<EnumCostume, List<string>>();
			// Every enum value gets a list, so the lookup in Show always finds its key.
			foreach (EnumCostume type in System.Enum.GetValues(typeof(EnumCostume)))
			{
				_availableCostumeID[type] = new List<string>();
			}

			//Initialize Block
			if (_listCosutmeBlock == null)
			{
				_listCosutmeBlock = new List<BlockSkinSelect>();
				_listCosutmeBlock.Add(Block);

				for (int i = 0; i < _initialBlockCount; i++)
				{
					CreateNewBlock();
				}
			}

			//Assign available costume.
			CollectionPellanoCostumes pellanoCostumeCollection = CollectionPellanoCostumes.GetInstance();
			CollectionMatchCostumes matchCostumeCollection         = CollectionMatchCostumes.GetInstance();

			UserInventoryData inventory = SelfUserData.GetInstance().UserInventory;
			foreach (var pair in inventory.PellanoCostumeList)
			{
				string costumeID = pair.Key;

				// A costume owned 3 times and equipped on 2 players has a spare copy and is
				// listed; one owned 2 times and used twice is not.
				bool isAmountAvailable   = (pair.Value.Amount > pair.Value.PlayerList.Count);
				bool isDataAvailable     = pellanoCostumeCollection.HaveData(costumeID);
				bool isAvailableCondtion = isAmountAvailable && isDataAvailable;

				GamePellanoCostumeData costumeData = null;
				// Default costumes are never listed, even when they have spare copies.
				bool isDefaultCostumeID     = UtilCostume.IsDefaultGHCostume(costumeID);
				bool isGHAvailableCondition = isAvailableCondtion && !isDefaultCostumeID;
				if (isGHAvailableCondition)
				{
					costumeData = pellanoCostumeCollection.GetData(costumeID);

					EnumCostume convertedCostume = UtilCostume.TypePellanoToEnum(costumeData.Type);

					_availableCostumeID[convertedCostume].Add(costumeID);
				}
			}

			foreach (var pair in inventory.MatchSkinList)
			{
				string costumeID = pair.Key;

				bool isAmountAvailable   = (pair.Value.Amount > pair.Value.PlayerList.Count);
				bool isDataAvailable     = matchCostumeCollection.HaveData(costumeID);
				bool isAvailableCondtion = isAmountAvailable && isDataAvailable;

				GameMatchCostumeData costumeData = null;
				bool isDefaultCostumeID         = UtilCostume.IsDefaultMatchCostume(costumeID);
				bool isMatchAvailableCondtition = isAvailableCondtion && !isDefaultCostumeID;
				if (isMatchAvailableCondtition)
				{
					costumeData = matchCostumeCollection.GetData(costumeID);

					EnumCostume convertedCostume = UtilCostume.TypeMatchToEnum(costumeData.Team);

					_availableCostumeID[convertedCostume].Add(costumeID);
				}
			}

			EmptyLabel.SetActive(false);
			_minContainerWidth = Container.width;
		}

		private void CreateNewBlock()
		{
			BlockSkinSelect block = UtilGeneral.InstantiateObject<BlockSkinSelect>(Block.gameObject, Container.transform);
			block.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			// The block is placed using the current list size, so its grid slot matches its index
			// in the pool.
			ChangeBlockLocation(block.transform, _listCosutmeBlock.Count);
			_listCosutmeBlock.Add(block);
		}

		public void Show(EnumCostume costumeType)
		{
			_currentCostumeType = costumeType;
			SaveCostumeID(costumeType);

			List<string> listCostume = _availableCostumeID[costumeType];
			int count      = _listCosutmeBlock.Count;
			int listCostumeCount = listCostume.Count;
			// The pool grows until it holds at least one more block than the list, leaving room
			// for the equipped costume. With 7 costumes and 6 blocks, it creates 2 more to reach
			// 8.
			for ( /* Initialized before */ ; count <= listCostumeCount; count++)
			{
				CreateNewBlock();
			}

			int i = 0;

			// A non-default equipped costume takes the first block and shows the equip marker.
			bool isCurrentDefaultCostumeID = UtilCostume.IsDefaultCostume(_currentCostumeID);
			if (isCurrentDefaultCostumeID == false)
			{
				_listCosutmeBlock[i].gameObject.SetActive(true);
				_listCosutmeBlock[i].SetActiveEquipObject(true);
				_listCosutmeBlock[i].ChangeDisplay(_currentCostumeID, costumeType);
				_listCosutmeBlock[i].SetActiveSelection(false);
				i++;
			}

			for (int listCostumeIndex = 0; listCostumeIndex < listCostumeCount; listCostumeIndex++)
			{
				string costumeID = listCostume[listCostumeIndex];

				// The equipped costume may also be in the list; skipping it stops it from being
				// shown twice.
				bool isCurrentCostomeID = (costumeID == _currentCostumeID);
				if (isCurrentCostomeID)
				{
					continue;
				}

				_listCosutmeBlock[i].gameObject.SetActive(true);
				_listCosutmeBlock[i].SetActiveEquipObject(false);
				_listCosutmeBlock[i].ChangeDisplay(costumeID, costumeType);
				_listCosutmeBlock[i].SetActiveSelection(false);
				i++;
			}

			ChangeContainerWidth(i);
			EmptyLabel.SetActive(i == 0);
			// The scrollbar appears only beyond 8 blocks, which is four columns of two.
			Scrollbar.SetActive(i > 8);

			// Pool blocks left over from a larger list are hidden.
			for ( /* Already i */ ; i < _listCosutmeBlock.Count; i++)
			{
				_listCosutmeBlock[i].gameObject.SetActive(false);
			}

			ScrollView.ResetPosition();
			Debug.Log(string.Format("i: {0}", i));

			// No block is selected when a list is freshly shown.
			_currentBlockSkin = null;
		}

		/// <summary>
		/// Match types take the skin from the match page and also switch its preview to that side.
		/// Everyday slots read entries 1 to 4 of EverydayLooks.CurrentCostumeID.
		/// </summary>
		private void SaveCostumeID(EnumCostume type)
		{
			switch (type)
			{
				case EnumCostume.MatchCT:
					_currentCostumeID = MatchSkins.CTSkinID;
					MatchSkins.ChangeCostumeCT();
					break;

				case EnumCostume.MatchTero:
					_currentCostumeID = MatchSkins.TeroSkinID;
					MatchSkins.ChangeCostumeTero();
					break;

				//GH
				case EnumCostume.PellanoHead:
					_currentCostumeID = EverydayLooks.CurrentCostumeID[1];
					break;

				case EnumCostume.PellanoTorso:
					_currentCostumeID = EverydayLooks.CurrentCostumeID[2];
					break;

				case EnumCostume.PellanoBottom:
					_currentCostumeID = EverydayLooks.CurrentCostumeID[3];
					break;

				case EnumCostume.PellanoFootwear:
					_currentCostumeID = EverydayLooks.CurrentCostumeID[4];
					break;

				//default
				default:
					_currentCostumeID = string.Empty;
					break;
			}
		}


		/// <summary>
		/// Resets the preview to _currentCostumeID. After ChangeSkinAndSave this is the new
		/// costume; otherwise it is the costume saved when Show ran.
		/// </summary>
		public void CloseContainer()
		{
			gameObject.SetActive(false);

			Debug.Log(string.Format("Current costumeiD: {0}", _currentCostumeID));
			if (UtilCostume.IsMatchType(_currentCostumeType))
			{
				MatchSkinContainer matchContainer = Controller.MatchSkinContainer;
				
				matchContainer.ChangeCostume(_currentCostumeID, true);
				matchContainer.Current.Viewer.SetWeaponAnim(0);
				matchContainer.Current.HideWeapon();
			}
			else
			{
				string playerID = Controller.Simulation.GetData().PlayerID;
				Controller.FigureContainer.ChangeOneCostumePart(playerID, _currentCostumeID, _currentCostumeType);
			}

		}

		/// <summary>
		/// The order matters. The old costume is unequipped and returned to the list, then the new
		/// one is equipped and dropped from the list if no copy is left. Only then is the processed
		/// ID stored, previewed and the panel closed.
		/// </summary>
		public void ChangeSkinAndSave(string costumeID)
		{
			Controller.Simulation.ChangeCostume(_currentCostumeType, costumeID);

			SelfUserData userData = SelfUserData.GetInstance();
			UserInventoryData inventory = userData.UserInventory;
			bool isMatchCostumeType = UtilCostume.IsMatchType(_currentCostumeType);
			string playerID = Controller.Simulation.GetData().PlayerID;
			// The rarity class is read before any change, because the processed match ID depends
			// on it.
			string rarityClass = userData.GetPlayer(playerID).RarityClass;

			// Un-equip the costume. Include default costume also
			inventory.UnEquipCostume(playerID, _currentCostumeID, isMatchCostumeType);

			if (string.IsNullOrEmpty(_currentCostumeID) == false && !UtilCostume.IsDefaultCostume(_currentCostumeID))
			{
				// In case replacing current skin with other skin, try to return the old skin back to default list
				// Use 'Contains' because we also made sure that current costume is available
				if (!_availableCostumeID[_currentCostumeType].Contains(_currentCostumeID))
				{
					_availableCostumeID[_currentCostumeType].Add(_currentCostumeID);
				}
			}

			inventory.EquipCostume(playerID, costumeID, isMatchCostumeType);
			
			if (string.IsNullOrEmpty(costumeID) == false && !UtilCostume.IsDefaultCostume(costumeID))
			{
				// Find out how many costume is still available to use (which use for the player)
				int costumeCount  = inventory.GetCostumeCount(costumeID, isMatchCostumeType);
				int costumeAmount = inventory.GetCostumeAmount(costumeID, isMatchCostumeType);

				//No more costume left to use
				if (costumeCount >= costumeAmount)
				{
					_availableCostumeID[_currentCostumeType].Remove(costumeID);
				}
			}

			_currentCostumeID = costumeID;
			if (isMatchCostumeType)
			{
				// The stored ID is the processed form returned by UtilCostume, not the raw
				// inventory ID, and that processed form is what the page and preview receive.
				_currentCostumeID = UtilCostume.GetProcessedMatchCostumeID(rarityClass, costumeID, _currentCostumeType);
				MatchSkins.ChangeSkin(UtilCostume.IsTero(_currentCostumeType), _currentCostumeID);
			}
			else
			{
				_currentCostumeID = UtilCostume.GetProcessedGHCostumeID(costumeID, _currentCostumeType, playerID, true);
				EverydayLooks.ChangeSkin(_currentCostumeID, _currentCostumeType, playerID);
			}

			CloseContainer();
		}

		/// <summary>
		/// Keeps at most one block highlighted, by clearing the previous one before remembering the
		/// new one.
		/// </summary>
		public void DisablePrevBlock(BlockSkinSelect block)
		{
			if (_currentBlockSkin != null)
			{
				_currentBlockSkin.SetActiveSelection(false);
			}
			_currentBlockSkin = block;
		}

		private void ChangeBlockLocation(Transform block, int count)
		{
			// Blocks fill column by column: index 5 goes to x = 2 * 170 = 340 and y = -250, which
			// is the second row of the third column.
			int x = (count / 2) * _blockWidth;
			int y = (count % 2) * _blockHeight;

			Vector3 pos = new Vector3(x, -y, 0);

			block.transform.localPosition = pos;
		}

		private void ChangeContainerWidth(int count)
		{
			// The number of columns is computed here: 5 blocks give (4 / 2) + 1 = 3, for a width
			// of 510. With 0 blocks, -1 / 2 truncates to 0, which still gives one column.
			int row = ((count - 1) / 2) + 1;
			Container.width = Mathf.Max(_minContainerWidth, row * _blockWidth);
		}
	}
}
