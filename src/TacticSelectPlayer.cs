/*
 * Runs the picker for a single lineup seat. Show records the seat, shows its current player, lists
 * every owned player not already in the lineup and lays them out in a horizontal scroll.
 * Initialize must be called before Show, because Show and the close and assign paths use the
 * TacticData, TacticScreen and lineup references it stores. Player cards call back into
 * SelectCard, AssignCard and ClearCard. Assign and clear hide the panel and pass the seat index
 * and the new player ID, empty to clear, to TacticLineup. Cards are pooled in ListPlayer, and its
 * first entry is the template for new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TELVILIO
{
    public class TacticSelectPlayer : MonoBehaviour
    {
        /// <summary>
        /// Cards are placed 200 units apart and the container is at least 1000 wide: 3 players keep
        /// 1000, and 7 players widen it to 1400.
        /// </summary>
        private const int CardWidth = 200;
        private const int ContainerWidth = 1000;

        public ButtonTELVILIO ButtonClose;
        public UILabel LabelPosition;

        [Header("Current Content")]
        public GameObject BlockCurrentEmpty;
        public PlayerCardTacticUI CurrentPlayer;

        [Header("Scroll Content")]
        public GameObject BlockListEmpty;
        public UIScrollView ScrollView;
        public UIWidget Container;
        public List<PlayerCardTacticUI> ListPlayer;

        public ButtonTELVILIO ButtonSortRarity;
        public ButtonTELVILIO ButtonSortOverall;
        public ButtonTELVILIO ButtonSortStamina;

        /// <summary>
        /// The seat being edited; Show sets it, and AssignCard and ClearCard pass it to the lineup.
        /// </summary>
        public int SelectedIndex { get; private set; }
        private TacticData _data;
        private TacticScreen _screen;
        private TacticLineup _lineupControl;
        private List<SelfUserPlayerData> _availablePlayer;
        /// <summary>
        /// Maps each player ID to its bound card, so RefreshContent can reposition cards after
        /// sorting without binding them again.
        /// </summary>
        private Dictionary<string, PlayerCardTacticUI> _playerCards;
        private SortData _sortData;
        /// <summary>
        /// The card whose confirm button is showing; SelectCard keeps it to one at a time.
        /// </summary>
        private PlayerCardTacticUI _selectedCard;

        private void Awake()
        {
            EventDelegate.Set(ButtonClose.OnFinished, Close);
            EventDelegate.Set(ButtonSortRarity.OnFinished, SortByRarity);
            EventDelegate.Set(ButtonSortOverall.OnFinished, SortByOverall);
            EventDelegate.Set(ButtonSortStamina.OnFinished, SortByStamina);
        }

        public void Initialize(TacticLineup lineup)
        {
            _data = TacticData.GetInstance();
            _screen = TacticScreen.GetInstance();
            _lineupControl = lineup;
        }

        public void Show(int index)
        {
            SelectedIndex = index;
            _screen.ShowPanel(TacticScreen.PanelSelectPlayer);

            // Forgets any selection left from an earlier opening.
            _selectedCard = null;

            // Current Player
            LabelPosition.text = string.Format("{0}", index + 1);
            string playerID = _data.SeatLineup[index].PlayerID;
            if (string.IsNullOrEmpty(playerID))
            {
                CurrentPlayer.gameObject.SetActive(false);
                BlockCurrentEmpty.gameObject.SetActive(true);
            }
            else
            {
                CurrentPlayer.gameObject.SetActive(true);
                BlockCurrentEmpty.gameObject.SetActive(false);

                SelfUserPlayerData selfPlayerData = SelfUserData.GetInstance().GetPlayer(playerID);
                CurrentPlayer.Initialize(this);
                CurrentPlayer.ChangeDisplay(selfPlayerData, false, OnCloseProfile);
            }

            // Scroll
            _sortData = new SortData(SortData.SortRarity, false);
            // The order matters: RefreshData builds the player list, RefreshItem binds cards and
            // fills the ID map, and RefreshContent sorts and then positions cards through that
            // map.
            RefreshData();
            RefreshItem();
            RefreshContent();

            ScrollView.ResetPosition();
        }
        private void OnCloseProfile()
        {
            _lineupControl.OnClosePopupProfile();
        }

        private void RefreshData()
        {
            _availablePlayer = new List<SelfUserPlayerData>();
            foreach (SelfUserPlayerData playerData in SelfUserData.GetInstance().UserPlayerList)
            {
                if (_data.IsInLineup(playerData.PlayerID))
                {
                    continue;
                }
                _availablePlayer.Add(playerData);
            }
        }
        private void RefreshItem()
        {
            _playerCards = new Dictionary<string, PlayerCardTacticUI>();

            // Initialize
            for (int i = ListPlayer.Count; i < _availablePlayer.Count; i++)
            {
                PlayerCardTacticUI card = UtilGeneral.InstantiateObject<PlayerCardTacticUI>(ListPlayer[0].gameObject, Container.transform);
                ListPlayer.Add(card);
            }

            int index = 0;
            for (; index < _availablePlayer.Count; index++)
            {
                PlayerCardTacticUI playerCard = ListPlayer[index];
                SelfUserPlayerData playerData = _availablePlayer[index];

                playerCard.gameObject.SetActive(true);
                playerCard.Initialize(this);
                playerCard.ChangeDisplay(playerData, false, OnCloseProfile);
                _playerCards.Add(playerData.PlayerID, playerCard);
            }
            // Pooled cards left over from a longer earlier list are hidden rather than destroyed.
            for (; index < ListPlayer.Count; index++)
            {
                ListPlayer[index].gameObject.SetActive(false);
            }

            Container.width = Mathf.Max(ContainerWidth, _availablePlayer.Count * CardWidth);
            // The empty notice shows only when no owned player is outside the lineup.
            BlockListEmpty.SetActive(_availablePlayer.Count == 0);
        }
        private void RefreshContent()
        {
            // Cards were bound in unsorted order, so sorting first and then placing each card
            // through the ID map puts them in sorted order; index 2 lands at x 400.
            RefreshSort();

            int index = 0;
            foreach (SelfUserPlayerData playerData in _availablePlayer)
            {
                PlayerCardTacticUI card = _playerCards[playerData.PlayerID];
                card.transform.localPosition = new Vector3(index * CardWidth, 0, 0);
                index++;
            }
        }
        private void RefreshSort()
        {
            switch (_sortData.SortValue)
            {
                case SortData.SortRarity:
                    if (_sortData.IsAscending)
                    {
                        _availablePlayer = _availablePlayer.OrderBy(p => p.PlayerType).ToList();
                    }
                    else
                    {
                        _availablePlayer = _availablePlayer.OrderByDescending(p => p.PlayerType).ToList();
                    }
                    break;

                case SortData.SortOverall:
                    if (_sortData.IsAscending)
                    {
                        _availablePlayer = _availablePlayer.OrderBy(p => p.CurrentAttr.GetOverall()).ToList();
                    }
                    else
                    {
                        _availablePlayer = _availablePlayer.OrderByDescending(p => p.CurrentAttr.GetOverall()).ToList();
                    }
                    break;

                case SortData.SortStamina:
                    if (_sortData.IsAscending)
                    {
                        // Ties on stamina are broken by name, ascending in both directions; the
                        // rarity and overall sorts rely on the stable ordering of OrderBy to keep
                        // the previous order for ties.
                        _availablePlayer = _availablePlayer.OrderBy(p => p.Stamina).ThenBy(p => p.Name).ToList();
                    }
                    else
                    {
                        _availablePlayer = _availablePlayer.OrderByDescending(p => p.Stamina).ThenBy(p => p.Name).ToList();
                    }
                    break;

                default:
                    // An unknown sort value leaves the current order unchanged.
                    Debug.LogError("Sort not recognize.");
                    break;
            }
        }
        private void SortByRarity()
        {
            // Only the order and positions change; the cards are not bound again.
            _sortData.SetData(SortData.SortRarity);
            RefreshContent();
        }
        private void SortByOverall()
        {
            _sortData.SetData(SortData.SortOverall);
            RefreshContent();
        }
        private void SortByStamina()
        {
            _sortData.SetData(SortData.SortStamina);
            RefreshContent();
        }

        #region Outside Function
        public void SelectCard(PlayerCardTacticUI card)
        {
            // Hides the previous card's confirm button so that only one shows.
            if (_selectedCard != null)
            {
                _selectedCard.SetActiveConfirmButton(false);
            }

            _selectedCard = card;
            _selectedCard.SetActiveConfirmButton(true);
        }
        public void AssignCard(PlayerCardTacticUI card)
        {
            // The panel hides first, and then the lineup change is applied for the seat recorded
            // by the last Show.
            Close();

            // Assign the changes to Lineup
            _lineupControl.ChangePlayer(SelectedIndex, card.PlayerData.PlayerID);
        }
        public void ClearCard()
        {
            // An empty ID tells the lineup to clear the seat.
            Close();

            // Assign the changes to Lineup
            _lineupControl.ChangePlayer(SelectedIndex, string.Empty);
        }
        #endregion

        private void Close()
        {
            _screen.HidePanel(TacticScreen.PanelSelectPlayer);
        }
    }
}
