/*
 * Shows the stage-clear popup: the stage title, its rules, and one row each for the clear, bronze,
 * silver and gold goals. Rows that were newly reached are revealed one at a time by a chain of
 * animations. Each clip's finish handler takes the next queued step, and each step waits a frame,
 * activates its row and plays that row's clip. The completed block is shown at once if the stage
 * was already fully completed before, or revealed by the last step if this clear completed it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{

    public class MissionStageClear : SimpleExtendPopup<MissionStageClear>
    {
        public UILabel StageLabel = null;
        public UILabel RuleLabel = null;
        public MissionClearItem DoneItem = null;
        public MissionClearItem BronzeItem = null;
        public MissionClearItem SilverItem = null;
        public MissionClearItem GoldItem = null;
        public GeneralReward RandomReward = null;
        public GameObject CompletedBlock = null;
        public Animation Anim = null;
        public ButtonTELVILIO BronzeInfoButton = null;
        public ButtonTELVILIO SilverInfoButton = null;
        public ButtonTELVILIO GoldInfoButton = null;

        private List<EventDelegate.Callback> _animSequence = null;

        /// <summary>
        /// Opens the popup prefab and fills it. The callback is stored as the popup's `OnClose`.
        /// </summary>
        public static void ShowPopup(string stageID, Dictionary<string, BaseReward[]> clearReward, EventDelegate.Callback callback)
        {
            MissionStageClear popup = MissionStageClear.ScreenShowPopup("Prefab UI/Popup Stage Clear");
            popup.ShowStageClear(stageID, clearReward, callback);
        }

        public void ShowStageClear(string stageID, Dictionary<string, BaseReward[]> clearReward, EventDelegate.Callback callback)
        {
            OnClose = callback;

            var stage = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance().GetData(stageID);
            var completion = SelfUserData.GetInstance().UserMission.GetStageData(stage.WorldID, stage.StageID);

            // Stage numbers are shown 1-based. For example, `StageIndex` 0 in world number 3 gives
            // "3-1" after the world name.
            StageLabel.text = string.Format("{0} {1}-{2}", stage.World.WorldName, stage.World.WorldNo, stage.StageIndex + 1);
            RuleLabel.text = UtilMission.GetRulesInfo(stage.World.RulesID);

            DoneItem.SetItem(completion, clearReward, "Clear");
            BronzeItem.SetItem(completion, clearReward, "Bronze");
            SilverItem.SetItem(completion, clearReward, "Silver");
            GoldItem.SetItem(completion, clearReward, "Gold");

            bool hasAllCompleted = (DoneItem.IsClear && BronzeItem.IsClear && SilverItem.IsClear && GoldItem.IsClear);
            // The stage counts as newly all-clear when every goal is reached and at least one of
            // them was reached in this result. In that case the completed block starts hidden, and
            // the final animation step reveals it.
            bool newAllClear = hasAllCompleted && (DoneItem.IsNewClear || BronzeItem.IsNewClear || SilverItem.IsNewClear || GoldItem.IsNewClear);
            CompletedBlock.SetActive(hasAllCompleted && !newAllClear);

            CreateAnimSequence(newAllClear);
            PlayAnimation("PopupStageClear");

            EventDelegate.Set(BronzeInfoButton.OnFinished, UtilMission.ShowBronzeInfo);
            EventDelegate.Set(SilverInfoButton.OnFinished, UtilMission.ShowSilverInfo);
            EventDelegate.Set(GoldInfoButton.OnFinished, UtilMission.ShowGoldInfo);

            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpOpening);
        }

        /// <summary>
        /// Each clip's finish handler advances the queue, so the intro clip and every row clip
        /// chain into the next step. If `ActiveAnimation.Play` returns null, no handler is set and
        /// the chain stops there.
        /// </summary>
        private void PlayAnimation(string animName)
        {
            ActiveAnimation note = ActiveAnimation.Play(Anim, animName, AnimationOrTween.Direction.Forward);
            if (note != null)
            {
                EventDelegate.Set
                (
                    note.onFinished, 
                    () => 
                    {
                        PlayAnimSequence();
                    }
                );
            }
        }

        /// <summary>
        /// Takes the next step off the front of the queue. When the queue is empty, the chain ends
        /// quietly.
        /// </summary>
        private void PlayAnimSequence()
        {
            if (_animSequence.Count > 0)
            {
                var call = _animSequence[0];
                _animSequence.RemoveAt(0);
                call.Invoke();
            }
        }

        /// <summary>
        /// The one-frame delay keeps the next clip from starting inside the finish handler of the
        /// previous one.
        /// </summary>
        private void PlayNewClear(MissionClearItem item, string animName)
        {
            UtilGeneral.RunWithOneFrameDelay
            (
                () => 
                {
                    item.ActiveNewClear();
                    PlayAnimation(animName);
                }
            );
        }

        private void PlayNewClear(GameObject item, string animName)
        {
            UtilGeneral.RunWithOneFrameDelay
            (
                () => 
                {
                    item.SetActive(true);
                    PlayAnimation(animName);
                }
            );
        }

        /// <summary>
        /// Queues the new-clear steps in a fixed order: clear, bronze, silver, gold, then the
        /// completed block. For example, if only bronze and gold are new, the intro is followed by
        /// the bronze clip and then the gold clip.
        /// </summary>
        private void CreateAnimSequence(bool newAllClear)
        {
            _animSequence = new List<EventDelegate.Callback>();

            if (DoneItem.IsNewClear)
            {
                _animSequence.Add(() => PlayNewClear(DoneItem, "BonusClear"));
            }

            if (BronzeItem.IsNewClear)
            {
                _animSequence.Add(() => PlayNewClear(BronzeItem, "BonusAntiTerror"));
            }

            if (SilverItem.IsNewClear)
            {
                _animSequence.Add(() => PlayNewClear(SilverItem, "BonusPerfectWin"));
            }

            if (GoldItem.IsNewClear)
            {
                _animSequence.Add(() => PlayNewClear(GoldItem, "BonusPerfectRound"));
            }

            if (newAllClear)
            {
                _animSequence.Add(() => PlayNewClear(CompletedBlock, "StageComplete"));
            }
        }
    }

}
