/*
 * Holds configuration for season rewards, shop discounts, card, shop and ticket gacha, bundles and
 * daily rewards, and offers lookups by id. CheckMissionEventAvailability merges the active mission
 * event's worlds, stages, teams and players into the regular mission collections.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class SystemDynamic : BaseInstanceSystem<SystemDynamic>
    {
        #region Properties
        public List<ConfEndSeasonReward> SeasonReward;
        public Dictionary<string, ItemPrice> ShopDiscount;
        public Dictionary<string, ConfCardGachaData> CardGacha;
        public ConfActiveWorldEvent ActiveMissionEvent;
        public List<string> ShopBundle;
        public Dictionary<string, ConfShopGacha> ShopGacha;
        public List<ConfTicketGacha> TicketGacha;
        public List<ConfActiveDailyReward> ActiveDailyReward;
        #endregion

        /// <summary>
        /// A linear scan that returns the first reward whose RewardID matches by string equality,
        /// or null when none does.
        /// </summary>
        public ConfActiveDailyReward GetActiveDailyRewardById(string rewardID)
        {
            foreach (var reward in ActiveDailyReward)
            {
                if (reward.RewardID == rewardID)
                {
                    return reward;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no mission event is configured. Otherwise each event list goes to the
        /// collection of the matching mission level.
        /// </summary>
        public void CheckMissionEventAvailability()
        {
            if (ActiveMissionEvent == null)
            {
                return;
            }
            CollectionMissionWorld.GetInstance().AddDataList(ActiveMissionEvent.EventWorld);
            CollectionMissionStage.GetInstance().AddDataList(ActiveMissionEvent.EventStage);
            CollectionMissionTeam.GetInstance().AddDataList(ActiveMissionEvent.EventTeam);
            CollectionMissionPlayer.GetInstance().AddDataList(ActiveMissionEvent.EventPlayer);
        }

        /// <summary>
        /// Find returns null when no ticket has this id, and reading Name then throws
        /// NullReferenceException.
        /// </summary>
        public string GetTicketName(string ticketId)
        {
            return TicketGacha.Find(t => string.Equals(t.TicketID, ticketId)).Name;
        }
    }
}
