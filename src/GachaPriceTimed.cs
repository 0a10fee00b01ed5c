/*
 * A price button for a free draw that is time-limited. While the free draw is unavailable, the
 * button is disabled, a disabled block is shown, and Update counts down each frame to the end
 * timestamp stored for this shop code in the user's FreeShopGacha data.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GachaPriceTimed : GachaPrice
    {
        [Header("Disabled")]
        [SerializeField] private GameObject _blockDisabled = null;
        [SerializeField] private UILabel _labelTimerOpen = null;

        private bool _isTimerEnabled = false;
        private int _timeEnd = 0;

        public override void ChangeDisplay(string shopCode, ConfShopGacha shopData, bool freeMode, EventDelegate.Callback action)
        {
            // Passes true to the base so it writes "Free" and never reads the price. The real
            // freeMode then overrides the button state and the blocks.
            base.ChangeDisplay(shopCode, shopData, true, action);

            _buttonAction.isEnabled = freeMode;
            _isTimerEnabled = ! freeMode;
            _blockFree.SetActive(freeMode);
            _blockDisabled.SetActive(! freeMode);

            SelfUserCharData.Additional additional = SelfUserData.GetInstance().UserCharData.AdditionalData;
            // With no stored entry for this shop code, the end time stays 0.
            if (! freeMode && additional.FreeShopGacha.ContainsKey(shopCode))
            {
                _timeEnd = additional.FreeShopGacha[shopCode];
            }
            else
            {
                _timeEnd = 0;
            }
        }

        /// <summary>
        /// The timer runs only while the free draw is unavailable.
        /// </summary>
        private void Update()
        {
            if (_isTimerEnabled)
            {
                UpdateTimer();
            }
        }

        private void UpdateTimer()
        {
            // Seconds left is the end timestamp minus the current one; for example, 1000 - 940 is
            // 60, which is shown as hours, minutes and seconds.
            int leftTime = _timeEnd - UtilTime.GetCurrentTimestamp();
            _labelTimerOpen.text = UtilTime.GetFormattedTimeLeft(leftTime, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
        }
    }
}
