/*
 * Lets the player reveal a character's potential attributes, one at random for BCoins or all at
 * once for Gems or a free try. Show works out both prices from config and the player's rarity
 * class. It then compares the last reveal time with the cooldown to enable or lock the random
 * button. While locked, Update counts down each frame until the button frees itself. Either unlock
 * request closes the popup on its reply and runs the stored callback.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupRevealPotential : SimpleExtendPopup<PopupRevealPotential>
    {
        private const string RevealedTextFormat = "{0} of {1} revealed";
		private const string UnlockRandomTextFormat    = "1 Random";   
         
        private const string BCoinsNotEnoughFormat = "You don't have enough BCoins to do this action";
		private const string GemNotEnoughFormat    = "You don't have enough Gems to do this action";
		private const string FreeTryTextFormat     = "Free Try [c][A8FF54FF]{0}x[-][/c]";

        public UILabel          LabelCredits;
        public UILabel          LabelCash;
        public UILabel          UnlockRandomText;
        public UILabel          RevealedText;
        public ButtonTELVILIO        UnlockRandomButton;
        public ButtonTELVILIO        UnlockAllButton;

		[SerializeField] private UILabel _freeTryLabel;

        /// <summary>
        /// The all-reveal price already scaled by the number of attributes still hidden.
        /// </summary>
        private int                     _gemPrice;
        private int                     _bCoinPrice;
        private int                     _timeRemaining;
        private SelfUserPlayerData      _playerData;
        private int                     _cooldown;
        
        private bool                    _isCooldown;

        private EventDelegate.Callback  _onUnlock;
		
        public static void ShowPopup(SelfUserPlayerData playerData, EventDelegate.Callback onUnlock)
        {
            PopupRevealPotential popup = ScreenShowPopup("Prefab UI/Popup Reveal Potential");
            popup.Show(playerData, onUnlock);
        }

        /// <summary>
        /// Recomputes the remaining time every frame, but only rewrites the label when the
        /// whole-second value changes.
        /// </summary>
        private void Update()
        {
            if (_isCooldown)
            {
                int currentTime = UtilTime.GetCurrentTimestamp();
                int lastTime    = _playerData.Potential.RevealedTime;
                int remaining   = lastTime + _cooldown - currentTime;

                if (remaining != _timeRemaining)
                {
                    _timeRemaining = remaining;

                    // When the cooldown ends, the random button is enabled and the countdown stops
                    // for the rest of the popup's life.
                    if (_timeRemaining <= 0)
                    {
                        UnlockRandomText.text       = UnlockRandomTextFormat;
                        UnlockRandomButton.isEnabled = true;
                        _isCooldown                  = false;
                    }
                    else
                    {
                        UnlockRandomText.text = UtilTime.GetFormattedTimeLeft(_timeRemaining, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
                    }
                }
            }
        }

        public void Show(SelfUserPlayerData playerData, EventDelegate.Callback onUnlock)
        {
            _onUnlock    = onUnlock;
            _playerData     = playerData;
            int revealedNum = _playerData.Potential.Revealed.Count;
            // The total is the length of the attribute type list, not a count taken from this
            // player.
            RevealedText.text = string.Format(RevealedTextFormat, revealedNum, ConstAttribute.AttributeTypeList.Length);

            string playerClass = _playerData.RarityClass;

            ConfGeneral.ConfRevealPotential reveal = BaseInstanceSystem<SystemStatic>.GetInstance().General.RevealPotential;
            _bCoinPrice = reveal.UnlockPotential[playerClass].BCoins;
            int gemPriceRaw = reveal.UnlockPotential[playerClass].Gems;
            // Scales the raw Gem price by 9 minus the number of attributes already maxed or
            // unlocked. Example: raw 10 with 3 unlocked gives 10 × 6 = 60.
            _gemPrice       = gemPriceRaw * (9 - _playerData.GetMaxOrUnlockedAttr().Count);
            _cooldown      = reveal.UnlockCooldown;

            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
			// While free tries remain, the Gem price is replaced by "Free" and the number of tries
			// is shown.
			if (charData.AdditionalData.PotentialView > 0)
			{
				LabelCredits.text = "Free";

				_freeTryLabel.gameObject.SetActive(true);
				_freeTryLabel.text = string.Format(FreeTryTextFormat, charData.AdditionalData.PotentialView);
			}
			else
			{
				_freeTryLabel.gameObject.SetActive(false);
				LabelCredits.text = UtilTextFormat.FormatNumber(_gemPrice);
			}

            LabelCash.text    = UtilTextFormat.FormatNumber(_bCoinPrice);

            int currentTime = UtilTime.GetCurrentTimestamp();
            int lastTime = _playerData.Potential.RevealedTime;
            // Example: revealed at 1000, cooldown 3600 and now 2000 gives 2600 seconds left. Any
            // value of zero or less means the button is usable.
            _timeRemaining = lastTime + _cooldown - currentTime;

            if (_timeRemaining <= 0)
            {
                UnlockRandomText.text = UnlockRandomTextFormat;
                UnlockRandomButton.isEnabled = true;
                _isCooldown = false;
            }
            else
            {
                _isCooldown = true;
                UnlockRandomText.text = UtilTime.GetFormattedTimeLeft(_timeRemaining, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
                UnlockRandomButton.isEnabled = false;
            }
        }

        public void UnlockRandomPotential()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

            // Only the BCoin balance is checked here. The cooldown is enforced by the button's
            // enabled state.
            if (charData.BCoins < _bCoinPrice)
            {
                GeneralPopUpConfirmation.ShowInformation("Not Enough BCoins", BCoinsNotEnoughFormat);
            }
            else
            {
                PlayerRequestHandler.UnlockRandomPotential(_playerData.PlayerID, OnUnlockPotentialData);
            }
        }

        public void UnlockAllPotential()
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

			// The Gem check is skipped while free tries remain, so a player with a free try can
			// reveal everything even with no Gems.
			if (charData.AdditionalData.PotentialView <= 0 && charData.Gems < _gemPrice)
            {
                GeneralPopUpConfirmation.ShowInformation("Not Enough Gems", GemNotEnoughFormat);
            }
            else
            {
                PlayerRequestHandler.UnlockAllPotential(_playerData.PlayerID, OnUnlockPotentialData);
            }
        }

        private void OnUnlockPotentialData()
        {
			// Closes first, then runs the unlock callback, so the caller can refresh its screen
			// without this popup on top.
			Close();
            UtilGeneral.ExecuteCallback(ref _onUnlock);
        }
    }
}
