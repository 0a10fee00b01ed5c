/*
 * Shows either a live-cup block or an upcoming-cup block with a countdown, and keeps itself
 * current through CountdownTimer subscriptions. Refresh clears every subscription, picks the mode
 * from UtilCup, and subscribes a timer whose end callback calls Refresh again. Each cup start or
 * end therefore flips the display without outside calls. Both buttons share the one click handler
 * passed to SetClickedDelegate.
 */
using UnityEngine;

namespace TELVILIO
{
    public class HomeCupButton : MonoBehaviour
    {

        [Header("Live")]
        public GameObject BlockLive;

        public ButtonTELVILIO ButtonLive;
        [Header("Upcoming")]
        public GameObject BlockUpcoming;
        public ButtonTELVILIO ButtonUpcoming;

        public UILabel LabelUpcomingTime;
        public CountdownTimer Timer;

        private readonly string _timerUpcomingID = "HomeCupUpcoming";
        private readonly string _timerLiveID = "HomeCupLive";

        public void SetClickedDelegate(EventDelegate.Callback onClicked)
        {
            EventDelegate.Set(ButtonLive.OnFinished, onClicked);
            EventDelegate.Set(ButtonUpcoming.OnFinished, onClicked);
        }

        public void Refresh()
        {
            // Clearing first stops repeated Refresh calls, including those made when a timer ends,
            // from stacking subscriptions.
            Timer.StopAllSubscriptions();

            string cupID = UtilCup.GetLiveCup();
            bool isCupLive = !string.IsNullOrEmpty(cupID);
            bool isUserWon = isCupLive && UtilCup.IsUserWonCup(cupID);
            // The upcoming block also shows when the user has already won the live cup, not only
            // when no cup is live.
            bool isCupInPreparation = !isCupLive || (isCupLive && isUserWon);
            BlockLive.SetActive(!isCupInPreparation);
            BlockUpcoming.SetActive(isCupInPreparation);

            if (isCupInPreparation)
            {
                int timestampNextStart = UtilCup.GetNextCupTimeStart();
                // A value of -1 means no next start is known; the countdown label is hidden and no
                // timer is subscribed.
                if (timestampNextStart != -1)
                {
                    LabelUpcomingTime.enabled = true;
                    Timer.Subscribe(_timerUpcomingID, timestampNextStart,
                        UtilTime.TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE_OR_SECOND,
                        OnUpcomingTimerUpdate, OnUpcomingTimerEnd);
                }
                else
                {
                    LabelUpcomingTime.enabled = false;
                }
            }
            else
            {
                int timestampEnd = UtilCup.GetCurrentCupTimeEnd();
                if (timestampEnd != -1)
                {
                    // The live timer has no per-tick handler and only triggers a Refresh when the
                    // cup ends.
                    Timer.Subscribe(_timerLiveID, timestampEnd,
                        UtilTime.TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE_OR_SECOND,
                        null, OnUpcomingTimerEnd);
                }
            }
        }

        private void OnUpcomingTimerUpdate(string time)
        {
            LabelUpcomingTime.text = time;
        }

        private void OnUpcomingTimerEnd(string timer)
        {
            Refresh();
        }

    }

}
