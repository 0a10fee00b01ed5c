using UnityEngine;
using System;

namespace TELVILIO {
    /// <summary>
    /// Sends a ping, resends it until a reply with the same turn arrives, then pings again. A
    /// timeout stops the loop and reports false.
    /// </summary>
    public class PingChecker {

        public bool IsStarted { get; private set; }

        /// <summary>
        /// Register ping event to responsible class, usually switch context and state
        /// </summary>
        public Action<bool, PingResponseData> OnPingReceived { get; set; }

        // max wait time (if response outside of this range, it will be considered failed to receive response)
        private float _timeFinalCheck;
        // time delay before next ping resend
        private float _timeCheck;

        // current ping metadata
        private int _pingTurn;
        private float _pingElapsedTime;

        // receive status for current ping
        private bool _isPingReceived;

        private Coroutine _pingCheckRoutine;

        public PingChecker(float timeCheck) {
            _timeFinalCheck = timeCheck;
            // Example: with 3 s, it resends every 1 s, so about three tries before the timeout.
            _timeCheck = _timeFinalCheck / 3f;

            IsStarted = false;
        }

        public void Start() {
            IsStarted = true;
            Ping();
        }

        public void Stop() {
            IsStarted = false;

            if (_pingCheckRoutine != null) {
                UtilGeneral.StopDelayedExecution(_pingCheckRoutine);
                _pingCheckRoutine = null;
            }
        }

        /// <summary>
        /// Ping server and check response in certain period of time
        /// </summary>
        private void Ping() {

            // check if should still checking ping
            if (!IsStarted) return;

            // ping, and resend if not yet received
            Send();
            // Pings chain for as long as replies arrive, so the loop never ends on its own; Stop
            // is the only way to end it.
            _pingCheckRoutine = UtilGeneral.RunUntil(Resend, () => _isPingReceived, 
                (isSuccess) => {
                    // check if ping was finished successfully
                    if (isSuccess) {
                        // success, continue ping check
                        Ping();
                    }
                    else {
                        // failed, mark as cancelling ping
                        Stop();

                        // invoke false and null for ping response
                        if (OnPingReceived != null) {
                            OnPingReceived(false, null);
                        }
                    }
                },
                _timeCheck, _timeFinalCheck);
        }

        #region Ping Core

        private void Send() {
            // Turn and elapsed time fall back to 0 when no match controller exists.
            _pingTurn = MatchController.Instance != null ? MatchController.Instance.TurnCount : 0;
            _pingElapsedTime = MatchController.Instance != null ? MatchController.Instance.TimeElapsed : 0f;
            _isPingReceived = false;

            UtilSync.Ping(_pingTurn, _pingElapsedTime);
        }

        private void Resend() {
            // check if ping was cancelled or already received, or was aborted
            if (!IsStarted || _isPingReceived)
                return;

            // else resent ping to server
            UtilSync.Ping(_pingTurn, _pingElapsedTime);
        }

        /// <summary>
        /// A reply for an older turn is dropped and keeps waiting for the current one. Duplicates
        /// after the first accepted reply are ignored.
        /// </summary>
        public void Receive(PingResponseData responseData) {
            // check if ping was cancelled or already received, or was aborted
            if (!IsStarted || _isPingReceived)
                return;

            if (_pingTurn == responseData.Turn) {
                // mark as received
                _isPingReceived = true;

                if (OnPingReceived != null) {
                    OnPingReceived(true, responseData);
                }
            }
        }

        #endregion
    }

}
