/*
 * Shows a popup comparing the reward box and rank logo before and after a rank level change, and
 * says the box can be claimed at season end. A static entry point instantiates the prefab and
 * fills it from the rank config for both levels.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupRankRewardUpgrade : SimpleExtendPopup<PopupRankRewardUpgrade>
    {
        private const string _informationText = "Your reward is now a {0} Box." +
                                                "You can get it at the end of the season.";

        [Header("Reward")]
        [SerializeField] private UITexture          _beforeBox;
        [SerializeField] private GeneralMMRLogo     _beforeMMR;
        [SerializeField] private UITexture          _afterBox;
        [SerializeField] private GeneralMMRLogo     _afterMMR;
        [SerializeField] private UILabel            _information;

        [Header("Interactives")]
        [SerializeField] private ButtonTELVILIO      _buttonOK;

        public static void ShowPopupUpgrade(int mmrLevelBefore, int mmrLevelAfter, EventDelegate.Callback onClose)
        {
            PopupRankRewardUpgrade popup = ScreenShowPopup("Prefab UI/Popup Rank Reward Upgrade");
            popup.ShowUpgrade(mmrLevelBefore, mmrLevelAfter, onClose);
        }

        /// <summary>
        /// Both levels must resolve in GetRankDataFromLevel, because the result is read without a
        /// null check. The box image comes from RankTier and the message from the after level's
        /// RankName.
        /// </summary>
        public void ShowUpgrade(int mmrLevelBefore, int mmrLevelAfter, EventDelegate.Callback onClose)
        {
            OnClose = onClose;

            _beforeMMR.DisplayMMRFromLevel(mmrLevelBefore);
            _afterMMR.DisplayMMRFromLevel(mmrLevelAfter);

            SystemStatic sysStatic = BaseInstanceSystem<SystemStatic>.GetInstance();
            ConfRankData dataBefore = sysStatic.GetRankDataFromLevel(mmrLevelBefore);
            ConfRankData dataAfter = sysStatic.GetRankDataFromLevel(mmrLevelAfter);

            UtilImage.SetRankedBox(_beforeBox, dataBefore.RankTier);
            UtilImage.SetRankedBox(_afterBox, dataAfter.RankTier);
            _information.text = string.Format(_informationText, dataAfter.RankName);
            
            // The OK button's finish handler closes the popup, which in turn runs the onClose
            // callback stored above.
            EventDelegate.Set(_buttonOK.OnFinished, Close);
        }
    }
}
