/*
 * Shows the daily login reward track and lets the player claim today's reward. Show stores the
 * config and the close callback, then builds one container per configured day before filling each
 * with its reward. That order is needed because the filling indexes the list the build creates.
 * For one reward ID the track is split into weeks and only the current week is shown. Claiming
 * sends a request that closes the popup, which runs the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class PopupClaimDailyRewards : SimpleExtendPopup<PopupClaimDailyRewards>
    {
        [SerializeField] private Transform _dailyRewardsHolder;
        [SerializeField] private DailyRewardsContainer _dailyRewardContainer;
        [SerializeField] private DailyRewardsContainer _lastDailyRewardContainer;

        private List<DailyRewardsContainer> _dailyRewardsContainers;
        private ConfActiveDailyReward _dailyReward;

        private void InitalizeDailyRewardUI()
        {
            // Number of days already claimed. It is used both as the count of claimed entries and
            // as the index of today's entry.
            int todayIndex = SelfUserData.GetInstance().UserCharData.GetDailyLoginCount(_dailyReward.RewardID);

            _dailyRewardsContainers = new List<DailyRewardsContainer>();

            // Old entries are removed so a repeated Show does not stack new containers on top of
            // them.
            foreach (Transform child in _dailyRewardsHolder)
            {
                Destroy(child.gameObject);
            }

            for (int i = 0; i < _dailyReward.DailyData.Count; i++)
            {
                // The final day uses its own prefab; all earlier days share the regular one.
                if (i < _dailyReward.DailyData.Count - 1)
                {
                    _dailyRewardsContainers.Add(Instantiate(_dailyRewardContainer, _dailyRewardsHolder));
                }
                else
                {
                    _dailyRewardsContainers.Add(Instantiate(_lastDailyRewardContainer, _dailyRewardsHolder));
                }

                _dailyRewardsContainers[i].SetDay(i + 1);
                _dailyRewardsContainers[i].SetRewardUnclaimed();
                _dailyRewardsContainers[i].gameObject.SetActive(true);
                
                _dailyRewardsHolder.GetComponent<UIGrid>().enabled = true;
            }
            
            // For this reward ID the list is grouped into runs of 7. Only the run holding today
            // stays visible, renumbered 1 to 7. With todayIndex 9 the run is 9 / 7 = 1, so the
            // second week shows and the tenth entry is labelled day 3.
            if (_dailyReward.RewardID == "GR0002")
            {
                int cycleValue = 7;
                int realCurrentCycle = todayIndex / cycleValue;

                // With 28 entries this gives 4 runs.
                int cycleCount = _dailyReward.DailyData.Count / cycleValue;
                int index = 0;
                List<List<DailyRewardsContainer>> cycledReward = new List<List<DailyRewardsContainer>>();
                for (int i = 0; i < cycleCount; i++)
                {
                    cycledReward.Add(new List<DailyRewardsContainer>());
                    for (int j = 0; j < cycleValue; j++)
                    {
                        cycledReward[i].Add(_dailyRewardsContainers[index]);
                        index++;
                    }
                }

                for (int i = 0; i < cycleCount; i++)
                {
                    if(i != realCurrentCycle)
                    {
                        foreach (var reward in cycledReward[i])
                        {
                            reward.gameObject.SetActive(false);
                        }
                    }
                }

                // The bound check keeps the renumbering from indexing past the last run.
                for (int i = 0; realCurrentCycle < cycleCount && i < cycledReward[realCurrentCycle].Count; i++)
                {
                    cycledReward[realCurrentCycle][i].SetDay(i + 1);
                }

                _dailyRewardsHolder.GetComponent<UIGrid>().enabled = true;
            }

            // Claimed and active states use the full-list index, so they still line up after the
            // week grouping.
            for (int i = 0; i < todayIndex; i++)
            {
                _dailyRewardsContainers[i].SetRewardClaimed();
            }

            _dailyRewardsContainers[todayIndex].SetRewardActive();
        }
        
        private void SetDailyRewards()
        {
            // Entries are matched by type string. Chest and unknown types leave their container as
            // built.
            List<DailyReward> dailyList = _dailyReward.DailyData;
            
            for (int i = 0; i < dailyList.Count; i++)
            {
                string currentRewardType = dailyList[i].Type;
                switch (currentRewardType)
                {
                    case "Basic":
                        SetBasicReward(dailyList[i].Reward, i);
                        break;
                    case "RandomCard":
                        string rewardType = currentRewardType;
                        string rewardID = string.Empty;
                        int amount = dailyList[i].Amount;
                        int rarity = dailyList[i].Rarity;
                        
                        // Random cards are shown from the entry's amount and rarity, with no
                        // specific item ID.
                        _dailyRewardsContainers[i].RewardIsCard(rewardType, rewardID, amount, rarity);
                        break;
                    case "Chest":
                        break;
                }
            }
        }

        private void SetBasicReward(BaseReward rewardData, int index)
        {
            string rewardType = rewardData.RewardType;
            string itemID = rewardData.ExtraData.ItemID;
            int value = rewardData.Value;
            
            // Currencies show as cash with a quantity. Item rewards show as a card using the value
            // and a rarity of 1. Unrecognised types leave the container unchanged.
            switch (rewardData.RewardType)
            {
                case "GCash":
                    _dailyRewardsContainers[index].RewardIsCash(rewardType);
                    _dailyRewardsContainers[index].SetRewardQuantity(value);
                    break;
                case "Gems":
                    _dailyRewardsContainers[index].RewardIsCash(rewardType);
                    _dailyRewardsContainers[index].SetRewardQuantity(value);
                    break;
                case "BCoins":
                    _dailyRewardsContainers[index].RewardIsCash(rewardType);
                    _dailyRewardsContainers[index].SetRewardQuantity(value);
                    break;
                case "Weapon":
                    _dailyRewardsContainers[index].RewardIsCard(rewardType, itemID, value, 1);
                    break;
                case "MatchSkin":
                    _dailyRewardsContainers[index].RewardIsCard(rewardType, itemID, value, 1);
                    break;
                case "GHCostume":
                    _dailyRewardsContainers[index].RewardIsCard(rewardType, itemID, value, 1);
                    break;
                case "TacticCard":
                    _dailyRewardsContainers[index].RewardIsCard(rewardType, itemID, value, 1);
                    break;
            }
        }

        public void OnClickClaim()
        {
            // Close is passed as the callback, so the popup closes after the claim completes and
            // then runs the OnClose set in Show.
            PellanoRequestHandler.ClaimDailyLogin(_dailyReward.RewardID, Close);
        }

        public static void ShowPopup(ConfActiveDailyReward dailyReward, EventDelegate.Callback onFinished)
        {
            PopupClaimDailyRewards popup = ScreenShowPopup("Prefab UI/Popup Daily Reward");
            popup.Show(dailyReward, onFinished);
        }

        private void Show(ConfActiveDailyReward dailyReward, EventDelegate.Callback onFinished)
        {
            _dailyReward = dailyReward;
            OnClose = onFinished;

            InitalizeDailyRewardUI();
            SetDailyRewards();
        }
    }
}
