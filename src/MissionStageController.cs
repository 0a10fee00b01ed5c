/*
 * Manages one world's stage list and the detail panel of a selected stage. `SetWorld` fills a pool
 * of stage items that grows from its first entry: one item per stage is shown and the leftover
 * items are hidden. Lookup, focus, lock and unlock calls find items through `GetItem`, which only
 * matches active items. `HideAll`, `ShowStage` and `ShowDetails` switch between the list block and
 * the detail panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{

    public class MissionStageController : MonoBehaviour
    {
        [SerializeField]
        private MissionWorldItem _worldItem = null;

        [Header("Stage List")]
        [SerializeField]
        private GameObject _listBlock = null;
        [SerializeField]
        private UIScrollView _itemScroll = null;
        [SerializeField]
        private UIGrid _itemGrid = null;
        [SerializeField]
        private List<MissionStageItem> _itemList = null;
        [SerializeField]
        private Transform _scrollContainer = null;

        [Header("Stage Details")]
        [SerializeField]
        private MissionStageDetails _details = null;

        /// <summary>
        /// Needs at least one pooled item, because `_itemList[0]` is the template for clones. If
        /// the controller is inactive, it is activated while the items, grid and scroll are set up
        /// and then made inactive again.
        /// </summary>
        public void SetWorld(GameMissionWorld world, UserMission.WorldData worldCompletion)
        {
            bool initialActive = gameObject.activeSelf;
            if (!initialActive)
            {
                gameObject.SetActive(true);
            }

            _worldItem.SetItem(world, worldCompletion, false, false);

            var stages = world.Stages;
            int count = stages.Count();
            int i;

            // The pool only grows. With 3 pooled items and 5 stages, 2 clones are added. A later
            // world with 4 stages reuses them and hides the fifth.
            for (i = _itemList.Count; i < count; i++)
            {
                var newItem = UtilGeneral.InstantiateObject<MissionStageItem>
                (
                    _itemList[0].gameObject,
                    _itemGrid.transform
                 );

                _itemList.Add(newItem);
            }

            for (i = 0; i < count; i++)
            {
                var stage = stages.ElementAt(i);
                var completion = worldCompletion.GetStageData(stage.StageID);
                // Each stage's lock state is worked out against the full stage list of the world,
                // not from the stage alone.
                var stageLocked = worldCompletion.IsStageLocked(stages, stage.StageID);
                _itemList[i].gameObject.SetActive(true);
                _itemList[i].SetItem(stage, completion, stageLocked);
            }

            for (; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            // The grid and scroll are reset after the items are shown or hidden, so the layout
            // matches the new item count.
            _itemGrid.Reposition();
            _itemScroll.ResetPosition();

            if (!initialActive)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns null when no active item has that stage ID. Hidden items left over from a larger
        /// world are skipped.
        /// </summary>
        public MissionStageItem GetItem(string stageID)
        {
            foreach (MissionStageItem item in _itemList)
            {
                if (item.gameObject.activeSelf && item.Stage.StageID.Equals(stageID))
                {
                    return item;
                }
            }

            return null;
        }

        public void SetFocus(string stageID)
        {
            MissionStageItem item = GetItem(stageID);
            Vector3 pos = item.transform.localPosition;
            // Zeroing y makes the scroll move only along x to the item.
            pos.y = 0.0f;
            UtilGeneral.ScrollFocusInstant(_itemScroll, pos);
        }

        public void ShowLock(string stageID)
        {
            GetItem(stageID).ShowLock();
        }

        public void ShowUnlockAnim(string stageID, EventDelegate.Callback callback)
        {
            GetItem(stageID).ShowUnlockAnim(callback);
        }

        public void SetStage(GameMissionStage stage, UserMission.StageData completion)
        {
            _details.SetItem(stage, completion);
        }

        public void HideAll()
        {
            _listBlock.SetActive(false);
            _details.gameObject.SetActive(false);
        }

        public void ShowStage()
        {
            _listBlock.SetActive(true);
            _details.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the list and sets the scroll container to full scale directly, without waiting for
        /// an animation.
        /// </summary>
        public void ShowStageInstant()
        {
            ShowStage();
            _scrollContainer.localScale = Vector3.one;
        }

        public void ShowDetails()
        {
            _listBlock.SetActive(false);
            _details.gameObject.SetActive(true);
        }

        public MissionStageDetails GetDetails()
        {
            return _details;
        }
    }

}
