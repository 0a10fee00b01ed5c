/*
 * Shows a tutorial popup whose text is revealed gradually. Awake wraps the label's text into lines
 * by measuring it in DummyLabel, keeps the result and empties the label. Start plays the popup
 * animation first if one is set, then SetText hands the wrapped text to AnimLabel. When the reveal
 * ends NextIcon appears, and OnClick either skips a running reveal or runs the click callback once
 * the icon shows.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class AnimatedTutorial : CustomLabelTutorial
    {
        public bool IsAnimatedPopup;
        public bool IsAnimatedText;        
        public Animation anim;
        private string _formatedText;
        
        public UILabel DummyLabel;
        public AnimatedLabel AnimLabel;
        public GameObject NextIcon;
        

        /// <summary>
        /// Finds children by fixed paths under Popup, so it needs that exact hierarchy; AnimLabel
        /// must sit on the content label itself.
        /// </summary>
        [ContextMenu("Quick Setup")]
        public void QuickSetup()
        {
            this.IsAnimatedPopup = false;
            this.IsAnimatedText = true;

            this.TextContentLabel = this.transform.Find("Popup/Label Content").GetComponent<UILabel>();
            this.NextIcon = this.transform.Find("Popup/Icon Next").gameObject;
            this.DummyLabel = this.transform.Find("Popup/Label Dummy").GetComponent<UILabel>();
            this.AnimLabel = this.TextContentLabel.GetComponent<AnimatedLabel>();
        }

        private void Awake()
        {
            if (this.TextContentLabel != null)
                this.TextContentLabel.spacingY = 5;

            if (this.IsAnimatedText)
            {
                // Wrapping has to come before the label is emptied, since its text is the only
                // source. Start runs after Awake, so SetText finds the text ready.
                _formatedText = this.GetQueuedText(this.TextContentLabel.text);
                this.TextContentLabel.text = string.Empty;
                this.NextIcon.SetActive(false);
            }
        }

        private void Start()
        {
            if (this.IsAnimatedPopup && this.anim != null)
            {
                var play = ActiveAnimation.Play(this.anim, AnimationOrTween.Direction.Forward);
                // Set replaces any earlier finish handlers, so the reveal starts only after the
                // popup animation ends.
                EventDelegate.Set(play.onFinished, this.SetText);
            }
            else
                this.SetText();
        }

        private void SetText()
        {
            if (this.IsAnimatedText && this.AnimLabel != null)
                this.AnimLabel.SetTarget(this._formatedText, this.IsAnimatedText, this.onFinishedText);
        }

        private void onFinishedText()
        {
            this.NextIcon.SetActive(true);
        }

        /// <summary>
        /// Greedy wrap: each word is added to the current line and measured in DummyLabel. If the
        /// line is still narrower than the content label, the word stays on it; otherwise the word
        /// starts a new line. Example: width 100 and text aa bb cc, where aa bb measures 80 and aa
        /// bb cc measures 120, gives aa bb, then cc on a second line. A width exactly equal to the
        /// label's also breaks.
        /// </summary>
        private string GetQueuedText(string shownText)
        {
            var words = shownText.Split(' ');
            var lines = words[0];
            var line = words[0];

            for (int i = 1; i < words.Length; i++)
            {
                line += ' ' + words[i];
                this.DummyLabel.text = line;

                if (this.DummyLabel.width < this.TextContentLabel.width)
                    lines += ' ' + words[i];
                else
                {
                    lines += '\n' + words[i];
                    line = words[i];
                }
            }

            return lines;
        }

        public override void OnClick()
        {
            // Without a NextIcon there is no reveal state to check, so a click goes straight to
            // the callback.
            if (this.NextIcon == null)
            {
                UtilGeneral.ExecuteCallback(ref this._onClick);
                return;
            }

            // An active icon means the reveal has ended, so the click advances; until then a click
            // only skips the reveal.
            if (this.NextIcon.activeSelf)
            {
                UtilGeneral.ExecuteCallback(ref this._onClick);
            }
            else
            {
                this.AnimLabel.SetSkip();
            }
        }
    }
}
