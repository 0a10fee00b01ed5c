/*
 * Animates a match's rank (MMR) change from the value stored before the battle to the new value,
 * then shows how many points remain to the next rank. After an intro clip and a scale tween, a
 * one-second coroutine picks either a single number tween or a loop that crosses one rank boundary
 * per pass. Each pass of the loop plays a rank clip and a number tween of the same length, then
 * chains into the next pass or into EndAnimation from the clip's finish callback. The underscored
 * fields carry the progress between these callbacks, so Show must run before any of them.
 */
using System.Collections;
using UnityEngine;

namespace TELVILIO
{
    public class PopupRankFluctuation : SimpleExtendPopup<PopupRankFluctuation>
    {
        // string format info mmr upgrade
        public const string NextInfoFormat = "[c][13A300FF]{0} more points until {1}[-][/c]";
        public UILabel             	MMRIncLabel;

        public GeneralMMRLogo       	MMRBefore;            // before
        public GeneralMMRLogo       	MMRAfter;           // after

        public UILabel              	MMRClassBeforeLabel;    // before
        public UILabel              	MMRClassAfterLabel;    // after

        public TweenNumber          	MMRTween;

        public UIPlayTween          	NumberPlayTween;
        public Animation            	MMRChangeAnimation;

        public UIWidget              	RankBeforeWidget;
        public UIWidget              	RankAfterWidget;

        public Transform            	RankBeforeTransform;
        public Transform            	RankAfterTransform;

        public GameObject               RankUpBlock;
        public GameObject               RankDownBlock;

        public UILabel                  InfoLabel;
        public UILabel                  NextRankLabel;

        public ButtonTELVILIO                EndButton;

        public Animation                PopupAnimation;
        public UIPlayTween              ScaleAnimation;

        // state
        private SystemStatic        	_sysStatic;
        private float               	_animationLength;

        private int                     _stepValueMMR;
        private int                     _levelChange;

        private int                     _currValueMMR;       // increase per step
        private int                     _currLevelMMR;       // increase per step

        private int                     _endValueMMR;        // end value MMR
        private int                     _endLevelMMR;        // end level MMR

        [Header("Popup Rank Fluctuation Only")]
        public UILabel InfoMMRDrop;


        #region Show

        /// <summary>
        /// Reads the starting MMR and the signed gain from HomeAdditionalInfo and adds them to get
        /// the end value. A gain of exactly zero still gets the losing message.
        /// </summary>
        public static void ShowPopup(EventDelegate.Callback callback)
        {
            var popup = ScreenShowPopup("Prefab UI/Popup Rank Fluctuation");

            var credit = HomeAdditionalInfo.GetInstance();
            var mmrBegin = credit.MMRValueInitial;
            var mmrIncrease = credit.MMRIncrease;
            var mmrEnd = mmrBegin + mmrIncrease;
            var info = mmrIncrease > 0
                ? "MMR changes due to winning the last battle" 
                : "MMR changes due to losing the last battle";

            popup.Show(mmrBegin, mmrEnd, info, callback);
        }

        /// <summary>
        /// Stores the close callback and info text, then runs the shared setup.
        /// </summary>
        private void Show(int mmrStart, int mmrEnd, string info, EventDelegate.Callback callback)
        {
            OnClose = callback;
            InfoLabel.text = info;
            Show(mmrStart, mmrEnd);
        }
		
        /// <summary>
        /// The underscored state is reset here on every call, so the popup can be reused for
        /// another run.
        /// </summary>
        public void Show(int mmrStart, int mmrEnd)
        {

            _sysStatic = BaseInstanceSystem<SystemStatic>.GetInstance();

            var mmrIncrease = mmrEnd - mmrStart;
            var currLevelMMR = _sysStatic.GetRankLevel(mmrStart);
            var endLevelMMR = _sysStatic.GetRankLevel(mmrEnd);
            var currClassMMR = _sysStatic.GetRankName(mmrStart);

            // setup state
            _currValueMMR = mmrStart;
            _currLevelMMR = currLevelMMR;

            _endValueMMR = mmrEnd;
            _endLevelMMR = endLevelMMR;

            _animationLength = MMRChangeAnimation.clip.length;

            string formatText;
            Color displayColor;

            if (mmrIncrease > 0)
            {
                // won
                formatText = "+{0}";
                displayColor = new Color32(19, 246, 000, 255);
                // _levelChange is the direction the loop walks through rank levels. A zero change
                // also lands in the else branch, but it goes straight to EndAnimation and never
                // uses the direction.
                _levelChange = +1;
            }
            else
            {
                // loose
                formatText = "{0}";
                displayColor = new Color32(255, 101, 101, 255);
                _levelChange = -1;
            }

            // initial state
            MMRTween.value = mmrStart;


            // mmr increase label
            MMRIncLabel.text = string.Format(formatText, UtilTextFormat.FormatNumber(mmrIncrease));
            MMRIncLabel.alpha = 1f;
            MMRIncLabel.color = displayColor;
            MMRIncLabel.gameObject.SetActive(true);

            // For a zero change both blocks end up hidden.
            RankUpBlock.SetActive(_endValueMMR > _currValueMMR);
            RankDownBlock.SetActive(_endValueMMR < _currValueMMR);

            if (InfoMMRDrop != null)
                InfoMMRDrop.gameObject.SetActive(false);


            if (mmrIncrease != 0)
            {
                // Both logos start on the start value, so the first visible change comes from the
                // later rank clip.
                ResetAnimation();

                // set mmr label
                MMRBefore.DisplayMMR(mmrStart);
                MMRAfter.DisplayMMR(mmrStart);

                MMRClassBeforeLabel.text = currClassMMR;
                MMRClassAfterLabel.text = currClassMMR;

                // hide button first
                EndButton.gameObject.SetActive(false);


                // Without an intro clip the scale tween starts at once. Otherwise it starts from
                // the intro clip's finish callback.
                if (PopupAnimation != null)
                {
                    var actAnim = ActiveAnimation.Play(PopupAnimation, AnimationOrTween.Direction.Forward);
                    EventDelegate.Set(actAnim.onFinished, ScaleChange);
                }
                else
                {
                    ScaleChange();
                }
            }
            else
            {
                // no change
                EndAnimation();
            }
        }

        private void ScaleChange()
        {
            // Set replaces any earlier finish handler, so a reused popup does not fire an old
            // chain twice.
            EventDelegate.Set(ScaleAnimation.onFinished, EndScaleChange);
            ScaleAnimation.Play(true);
        }

        private void EndScaleChange()
        {
            StartCoroutine(DelayFirstAnim());
        }

        /// <summary>
        /// Waits one second after the scale tween so the gain label stays readable, then hides it.
        /// </summary>
        private IEnumerator DelayFirstAnim()
        {
            yield return new WaitForSeconds(1f);

            // end increase mmr label
            MMRIncLabel.gameObject.SetActive(false);

            if (_currLevelMMR != _endLevelMMR)
            {
                ChangeLevelAnimation();
            }
            else
            {
                SameLevelAnimation();
            }
        }

        private void SameLevelAnimation()
        {
            // The end value is still in the same rank, so a single tween runs to the end value and
            // then finishes the popup.
            _stepValueMMR = _endValueMMR;
            StartMMRTweenNumber(EndAnimation);
        }

        /// <summary>
        /// Picks the MMR at which this pass stops. If the next level in the walk is the end level,
        /// the pass goes to the end value. Otherwise it stops at the boundary of the next level:
        /// Rank is indexed at level minus one, taking Min when climbing and Max when falling. For
        /// example, climbing from level 2 to level 5 first targets level 3, which reads
        /// Rank[2].MMR.Min.
        /// </summary>
        private void ChangeLevelAnimation()
        {
            if (_currLevelMMR + _levelChange == _endLevelMMR)
            {
                _stepValueMMR = _endValueMMR;
            }
            else
            {
                var stepLevel = _currLevelMMR + _levelChange;
                var targetLevel = stepLevel - 1;

                if (_levelChange > 0)
                {
                    _stepValueMMR = _sysStatic.Rank[targetLevel].MMR.Min;
                }
                else
                {
                    _stepValueMMR = _sysStatic.Rank[targetLevel].MMR.Max;
                }
            }

            // StartAnimation runs up to its first yield and then waits a frame, so _currValueMMR
            // is still the old value when the tween below reads it. Without that yield the tween
            // would run from the step value to itself.
            StartCoroutine(StartAnimation());
            // No finish callback is passed, because the rank clip's callback drives the next pass.
            StartMMRTweenNumber(null);
        }

        private IEnumerator StartAnimation()
        {
            yield return null;

            // The logos are reset and both sides relabelled before the clip plays. The before side
            // shows the value at the start of this pass and the after side shows the pass's
            // target.
            ResetAnimation();

            // set mmr label
            MMRBefore.DisplayMMR(_currValueMMR);
            MMRAfter.DisplayMMR(_stepValueMMR);
                
            MMRClassBeforeLabel.text = _sysStatic.GetRankName(_currValueMMR);
            MMRClassAfterLabel.text = _sysStatic.GetRankName(_stepValueMMR);

            // The current value and level advance to the step before the clip plays. The finish
            // check below uses them to decide whether another pass is needed.
            _currValueMMR = _stepValueMMR;
            _currLevelMMR = _sysStatic.GetRankLevel(_currValueMMR);

            ActiveAnimation actAnim;

            if (_levelChange > 0)
            {
                // play animation
                actAnim = ActiveAnimation.Play(MMRChangeAnimation, "RankNewSeason", AnimationOrTween.Direction.Forward);

            }
            else
            {
                actAnim = ActiveAnimation.Play(MMRChangeAnimation, "RankDown", AnimationOrTween.Direction.Forward);

            }

            // Loops back while the level still differs from the end level, so one pass runs per
            // rank crossed.
            if (_currLevelMMR != _endLevelMMR)
            {
                EventDelegate.Set(actAnim.onFinished, ChangeLevelAnimation);
            }
            else
            {
                EventDelegate.Set(actAnim.onFinished, EndAnimation);
            }
        }

        private void ResetAnimation()
        {
            // Before logo at full size and after logo scaled to zero in x and y, the start pose
            // the rank clips expect.
            RankBeforeTransform.transform.localScale = new Vector3(1F, 1F, 1F);
            RankAfterTransform.transform.localScale = new Vector3(0F, 0F, 1F);

            RankBeforeWidget.alpha = 1F;
            RankAfterWidget.alpha = 1F;
        }

        /// <summary>
        /// Final state: both logos show the end value. The hint uses the level one above the end
        /// level.
        /// </summary>
        private void EndAnimation()
        {
            // set mmr label
            MMRBefore.DisplayMMR(_endValueMMR);
            MMRAfter.DisplayMMR(_endValueMMR);
                
            MMRClassBeforeLabel.text = _sysStatic.GetRankName(_endValueMMR);
            MMRClassAfterLabel.text = _sysStatic.GetRankName(_endValueMMR);

            var level = _endLevelMMR;
            var nextLevel = level + 1;
            var dataRank = _sysStatic.GetRankDataFromLevel(nextLevel);

            // The hint appears only when a next level exists with a non-empty MMR range. Example:
            // end value 1450 and next Min 1500 gives a distance of 50.
            if (dataRank != null && dataRank.MMR.Min != dataRank.MMR.Max)
            {
                var distance = dataRank.MMR.Min - _endValueMMR;
                NextRankLabel.text = string.Format(NextInfoFormat, distance, dataRank.RankName);
				NextRankLabel.gameObject.SetActive(true);
            }
			
            // info mmr drop
            ShowInfoMMRDrop();

            EndButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs only when the prefab has InfoMMRDrop. It then hides the rank-up or rank-down block
        /// at the end. On a climb it shows InfoMMRDrop only when the end level equals 4.
        /// </summary>
        private void ShowInfoMMRDrop()
        {
            if (InfoMMRDrop != null)
            {
                if (_levelChange > 0)
                {
                    var diamond = 4;
                    if (_endLevelMMR == diamond)
                    {
                        // untuk warna diamond drop
                        InfoMMRDrop.gameObject.SetActive(true);
                    }
					
                    RankUpBlock.SetActive(false);

                }
                else if (_levelChange < 0)
                {
                    RankDownBlock.SetActive(false);

                }
            }
        }

        // play tween number
        private void StartMMRTweenNumber(EventDelegate.Callback onFinish)
        {
            // A null callback clears old finish handlers, so an earlier EndAnimation cannot fire
            // in the middle of a pass.
            if (onFinish == null)
                NumberPlayTween.onFinished.Clear();
            else
                EventDelegate.Set(NumberPlayTween.onFinished, onFinish);
			
            MMRTween.from = _currValueMMR;
            MMRTween.to = _stepValueMMR;
            // The tween lasts as long as the MMR change clip, so the number and the rank clip
            // finish together.
            MMRTween.duration = _animationLength;
            NumberPlayTween.Play(true);
        }
        #endregion
    }
}
