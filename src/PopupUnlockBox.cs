/*
 * Offers the actions for one reward box slot: start unlocking it, open it now for gems, or open it
 * now or spend a skip-chest count. ShowPopup pauses the home reward box timer, and the overridden
 * Close resumes it and runs the caller's callback. SetData picks one of three modes from tutorial
 * progress and the slot's active box and timestamp. It then shows the matching button group and
 * sets costs and enabled states. The button handlers pass the work on to the home screen's
 * BlockingManager.
 */
using System;

namespace TELVILIO
{
using UnityEngine;

public class PopupUnlockBox : SimpleExtendPopup<PopupUnlockBox> 
{
    /// <summary>
    /// Each value chooses which of the three Opt containers SetData shows.
    /// </summary>
    public enum UnlockBoxMode
    {
        Activate = 0,
        Skip = 1,
        SkipOrAdvance = 2,
    }

    private const string UnlockNowFormat = "Start";
    private const string OpenNowFormat = "Open Now";
    
    private const string TitleFormat = "Unlock {0}";
    private const string TitleOpenBox = "Open this box now?";

    [Header("Content")]
    public UILabel TitleLabel;
    public UILabel TimeLeftLabel;
    public UISprite MidSprite;
    public ButtonTELVILIO ButtonClose;

    [Header("Activate [Opt1]")] 
    public GameObject Opt1Container;
    public UILabel Opt1LabelActivate;
    public ButtonTELVILIO Opt1ButtonActivate;

    [Header("Skip [Opt2]")]
    public GameObject Opt2Container;
    public UILabel Opt2LabelCost;
    public UILabel Opt2LabelSkip;
    public ButtonTELVILIO Opt2ButtonSkip;

    [Header("Skip or Advance [Opt3]")] 
    public GameObject Opt3Container;
    public UILabel Opt3LabelCost;
    public UILabel Opt3LabelSkip;
    public ButtonTELVILIO Opt3ButtonSkip;
    public UILabel Opt3LabelAdvance;
    public ButtonTELVILIO Opt3ButtonAdvance;

    /// <summary>
    /// The slot index and chest type come from BoxSlot.BoxList in SetData. _cost is the gem price
    /// for the time left, read again when the open-now result is applied.
    /// </summary>
    private int _boxIdx;
    private int _cost;
    private string _boxType;
    private EventDelegate.Callback _onClose;

    public static void ShowPopup(int boxIdx, int timeLeft, EventDelegate.Callback onClose)
    {
        HomeAdditionalInfo.GetInstance().IsStoppedTimeRewardBox = true;
        var popup = ScreenShowPopup("Prefab UI/Popup Unlock Rewardbox");
        popup.SetData(boxIdx, timeLeft, onClose);
    }

    /// <summary>
    /// Handlers and fixed labels are set once when the popup object wakes; both open-now buttons
    /// share OnOpenNowClicked.
    /// </summary>
    private void Awake()
    {
        EventDelegate.Set(ButtonClose.OnFinished, this.Close);
        EventDelegate.Set(Opt1ButtonActivate.OnFinished, this.OnUnlockClicked);
        EventDelegate.Set(Opt2ButtonSkip.OnFinished, OnOpenNowClicked);
        EventDelegate.Set(Opt3ButtonSkip.OnFinished, OnOpenNowClicked);
        EventDelegate.Set(Opt3ButtonAdvance.OnFinished, this.OnAdvanceClicked);

        Opt1LabelActivate.text = UnlockNowFormat;
        Opt2LabelSkip.text = OpenNowFormat;
        Opt3LabelSkip.text = OpenNowFormat;
    }

    public void SetData(int boxIdx, int timeLeft, EventDelegate.Callback onClose)
    {
        var userData = SelfUserData.GetInstance();
        UserInventoryData.RewardBoxSlot boxSlot = userData.UserInventory.BoxSlot;
        int serverTime = UtilTime.GetCurrentTimestamp();

        _onClose = onClose;
        _boxIdx = boxIdx;
        _boxType = boxSlot.BoxList[boxIdx];

        // A negative time left is clamped to 0 before it is formatted and priced.
        if (timeLeft < 0)
        {
            timeLeft = 0;
        }

        string timeLeftFormatted = UtilTime.GetFormattedTimeLeft(timeLeft, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
        TimeLeftLabel.text = timeLeftFormatted.ToUpper();

        UtilImage.SetChestSprite(_boxType, MidSprite);

        UnlockBoxMode mode;
        // The tutorial case wins. After the single-chest tutorial but before the advance-chest
        // one, the skip-or-advance group shows whatever the slot state.
        if (!TutorialManager.HasComplete(TutorialManager.UnlockAdvanceChest) &&
             TutorialManager.HasComplete(TutorialManager.UnlockSingleChest) )
        {
            mode = UnlockBoxMode.SkipOrAdvance;
        }
        else if (boxSlot.ActiveBox == -1 || boxSlot.OpenTimestamp < serverTime)
        {
            // Reached when no box is active (-1) or the active box's open time is already past the
            // server time, so starting an unlock is offered.
            mode = UnlockBoxMode.Activate;
        }
        else if (boxSlot.ActiveBox != boxIdx)
        {
            // Another box is unlocking, so this one can only be opened now. Example: ActiveBox 2
            // with a future OpenTimestamp and boxIdx 0 gives Skip.
            mode = UnlockBoxMode.Skip;
        }
        else
        {
            // Case: User clicked the actived chest to open it directly
            // Only display the skip & advance button
            mode = UnlockBoxMode.SkipOrAdvance;
        }

        if (mode == UnlockBoxMode.Activate)
        {
            Opt1Container.SetActive(true);
            Opt2Container.SetActive(false);
            Opt3Container.SetActive(false);

            string chestName = BaseCollectionSystem<CollectionGameChest, GameChestData>.GetInstance().GetData(_boxType).Name;
            TitleLabel.text = string.Format(TitleFormat, chestName);
        }
        else if (mode == UnlockBoxMode.Skip)
        {
            Opt1Container.SetActive(false);
            Opt2Container.SetActive(true);
            Opt3Container.SetActive(false);

            // The gem price comes from the clamped time left; the button is enabled only when the
            // user's gems cover it.
            _cost = UserInventoryData.RewardBoxSlot.GetCost(timeLeft);
            Opt2LabelCost.text = UtilTextFormat.FormatNumber(_cost);

            TitleLabel.text = string.Format(TitleOpenBox);
            Opt2ButtonSkip.isEnabled = userData.UserCharData.Gems >= _cost;
        }
        else if (mode == UnlockBoxMode.SkipOrAdvance)
        {
            Opt1Container.SetActive(false);
            Opt2Container.SetActive(false);
            Opt3Container.SetActive(true);

            // The advance label reads count/max, and the button is enabled only while the count is
            // above zero.
            int skipChestCount = userData.UserCharData.GetSkipChestCount();
            int skipChestMax = BaseInstanceSystem<SystemStatic>.GetInstance().General.SkipChestMax;

            _cost = UserInventoryData.RewardBoxSlot.GetCost(timeLeft);
            Opt3LabelCost.text = UtilTextFormat.FormatNumber(_cost);
            Opt3LabelAdvance.text = string.Format("{0}/{1}", skipChestCount, skipChestMax);

            TitleLabel.text = string.Format(TitleOpenBox);
            Opt3ButtonSkip.isEnabled = userData.UserCharData.Gems >= _cost;
            Opt3ButtonAdvance.isEnabled = skipChestCount > 0;
        }

        // The advance-chest tutorial hook is tried only when the single-chest hook returns false.
        if (!TutorialManager.HandleTutorialUI(TutorialManager.UnlockSingleChest, this.OnUnlockClicked))
        {
            TutorialManager.HandleTutorialUI(TutorialManager.UnlockAdvanceChest, OnOpenNowClicked);
        }
    }

    public void OnUnlockClicked()
    {
        var home = BaseExtendScreen<HomeScreen>.GetInstance();
        // OnUnlockComplete runs once the unlock chain reports back.
        home.BlockingManager.ChainUnlockBox(_boxIdx,OnUnlockComplete);
    }

    /// <summary>
    /// Refreshes the home reward box data before closing. Afterwards the advance-chest tutorial can
    /// open the first box in the home list.
    /// </summary>
    private void OnUnlockComplete()
    {
        var home = BaseExtendScreen<HomeScreen>.GetInstance();
        home.SetRewardBoxDynamicData();

        Close();
        UtilGeneral.ExecuteCallback(ref _onClose);

        TutorialManager.HandleTutorialUI(TutorialManager.UnlockAdvanceChest, () =>
        {
            home.RewardBoxList[0].OnClickRewardBox();
        });
    }

    /// <summary>
    /// Closes first, then plays the open animation. The first lambda sends the open request with
    /// the animation's close callback. The second applies the gem cost locally, reading _cost and
    /// _boxIdx as SetData left them.
    /// </summary>
    public void OnOpenNowClicked()
    {
        Close();
        UtilGeneral.ExecuteCallback(ref _onClose);

        var home = BaseExtendScreen<HomeScreen>.GetInstance();
        home.BlockingManager.ShowPopupOpenChestAnimation(_boxType,
            (close) =>
            {
                PellanoRequestHandler.OpenNow(_boxIdx, close);
            },
            () =>
            {
                SelfUserData.GetInstance().UserCharData.ModifyGems(-_cost);
                home.OnPopupOpenRewardBoxFinish();
            });
    }

    public void OnAdvanceClicked()
    {
        Close();
        UtilGeneral.ExecuteCallback(ref _onClose);

        var home = BaseExtendScreen<HomeScreen>.GetInstance();
        home.BlockingManager.ShowAdvanceChest(() =>
        {
            SelfUserData playerData = SelfUserData.GetInstance();
            // When the advance flow calls back, this spends one skip-chest count and advances the
            // inventory's chest, both on the local user data.
            playerData.UserCharData.ConsumeSkipChest();
            playerData.UserInventory.AdvanceChest();
        });
    }
    
    /// <summary>
    /// Every way out goes through here, so the reward box timer always starts again and the
    /// caller's chain goes on.
    /// </summary>
    public override void Close()
    {
        base.Close();
        HomeAdditionalInfo.GetInstance().IsStoppedTimeRewardBox = false;
        UtilGeneral.ExecuteCallback(ref _onClose);
    }
}
}
