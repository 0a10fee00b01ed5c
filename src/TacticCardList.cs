/*
 * Lists the user's tactic cards for one side in a horizontal scroll view and lets the player
 * assign them to that side's lineup. Initialize must run first: it filters the inventory by side,
 * reuses or clones DisplayCard entries, records card IDs in display order with an ID-to-display
 * map, and sorts by rarity. Sorting reorders only the ID list, and Refresh then repositions the
 * displays and sets each overlay from the lineup. AddCard, RemoveCard and FillCard change
 * TacticData and then call the onChange callback supplied to Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
  public class TacticCardList : MonoBehaviour
  {
    private const int MaxCardList = 5;
    private const int CardWidth = 245;
    private const int CardOffset = 21;
    /// <summary>
    /// Also matches the 1280 literals that Focus uses as the visible width.
    /// </summary>
    private const int MinContainerWidth = 1280;

    public UIScrollView ScrollView;
    public GameObject EmptyLabel;
    public List<DisplayCard> CardList;
    public UIWidget CardContainer;
    public UISprite SideSprite;
    public UILabel SideLabel;

    public ButtonTELVILIO SortRarityButton;
    public ButtonTELVILIO SortCostButton;

    private Dictionary<string, DisplayCard> _cardDictionary;

    private TacticData _data;
    private List<string> _cardInventory;
    private List<string> _cardLineup;
    private bool _isCT;
    private System.Action _onChange;
    private SortData _sortData;

    #region Public
    public void Awake()
    {
      EventDelegate.Set(SortRarityButton.OnFinished, SortRarity);
      EventDelegate.Set(SortCostButton.OnFinished, SortCost);
    }

    public void Initialize(bool isCT, System.Action onChange)
    {
      var user = SelfUserData.GetInstance();
      _onChange = onChange;
      _isCT = isCT;
      _data = TacticData.GetInstance();
      _cardInventory = new List<string>();
      // Keeps the lineup list for this side from TacticData, which Refresh and AddCard read.
      _cardLineup = _data.CardLineup.CardList[isCT];
      _cardDictionary = new Dictionary<string, DisplayCard>();

      if (isCT)
      {
        SideSprite.spriteName = "icon_ct";
        SideLabel.text = "Tap card to assign CT tactic";
      }
      else
      {
        SideSprite.spriteName = "icon_tr";
        SideLabel.text = "Tap card to assign T tactic";
      }

      var index = 0;

      // card inventory
      foreach (var card in user.UserInventory.CardList)
      {
        // Only cards whose IsCounterCard equals isCT belong to this list.
        if (card.Value.IsCounterCard != isCT)
          continue;

        var cardData = card.Value;
        // When there are more cards than displays, CardList[0] is cloned, so CardList needs at
        // least one entry once any card qualifies.
        if (index >= CardList.Count)
        {
          var display = UtilGeneral.InstantiateObject<DisplayCard>(
            CardList[0].gameObject,
            CardContainer.transform);
          CardList.Add(display);
        }

        CardList[index].gameObject.SetActive(true);
        CardList[index].SetTacticCard(cardData, this);
        _cardInventory.Add(cardData.CardID);
        _cardDictionary[cardData.CardID] = CardList[index];
        ++index;
      }

      // Hides displays left over from a previous, larger inventory.
      for (; index < CardList.Count; ++index)
      {
        CardList[index].gameObject.SetActive(false);
      }

      // Six cards give 6 * 245 + 42 = 1512; five give 1267, so the width stays at 1280.
      CardContainer.width = Mathf.Max(MinContainerWidth, _cardInventory.Count * CardWidth + 42);
      EmptyLabel.SetActive(_cardInventory.Count == 0);

      // Key 2 is the same key that SortRarity sets, so the list opens sorted by rarity.
      _sortData = new SortData(2, false);
      SortCardByRarity();

      Refresh();
      ScrollView.ResetPosition();
    }

    public void Refresh()
    {
      for (var i = 0; i < _cardInventory.Count; ++i)
      {
        var cardID = _cardInventory[i];
        var display = _cardDictionary[cardID];

        // Centres each card in a 245-wide slot shifted by 21: index 0 sits at 143.5 and index 1 at
        // 388.5.
        var px = (i + 0.5f) * CardWidth + CardOffset;
        display.transform.localPosition = new Vector3(px, 0, 0);

        // check overlay on card
        display.TacticSetOverlay(_cardLineup.Contains(cardID));
      }
    }

    public DisplayCard GetFirstCard()
    {
      // Requires at least one card in the inventory; an empty list throws here.
      string firstCardID = _cardInventory[0];
      DisplayCard firstCardDisplay = _cardDictionary[firstCardID];
      return firstCardDisplay;
    }

    public void SortRarity()
    {
      // The direction is read from _sortData.IsAscending after this call.
      _sortData.SetData(2);
      SortCardByRarity();
      Refresh();
    }

    public void SortCost()
    {
      _sortData.SetData(5);
      SortCardByCost();
      Refresh();
    }

    public void Focus(string cardID)
    {
      // With a container width of 1512, maxScroll is -232. A card at 1123.5 wants 640 - 1123.5 =
      // -483.5, which is clamped to -232, and a card at 143.5 wants 496.5, which is clamped to 0.
      var centerPos = 1280 / 2;
      var maxScroll = 1280f - CardContainer.localSize.x;
      var minScroll = 0f;
      var localPosX = _cardDictionary[cardID].transform.localPosition.x;
      var desiredPos = centerPos - localPosX;
      var position = new Vector3(
        Mathf.Clamp(desiredPos, maxScroll, minScroll),
        0f,
        0f);
      SpringPanel.Begin(ScrollView.gameObject, position, 4f);
    }

    public void ShowTooltip(string cardID)
    {
      var card = _cardDictionary[cardID].UserCard;
      TooltipCard.ShowTooltip(card);
    }
    #endregion

    #region Action
    public void RemoveCard(string cardID)
    {
      _data.RemoveCard(_isCT, cardID);

      // No Refresh happens here; the onChange callback is the only follow-up.
      _onChange();
    }

    public bool AddCard(string cardID)
    {
      // The lineup holds at most five cards; when it is full, a popup is shown and false is
      // returned without changing data.
      if (_cardLineup.Count < MaxCardList)
      {
        _data.AddCard(_isCT, cardID);
        MainLoader.PlaySFX(UtilSound.GetInstance().GetAudio(UtilSound.SFXType.EquipTactic));

        _onChange();
        return true;
      }
      else
      {
        GeneralPopUpConfirmation.ShowInformation("Card Count Exceeded",
                                                 "Your Card List is Full");
        return false;
      }
    }
    #endregion

    #region Sorting
    private void SortCardByRarity()
    {
      if (_sortData.IsAscending)
      {
        // OrderBy is stable, so cards with equal rarity keep their previous relative order.
        _cardInventory = _cardInventory
                         .OrderBy(
                           cardID => _cardDictionary[cardID].UserCard.CardData.Rarity)
                         .ToList();
      }
      else
      {
        _cardInventory = _cardInventory
                         .OrderByDescending(
                           cardID => _cardDictionary[cardID].UserCard.CardData.Rarity)
                         .ToList();
      }
    }

    private void SortCardByCost()
    {
      if (_sortData.IsAscending)
      {
        _cardInventory = _cardInventory
                         .OrderBy(
                           cardID => _cardDictionary[cardID].UserCard.Capacity)
                         .ToList();
      }
      else
      {
        _cardInventory = _cardInventory
                         .OrderByDescending(
                           cardID => _cardDictionary[cardID].UserCard.Capacity)
                         .ToList();
      }
    }
    #endregion

    #region Button
    public void FillCard()
    {
      // Lets TacticData fill this side's lineup; the list itself updates only through onChange.
      _data.CardAutoFill(_isCT);

      _onChange();
    }
    #endregion
  }
}
