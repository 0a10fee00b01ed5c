/*
 * Runs a four-step end-of-season popup: season summary, season reward, point bonus, then
 * new-season rank display. Each step turns on one container and runs its fill method, both picked
 * by using the enum value as an array index. The next button moves through the steps. After the
 * reward step, the popup hides itself while a reward-list popup is shown, and that popup's close
 * callback brings it back at the point-bonus step. Closing at the last step restores the home
 * screen UI and plays the reward animation with the stored reward list.
 */
using UnityEngine;

namespace TELVILIO
{
  public class PopupEndSeason : SimpleExtendPopup<PopupEndSeason>
  {
    /// <summary>
    /// The order of these values must match the order of _containerList and _popupFunction in Init,
    /// because ShowPopup casts the value to an index into both arrays.
    /// </summary>
    public enum PopupEndSeasonType
    {
      EndSeason,
      SeasonReward,
      PointBonus,
      NewSeason,
    }
    
    /// <summary>
    /// Takes the month name, the year and the season's MonthIndex, in that order.
    /// </summary>
    public const string SeasonEndTitleFormat = "{0} Season {1} - Week {2}";
    public const string SeasonMMRStartFormat = "+{0}";
    public const string SeasonRewardTextFormat = "You have received the {0} reward";

    public UnityEngine.Animation PopupAnimation;
    public UILabel TitleLabel;
    public ButtonTELVILIO NextButton;
    
    [Header("=== End Season ===")]
    public GameObject EndSeasonContainer;

    public PlayerMMRLogo SeasonEndMMR;

    [Header("=== Season Reward ===")]
    public GameObject SeasonRewardContainer;

    public GeneralMMRLogo RankSeasonReward;

    public UILabel ContentLabel;
    public UISprite BoxSprite;

    [Header("=== Point Bonus ===")]
    public GameObject PointBonusContainer;
    public UILabel MMRBonusLabel;

    [Header("=== New Season ===")]
    public PopupRankFluctuation RankFluctuation;
    
    private PopupEndSeasonType _type;
    private System.Collections.Generic.List<BaseReward> _rewardList;
    private GameObject[] _containerList;
    private EventDelegate.Callback[] _popupFunction;
    
    
    /// <summary>
    /// Init has to run before ShowPopup, because ShowPopup reads the arrays that Init builds.
    /// </summary>
    public static void ShowPopup(BaseRewardClaim rewardClaim, EventDelegate.Callback callback)
    {
      var popup = ScreenShowPopup("Prefab UI/Popup Rank Season End");
      popup.Init(rewardClaim, callback);
      popup.ShowPopup(PopupEndSeasonType.EndSeason);
    }

    private void Init(BaseRewardClaim rewardClaim, EventDelegate.Callback callback)
    {
      OnClose = callback;
      _rewardList = rewardClaim.ItemReward;
      
      // RankFluctuation's game object serves as the NewSeason container, matching the fourth enum
      // value.
      _containerList = new[] 
      {
        EndSeasonContainer, SeasonRewardContainer, PointBonusContainer, RankFluctuation.gameObject
      };

      _popupFunction = new EventDelegate.Callback[]
      {
        SetEndSeasonData, SetPopupSeasonReward, SetPopupPointBonus, SetPopupNewSeason
      };
    }

    /// <summary>
    /// Hides every container first, so only the chosen step stays visible. A type outside 0 to 3
    /// would fail on the array index.
    /// </summary>
    private void ShowPopup(PopupEndSeasonType type)
    {
      _type = type;
      
      foreach (var container in _containerList)
        container.SetActive(false);
      
      _containerList[(int) type].SetActive(true);
      ActiveAnimation.Play(PopupAnimation, AnimationOrTween.Direction.Forward);
      _popupFunction[(int) type].Invoke();
    }

    private void SetEndSeasonData()
    {
      var seasonRewardData = SelfUserData.GetInstance().UserCharData.SeasonReward;
      var lastSeason = BaseInstanceSystem<SystemData>.GetInstance().LastSeason;
      var monthName = UtilTime.GetMonthName(lastSeason.SeasonInfo.Month);
      TitleLabel.text = string.Format(SeasonEndTitleFormat, monthName, lastSeason.SeasonInfo.Year,
        lastSeason.SeasonInfo.MonthIndex);
      
      SeasonEndMMR.DisplayMMR(seasonRewardData.HighestValue);
    }

    private void SetPopupSeasonReward()
    {
      var seasonRewardData = SelfUserData.GetInstance().UserCharData.SeasonReward;
      var systemStatic = BaseInstanceSystem<SystemStatic>.GetInstance();
      var lastSeason = BaseInstanceSystem<SystemData>.GetInstance().LastSeason;
      // The rank comes from the highest MMR reached last season, not from the current MMR.
      var rankData = systemStatic.GetRankData(seasonRewardData.HighestValue);
      var monthName = UtilTime.GetMonthName(lastSeason.SeasonInfo.Month);
      
      TitleLabel.text = string.Format(SeasonEndTitleFormat, monthName, lastSeason.SeasonInfo.Year,
        lastSeason.SeasonInfo.MonthIndex);
      
      RankSeasonReward.DisplayMMR(seasonRewardData.HighestValue);
      ContentLabel.text = string.Format(SeasonRewardTextFormat, rankData.RankName);
      UtilImage.SetRankedBox(BoxSprite, rankData.RankTier);
    }

    private void SetPopupPointBonus()
    {
      MMRBonusLabel.text = string.Format(SeasonMMRStartFormat, SelfUserData.GetInstance().UserCharData.MMRData.Value);
    }

    private void SetPopupNewSeason()
    {
      var currentMMR = SelfUserData.GetInstance().UserCharData.MMRData.Value;
      
      // Animates the rank display from 0 up to the current MMR.
      RankFluctuation.Show(0, currentMMR);
    }

    /// <summary>
    /// The steps run in this order: EndSeason, SeasonReward, the reward-list popup, PointBonus,
    /// NewSeason, then Close.
    /// </summary>
    public void OnButtonClicked()
    {
      switch (_type)
      {
        case PopupEndSeasonType.EndSeason:
          ShowPopup(PopupEndSeasonType.SeasonReward);
          break;
        
        case PopupEndSeasonType.SeasonReward:
          // The popup is deactivated instead of closed, so _type and _rewardList are kept until
          // OnClosePopupRewardList turns it back on.
          HidePopup();
          PopupGetItem.ShowPopupMultiRewardItem(_rewardList, OnClosePopupRewardList);
          break;
        
        case PopupEndSeasonType.PointBonus:
          ShowPopup(PopupEndSeasonType.NewSeason);
          break;
        
        case PopupEndSeasonType.NewSeason:
          Close();
          break;
      }
    }

    public override void Close()
    {
      var instance = HomeScreen.GetInstance();
      instance.TurnOnAllUI(true);
      instance.PlayTweenHeader();
      // Plays the reward animation for the same list already shown in the reward-list popup, and
      // passes no callback.
      instance.RewardAnimation.ShowAnimation(_rewardList, null);
      base.Close();
    }

    public void HidePopup()
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Called when the reward-list popup closes. The game object is reactivated before the next
    /// step is shown, because HidePopup deactivated it.
    /// </summary>
    private void OnClosePopupRewardList()
    {
      gameObject.SetActive(true);
      ShowPopup(PopupEndSeasonType.PointBonus);
    }
  }
}
