/*
 * Shows a free-gold button that is grey with a countdown during the cooldown and highlighted once
 * a claim is allowed. CheckTime computes the remaining cooldown from the stored last-claim
 * timestamp and ConstPellano.FreeGoldDelay. ChangeDisplay then sets the visuals and the _isOnDelay
 * flag, and while that flag is set Update rechecks about once a minute. A click opens the blocking
 * manager's free-gold popup. Its callback builds the reward that the item popup and then the
 * reward animation share through _rewardData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class HomeFreeGold : MonoBehaviour
    {

        public UIBasicSprite GoldSprite;
        public UILabel TimeLabel;
        public GameObject Glow;
        public GameObject Arrow;
        public GameObject ClaimLabel;
        public GameObject ClickObject;

        private BaseReward _rewardData;
        private float _counter;
        private bool _isOnDelay;


        private void Awake()
        {
            _counter = 0f;
        }

        private void Update()
        {
            // _counter keeps growing outside the cooldown, so once _isOnDelay is set by a call
            // from outside Update, the next frame rechecks at once if 60 s have already built up.
            if (_isOnDelay)
            {
                if (_counter >= 60)
                {
                    CheckTime();
                    _counter = 0f;
                }
            }
            _counter += Time.deltaTime;
        }


        public void CheckTime()
        {
            UserDataPersistenceSystem.UserGeneralData generalData = SystemPersistence.GetInstance().User.GeneralData;

            // A zero timestamp is treated as never stored: it is set to now and saved, so the
            // first check starts a full cooldown.
            if (generalData.LastClaimFreeGoldTimeStamp == 0)
            {
                generalData.LastClaimFreeGoldTimeStamp = UtilTime.GetCurrentTimestamp();
                generalData.SaveData();

            }
            int freeGoldTimeStamp = generalData.LastClaimFreeGoldTimeStamp;
            int timeHasPassed = UtilTime.GetCurrentTimestamp() - freeGoldTimeStamp;
            // For example, a delay of 7200 with 5000 passed leaves 2200; zero or less unlocks the
            // claim.
            int timeDelayLeft = ConstPellano.FreeGoldDelay - timeHasPassed;
            Debug.Log(string.Format("Freegold -> timeleft: {0} timehasPassed: {1}", timeDelayLeft, timeHasPassed));
            ChangeDisplay(timeDelayLeft);

        }

        private void ChangeDisplay(int timeDelayLeft)
        {
            if (timeDelayLeft <= 0)
            {
                _isOnDelay = false;
                GoldSprite.color = Color.white;
                Arrow.SetActive(true);
                Glow.SetActive(true);
                TimeLabel.gameObject.SetActive(false);
                ClaimLabel.gameObject.SetActive(true);
                ClickObject.gameObject.SetActive(true);
            }
            else
            {
                _isOnDelay = true;
                GoldSprite.color = Color.grey;
                Arrow.SetActive(false);
                Glow.SetActive(false);
                TimeLabel.gameObject.SetActive(true);
                TimeLabel.text = UtilTime.GetFormattedTimeLeft(timeDelayLeft, UtilTime.TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND);
                ClaimLabel.gameObject.SetActive(false);
                ClickObject.gameObject.SetActive(false);
            }

        }

        public void OnClickFreeGold()
        {
            BaseExtendScreen<HomeScreen>.GetInstance().BlockingManager.ShowPopupFreeGold(OnFinishedClickFreeGold);
        }

        private void OnFinishedClickFreeGold()
        {
            // The reward is kept in _rewardData because OnFinishedPopupGetGold replays it in the
            // reward animation.
            int gold = SystemStatic.GetInstance().General.FreeGold;
            _rewardData = new BaseReward();
            _rewardData.RewardType = "Gems";
            _rewardData.Value = gold;

            PopupGetItem.ShowPopupSingleItem(_rewardData, OnFinishedPopupGetGold);
            CheckTime();

        }

        private void OnFinishedPopupGetGold()
        {
            List<BaseReward> rewards = new List<BaseReward>();
            rewards.Add(_rewardData);

            var home = BaseExtendScreen<HomeScreen>.GetInstance();
            home.RewardAnimation.ShowAnimation(rewards, null);
        }
    }
}
