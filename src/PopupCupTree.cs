/*
 * Draws a cup progress bracket. It picks the tree for the cup's match count, lights the lines up
 * to the current match, marks a loss at that match, and shows the winner glow on a full run.
 * ShowCupTreeProgress first resets every tree, so only the current state is visible.
 */
using System;

using UnityEngine;


namespace TELVILIO {

    public class PopupCupTree : SimpleExtendPopup<PopupCupTree> {

        [Header("General")]
        [SerializeField] private GameObject _winnerGlow;
        [SerializeField] private GameObject _pointProgress;

        [Header("Trees")]
        [SerializeField] private CupTreeView[] _trees;

        /// <summary>
        /// LoseMarks and Lines are indexed by match number within one tree.
        /// </summary>
        [Serializable]
        public struct CupTreeView {
            public GameObject Tree;
            public GameObject[] LoseMarks;
            public CupTreeLineView[] Lines;
        }

        [Serializable]
        public struct CupTreeLineView {
            public GameObject[] Line;
        }


        #region General
        public static void ShowPopupCupTreeProgress(int totalTree, int currentTree, bool isLost, EventDelegate.Callback onClose) {
            var popup =  ScreenShowPopup("Prefab UI/Popup Cup Tree");
            popup.ShowCupTreeProgress(totalTree, currentTree, isLost, onClose);
        }

        public void ShowCupTreeProgress(int totalMatch, int currentMatch, bool isLost, EventDelegate.Callback onClose) {
            OnClose = onClose;
            DisableAllTrees();
            ShowTreeProgress(totalMatch, currentMatch, isLost);
        }

        private void ShowTreeProgress(int totalMatch, int currentMatch, bool isLost) {
            // Trees are stored by match count, with a one-match cup at index 0, so totalMatch must
            // lie between 1 and _trees.Length.
            CupTreeView treeView = _trees[totalMatch - 1];
            treeView.Tree.SetActive(true);
            for (int i = 0; i < treeView.Lines.Length; i++) {
                if (i > currentMatch) {
                    break;
                }

                CupTreeLineView lineView = treeView.Lines[i];
                for (int j = 0; j < lineView.Line.Length; j++) {
                    lineView.Line[j].SetActive(true);
                }

                if (i == currentMatch) {
                    if (isLost) {
                        // Show Lose Symbol
                        treeView.LoseMarks[i].SetActive(true);
                    }
                }
            }

            // A run that has won every match lights the winner glow and the point marker.
            if (totalMatch == currentMatch) {
                _winnerGlow.SetActive(true);
                _pointProgress.SetActive(true);
            }
        }

        /// <summary>
        /// Turns off the winner objects, every lose mark, every line and every tree before a new
        /// state is drawn.
        /// </summary>
        private void DisableAllTrees() {
            _winnerGlow.SetActive(false);
            _pointProgress.SetActive(false);

            for (int i = 0; i < _trees.Length; i++) {
                CupTreeView treeView = _trees[i];
                for (int j = 0; j < treeView.LoseMarks.Length; j++) {
                    treeView.LoseMarks[j].SetActive(false);
                }
                for (int j = 0; j < treeView.Lines.Length; j++) {
                    CupTreeLineView lineView = treeView.Lines[j];
                    for (int k = 0; k < lineView.Line.Length; k++) {
                        lineView.Line[k].SetActive(false);
                    }
                }
                treeView.Tree.SetActive(false);
            }
        }
        #endregion
    }
}
