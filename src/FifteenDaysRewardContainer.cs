/*
 * Marks one tile of a fifteen-day reward calendar as claimed or as today. When its optional button
 * fires OnFinished, it shows a tooltip whose title and text come through the write-only
 * properties.
 */
using UnityEngine;

namespace TELVILIO
{
    public class FifteenDaysRewardContainer : MonoBehaviour
    {
        [SerializeField]
        private GameObject _todayOverlay;
        [SerializeField]
        private GameObject _claimedOverlay;
        [SerializeField]
        private DepthManager _depthManager;
        [SerializeField]
        private TweenScale _tweenScale;
        [SerializeField]
        private ButtonTELVILIO _tooltipBtn;

        private string _tooltipTitle;
        private string _tooltipDesc;

        public string TooltipTitle
        {
            set { _tooltipTitle = value; }
        }

        public string TooltipDesc
        {
            set { _tooltipDesc = value; }
        }

        public void SetAsClaimed()
        {
            _claimedOverlay.SetActive(true);
        }

        public void SetAsToday()
        {
            _todayOverlay.SetActive(true);
            // Today's tile gets depth 100 and a running scale tween. DisableToday stops the tween
            // and hides the overlay but leaves the depth.
            _depthManager.SetDepth(100);
            _tweenScale.enabled = true;
        }
        
        public void DisableToday()
        {
            _todayOverlay.SetActive(false);
            _tweenScale.enabled = false;
        }

        private void ShowTooltip()
        {
            Tooltip.ShowTooltip(_tooltipTitle, _tooltipDesc);
        }

        #region MONO

        void Awake()
        {
            if (_tooltipBtn != null)
            {
                // EventDelegate.Set replaces the handlers already on OnFinished, so ShowTooltip
                // becomes the only one.
                EventDelegate.Set(_tooltipBtn.OnFinished, ShowTooltip);
            }
        }

        #endregion
    }
}
