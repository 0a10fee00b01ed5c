/*
 * Plays a level-up celebration for one player. SetupInitialView shows the player's state before
 * levelling: figure, frame, name and flag. The ShowLevelUpAnimation coroutine then fills the XP
 * bar, reveals the changed attribute rows in three timed passes and shows the new OVR value. Show
 * runs this sequence once. ShowBatch also keeps both player snapshots and binds the button to
 * ContinueLevelUp, which raises the before snapshot by one level and replays the animation without
 * the opening. It keeps this up until the level gap reaches one. _levelUpRoutine holds the running
 * coroutine so it can be stopped before the next step starts.
 */
namespace TELVILIO
{
using System;
using UnityEngine;

public class PopupSkillUp : LayerExtendPopup<PopupSkillUp> 
{
    public UILabel PlayerName;
    public UISprite IconFlag;
    public UILabel OVRValue;
    public GameObject OVRIcon;

    public UISprite ExpProgress;
    
    public Transform FrameContainer;
    public PlayerAttrUI[] AttrUI;
    public GHFigureController MaleFigure;
    public GHFigureController FemaleFigure;
    public Animation Anim;

    public ButtonTELVILIO ButtonOK;
    public UILabel ButtonLabel;


    private GHFigureController _figure;
    private PlayerFrameDisplay _displayFrame;
    /// <summary>
    /// The fill the XP bar reaches in this step: 1 while more levels remain, otherwise the after
    /// snapshot's progress.
    /// </summary>
    private float _endProgress;
    /// <summary>
    /// The number of attribute rows that SetupAttributeView filled; the three reveal loops run over
    /// only these rows.
    /// </summary>
    private int _statCount;
    /// <summary>
    /// The OVR shown at the end of the animation: the before CP plus every attribute addition.
    /// </summary>
    private int _targetOVR;

    /// <summary>
    /// Set only in batch mode. ContinueLevelUp raises _beforePlayer one level per step, so the
    /// object the caller passed in is itself changed.
    /// </summary>
    private SelfUserPlayerData _afterPlayer;
    private SelfUserPlayerData _beforePlayer;
    private Coroutine _levelUpRoutine;

    public static void Show(SelfUserPlayerData afterPlayer, SelfUserPlayerData beforePlayer, EventDelegate.Callback callback)
    {
        var popup = ScreenShowPopup ("Prefab UI/Popup Skill UP!");
        popup.ShowLevelUpOnce (afterPlayer, beforePlayer, callback);
    }

    public static void ShowBatch(SelfUserPlayerData afterPlayer, SelfUserPlayerData beforePlayer, EventDelegate.Callback callback)
    {
        var popup = ScreenShowPopup("Prefab UI/Popup Skill UP!");
        popup.ShowLevelUpBatch(afterPlayer, beforePlayer, callback);
    }

    public void ShowLevelUpOnce(SelfUserPlayerData afterPlayer, SelfUserPlayerData beforePlayer, EventDelegate.Callback callback)
    {
        OnClose = callback;
        SetupInitialView(beforePlayer);

        StartCoroutine(ShowLevelUpAnimation(afterPlayer, beforePlayer, true));
    }
    

    /// <summary>
    /// Builds the player frame on first use and reuses it afterwards. A true Gender value picks the
    /// male figure. The chosen figure is kept in _figure so the animation can set its pose later.
    /// </summary>
    private void SetupInitialView(SelfUserPlayerData playerData)
    {
        if (_displayFrame == null)
            _displayFrame = UtilGeneral.InstantiateObject<PlayerFrameDisplay>("Prefab UI/Player Frame", FrameContainer);

        GHFigureController figure = null;
        if (playerData.Gender)
        {
            MaleFigure.gameObject.SetActive(true);
            FemaleFigure.gameObject.SetActive(false);
            figure = MaleFigure;
        }

        else
        {
            MaleFigure.gameObject.SetActive(false);
            FemaleFigure.gameObject.SetActive(true);
            figure = FemaleFigure;
        }

        figure.ChangeWholeFigure(playerData);
        figure.Viewer.Anim.SetTrigger("TriggerSkillUp");
        _figure = figure;

        var displayFrame = _displayFrame;
        displayFrame.ChangeDisplay(playerData);
        displayFrame.SetDepth(19);

        PlayerName.text = playerData.Name;
        // The bar starts full; ShowLevelUpAnimation then sets the end fill.
        ExpProgress.fillAmount = 1;
        UtilImage.SetFlag(IconFlag, playerData.Nationality);
    }


    private System.Collections.IEnumerator ShowLevelUpAnimation(SelfUserPlayerData afterPlayer,
        SelfUserPlayerData beforePlayer, bool isFirst)
    {
        SetupAttributeView(beforePlayer);

        // Example: before level 3 and after level 5 give a gap of 2, so the bar fills to 1. Once
        // the before snapshot reaches 4 the gap is 1, and the bar ends at the after snapshot's
        // progress.
        var lastLevelUp = (afterPlayer.Level - beforePlayer.Level) <= 1;
        _endProgress = lastLevelUp ? afterPlayer.GetExpProgress() : 1f;

        yield return null;
        if (isFirst)
        {
            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpOpening);

            ActiveAnimation anim = ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
            
            // Only the first step plays the opening tween and waits for it to end; continue steps
            // go straight to the bar.
            yield return new WaitWhile(() => anim.isPlaying);
        }

        UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpExpBar);

        // The integer overload of Random.Range excludes the upper bound, so the pose is 1 to 4.
        _figure.Viewer.Anim.SetInteger("SkillUpPose", UnityEngine.Random.Range(1, 5));
        ExpProgress.fillAmount = _endProgress;

        yield return new WaitForSeconds(.4f);


        // Every row finishes one phase before any row starts the next, and each row waits 0.3 s
        // after its phase.
        for (int i = 0; i < _statCount; i++)
        {
            AttrUI[i].FirstPhase();
            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpArrow);
            yield return new WaitForSeconds(.3f);
        }

        for (int i = 0; i < _statCount; i++)
        {
            AttrUI[i].SecondPhase(AttrUI[0]);
            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpAdditionalStat);
            yield return new WaitForSeconds(.3f);
        }

        for (int i = 0; i < _statCount; i++)
        {
            AttrUI[i].ThirdPhase();
            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpFinalStat);
            yield return new WaitForSeconds(.3f);
        }

        OVRIcon.SetActive(true);
        yield return new WaitForSeconds(.3f);

        // Replaces the before CP, which SetupAttributeView wrote with colour markup, with
        // _targetOVR.
        OVRValue.text = UtilTextFormat.FormatNumber(_targetOVR);
        yield return new WaitForSeconds(.3f);
    }

    /// <summary>
    /// Walks ConstAttribute.AttributeTypeList in order. It fills an AttrUI row only for types whose
    /// addition from ShowAttrLevelUp is above zero, so filled rows are packed from index 0 with no
    /// gaps.
    /// </summary>
    private void SetupAttributeView(SelfUserPlayerData playerData)
    {
        OVRValue.text = string.Format("[c][000000FF]{0}[-][/c]", UtilTextFormat.FormatNumber(playerData.Potential.CP));
        OVRIcon.gameObject.SetActive(false);

        var i = 0;
        var afterAddition = playerData.ShowAttrLevelUp();
        var totalAddition = 0;

        foreach (var type in ConstAttribute.AttributeTypeList)
        {
            var addition = afterAddition[type];
            if (addition > 0)
            {
                totalAddition += addition;
                AttrUI[i].gameObject.SetActive(true);
                AttrUI[i].SetAttribute(playerData.CurrentAttr[type], addition, type, playerData.Level);
                i++;
            }
        }

        // Example: CP 120 with additions of 3 and 2 gives _targetOVR 125 and _statCount 2.
        _targetOVR = playerData.Potential.CP + totalAddition;
        _statCount = i;
        // Hides the rest of the rows up to index 2, so AttrUI must hold at least three entries.
        for (; i < 3; i++)
        {
            AttrUI[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Works like ShowLevelUpOnce but keeps the snapshots and the coroutine handle, so
    /// ContinueLevelUp can step through the levels one at a time.
    /// </summary>
    public void ShowLevelUpBatch(SelfUserPlayerData afterPlayer, SelfUserPlayerData beforePlayer, EventDelegate.Callback callback)
    {
        OnClose = callback;

        _afterPlayer = afterPlayer;
        _beforePlayer = beforePlayer;
        SetupInitialView(beforePlayer);
        SetupButton();

        _levelUpRoutine = StartCoroutine(ShowLevelUpAnimation(_afterPlayer, _beforePlayer, true));
    }
    
    private void SetupButton()
    {
        // A gap of one or less makes this the final step: the button reads OK and closes.
        // Otherwise it reads CONTINUE and advances one level.
        var lastLevelUp = (_afterPlayer.Level - _beforePlayer.Level) <= 1;
        ButtonLabel.text = lastLevelUp ? "OK" : "CONTINUE";
        if (lastLevelUp)
        {
            EventDelegate.Set(ButtonOK.OnFinished, () => Close());
        }
        else
        {
            EventDelegate.Set(ButtonOK.OnFinished, () => ContinueLevelUp());
        }
    }

    private void ContinueLevelUp()
    {
        // With the handlers cleared, further taps do nothing until the delayed SetupButton call
        // rebinds them from the new level gap.
        ButtonOK.OnFinished.Clear();
        // Changes the stored before snapshot. The new animation and SetupButton both read it to
        // work out the remaining gap.
        _beforePlayer.AddLevel(1);

        //Stop Previous Coroutine not finished yet
        StopCoroutine(_levelUpRoutine);
        _levelUpRoutine = StartCoroutine(ShowLevelUpAnimation(_afterPlayer, _beforePlayer, false));
        UtilGeneral.RunWithFrameDelay(1, () =>
        {
            SetupButton();
        });
    }
}
}
