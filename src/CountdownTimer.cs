/*
 * Runs named countdowns toward end timestamps and reports them as formatted text. While the
 * component is enabled, a coroutine wakes every TimeCheck seconds. When any timer exists, it reads
 * the current timestamp once and passes it to every Timer. A Timer calls OnTimerChanged only when
 * its text changes, and when it finishes it sends the zero-time text and then OnTimerEnd. Finished
 * timers are then unsubscribed. Timers are kept in both a dictionary and a list, and every add and
 * remove must update both.
 */
namespace TELVILIO
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CountdownTimer : MonoBehaviour
    {
        private const float TimeCheck = 1f;

        /// <summary>
        /// Lookup by id, used to reject duplicate subscriptions and to find timers to stop.
        /// </summary>
        private Dictionary<string, Timer> _timer;
        /// <summary>
        /// The same timers in subscription order, iterated on each tick.
        /// </summary>
        private List<Timer> _timerList;
        /// <summary>
        /// Scratch list reused on each tick so that removals happen after iteration rather than
        /// during it.
        /// </summary>
        private List<string> _timerToRemove;
        /// <summary>
        /// Cached once and yielded on each loop instead of allocating a new wait.
        /// </summary>
        private WaitForSeconds _waitSeconds;
        /// <summary>
        /// Handle kept so that OnEnable does not start a second loop and OnDisable can stop the
        /// running one.
        /// </summary>
        private Coroutine _updateRoutine;

        /// <summary>
        /// Unity runs Awake before OnEnable, so the collections exist before the coroutine first
        /// reads them.
        /// </summary>
        private void Awake()
        {
            this._timer = new Dictionary<string, Timer>();
            this._timerList = new List<Timer>();
            this._timerToRemove = new List<string>();
            this._waitSeconds = new WaitForSeconds(TimeCheck);
            this._updateRoutine = null;
        }

        private void OnEnable()
        {
            if (this._updateRoutine == null)
            {
                this._updateRoutine = this.StartCoroutine(this.UpdateRoutine());
            }
        }

        /// <summary>
        /// Timers keep their state while disabled. Time left is computed from the absolute end
        /// rather than counted down, so the first tick after re-enabling shows the correct value.
        /// </summary>
        private void OnDisable()
        {
            if (this._updateRoutine != null)
            {
                this.StopCoroutine(this._updateRoutine);
                this._updateRoutine = null;
            }
        }

        /// <summary>
        /// Works in two passes because StopSubscribe removes from _timerList; removing inside the
        /// first loop would shift indices and skip the next timer.
        /// </summary>
        private void UpdateTimer(int currentTime)
        {
            this._timerToRemove.Clear();

            for (var i = 0; i < this._timerList.Count; i++)
            {
                var timer = this._timerList[i];
                var isEnded = timer.UpdateCurrentTime(currentTime);

                if (isEnded)
                {
                    this._timerToRemove.Add(timer.ID);
                }
            }

            for (var i = 0; i < this._timerToRemove.Count; i++)
            {
                this.StopSubscribe(this._timerToRemove[i]);
            }
        }

        private IEnumerator UpdateRoutine()
        {
            while (true)
            {
                // Skips the timestamp read entirely when nothing is subscribed.
                if (this._timerList.Count > 0)
                {                    
                    var currentTime = UtilTime.GetCurrentTimestamp();
                    this.UpdateTimer(currentTime);
                }

                yield return this._waitSeconds;
            }
        }

        /// <summary>
        /// Returns false for an id that is already subscribed, or for a timeEnd not after now. On
        /// success, the timer is updated once right away, so onTimerChanged fires immediately
        /// instead of up to one second later. Example: timeEnd 1000 and now 940 give 60 left, which
        /// is formatted and sent.
        /// </summary>
        public bool Subscribe(string id, int timeEnd, UtilTime.TimeLeftFormat timeLeftFormat, System.Action<string> onTimerChanged, System.Action<string> onTimerEnd = null)
        {
            var success = false;

            if (!this._timer.ContainsKey(id))
            {
                var currentTime = UtilTime.GetCurrentTimestamp();
                if (timeEnd > currentTime)
                {
                    var newTimer = new Timer(id, timeEnd, timeLeftFormat, onTimerChanged, onTimerEnd);
                    newTimer.UpdateCurrentTime(currentTime);

                    this._timer.Add(id, newTimer);
                    this._timerList.Add(newTimer);
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Returns false for an unknown id; otherwise removes the timer from both collections
        /// without firing its end callback.
        /// </summary>
        public bool StopSubscribe(string id)
        {
            var success = false;

            if (this._timer.ContainsKey(id))
            {
                var timer = this._timer[id];
                this._timer.Remove(id);
                this._timerList.Remove(timer);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Empties the dictionary through the listed ids, then clears the list; no end callbacks
        /// fire.
        /// </summary>
        public void StopAllSubscriptions()
        {
            for (var i = 0; i < this._timerList.Count; i++)
            {
                var timer = this._timerList[i].ID;
                this._timer.Remove(timer);
            }

            this._timerList.Clear();
        }

        /// <summary>
        /// Holds one countdown's end time, format and callbacks. It remembers the last text sent so
        /// that unchanged text is not reported again.
        /// </summary>
        private class Timer
        {
            private int _timeEnd;
            private UtilTime.TimeLeftFormat _timeLeftFormat;
            private string _currentTimeString;
            /// <summary>
            /// Latch set when the end is reached, so the end callbacks run only once.
            /// </summary>
            private bool _isEnded;

            public Timer(string id, int timeEnd, UtilTime.TimeLeftFormat timeLeftFormat, System.Action<string> onTimerChanged, System.Action<string> onTimerEnd)
            {
                this.ID = id;
                this.OnTimerChanged = onTimerChanged;
                this.OnTimerEnd = onTimerEnd;

                this._timeEnd = timeEnd;
                this._timeLeftFormat = timeLeftFormat;
                this._currentTimeString = string.Empty;
            }

            public string ID { get; private set; }
            public System.Action<string> OnTimerChanged { get; private set; }
            public System.Action<string> OnTimerEnd { get; private set; }

            /// <summary>
            /// Returns true once ended. Later calls return true without firing callbacks again.
            /// Example: timeEnd 1000 at time 1000 gives 0 left, which counts as ended.
            /// </summary>
            public bool UpdateCurrentTime(int currentTime)
            {
                if (this._isEnded)
                {
                    return true;
                }

                var timeLeft = this._timeEnd - currentTime;

                var isEnded = timeLeft <= 0;

                if (!isEnded)
                {
                    var newTimeString = UtilTime.GetFormattedTimeLeft(timeLeft, this._timeLeftFormat);
                    // Comparing with the last text means that, when the format's output changes
                    // more slowly than once a second, ticks that produce the same text fire
                    // nothing.
                    var isChanged = !this._currentTimeString.Equals(newTimeString);

                    if (isChanged)
                    {
                        this._currentTimeString = newTimeString;

                        if (this.OnTimerChanged != null)
                        {
                            this.OnTimerChanged(this._currentTimeString);
                        }
                    }
                }
                else
                {
                    // Sends the text for zero time left so the display shows a final value even if
                    // the last in-progress text was higher.
                    var endString = UtilTime.GetFormattedTimeLeft(0, this._timeLeftFormat);

                    if (this.OnTimerChanged != null)
                    {
                        this.OnTimerChanged(endString);
                    }

                    if (this.OnTimerEnd != null)
                    {
                        this.OnTimerEnd(this.ID);
                    }

                    this._isEnded = true;
                }

                return isEnded;
            }
        }
    }
}
