/*
 * Shows the result of a cup for the current user, using one shared prefab that holds a win block
 * and a loss block. Each entry point hides the other block and builds a rich-text message from the
 * player name and cup data. It then fills the chosen block through UpdateBlockView. The loss text
 * names the stage reached, which is derived from matches won and the cup's match count.
 */
using System;
using UnityEngine;


namespace TELVILIO {

    public class PopupCupResult : SimpleExtendPopup<PopupCupResult> {

        [Header("Block Result")]
        [SerializeField] private BlockResultView _blockWin;
        [SerializeField] private BlockResultView _blockLost;
        [SerializeField] private UILabel _labelHeaderLost;


        /// <summary>
        /// Groups the scene objects of one block. The struct is copied into UpdateBlockView, but
        /// its fields refer to scene objects, so changes made there reach the popup on screen.
        /// </summary>
        [Serializable]
        public struct BlockResultView {
            public GameObject Block;
            public UITexture TextureLogo;
            public UILabel LabelJourneyDesc;
        }


        #region General
        public static void ShowPopupCupResultWin(string cupID, EventDelegate.Callback onClose) {
            var popup = ScreenShowPopup("Prefab UI/Popup Cup Result");
            popup.ShowCupResultWin(cupID, onClose);
        }

        public static void ShowPopupCupResultLost(string cupID, EventDelegate.Callback onClose) {
            var popup = ScreenShowPopup("Prefab UI/Popup Cup Result");
            popup.ShowCupResultLost(cupID, onClose);
        }

        private void ShowCupResultWin(string cupID, EventDelegate.Callback onClose) {
            OnClose = onClose;
            _blockLost.Block.SetActive(false);

            GameCup gameCup = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetData(cupID);
            string playerName = SelfUserData.GetInstance().UserCharData.UserName;
            // The [c]...[-][/c] markers color the player name inside the label.
            string content = string.Format("Congratulations to [c][FF00EDFF]{0}[-][/c] who won the {1} finals last night, becoming the champion of the tournament.",
                playerName, gameCup.Name);

            UpdateBlockView(_blockWin, gameCup, content);
        }

        private void ShowCupResultLost(string cupID, EventDelegate.Callback onClose) {
            OnClose = onClose;
            _blockWin.Block.SetActive(false);

            GameCup gameCup = BaseCollectionSystem<CollectionCup, GameCup>.GetInstance().GetData(cupID);
            string playerName = SelfUserData.GetInstance().UserCharData.UserName;
            int matchWin = SelfUserData.GetInstance().UserCup.GetMatchWon(cupID);
            // The stage name is derived from matches won against the cup's total match count.
            string journeyStage = UtilCup.GetStageJourneyName(matchWin, gameCup.MatchCount);
            string content = string.Format("[c][FF00EDFF]{0}[-][/c]'s journey to the {1} stopped at {2}.",
                playerName, gameCup.Name, journeyStage);

            UpdateBlockView(_blockLost, gameCup, content);
        }

        private void UpdateBlockView(BlockResultView blockResultView, GameCup gameCup, string content) {
            blockResultView.Block.SetActive(true);
            UtilImage.SetCupLogo(blockResultView.TextureLogo, gameCup);
            blockResultView.LabelJourneyDesc.text = content;
        }
        #endregion
    }
}
