/*
 * Declares the platform services the game relies on: authentication, device-token registration,
 * store setup and localized prices. Subclasses must supply those. It also provides default
 * handling for pause, quit, platform start-up and local notifications. The shared instance always
 * comes from AndroidPlatformManager, and the reported platform name is always Android.
 */
using UnityEngine;
using System;

namespace TELVILIO {
    public abstract class PlatformManager {

        public string AuthID { get; protected set; }
        public string DeviceToken { get; protected set; }

        protected GeneralSequencer _sequencer;

        /// <summary>
        /// IsIAPReady and isProcessingIAP can only be set by subclasses, which are expected to
        /// track store state through them.
        /// </summary>
        public bool IsIAPReady { get; protected set; }
        public bool isProcessingIAP { get; protected set; }

        public static PlatformManager GetInstance() {
            return AndroidPlatformManager.Instance;
        }

        public string GetPlatformName() {
            return RuntimePlatform.Android.ToString();
        }

        public virtual void ApplicationPause(bool isPaused) {
        }

        /// <summary>
        /// Saves the member position if a loader exists, then disconnects sync.
        /// </summary>
        public virtual void ApplicationQuit() {
            if (MainLoader.Instance != null) {
                MainLoader.Instance.SaveMemberPosition();
            }
            
            // none of 3rd party logout is called explicitly from the game,
            // so sync must be disconnected on app quit
            UtilSync.DisconnectAll();
        }

        public abstract void Auth(MonoBehaviour context, EventDelegate.Callback onSuccessCallback, EventDelegate.Callback onFailedCallback);
        public abstract void RegisterDeviceToken(MonoBehaviour context, EventDelegate.Callback onSuccessCallback, EventDelegate.Callback onFailedCallback);

        /// <summary>
        /// The base version has no platform work and passes onComplete straight to
        /// UtilGeneral.ExecuteCallback.
        /// </summary>
        public virtual void InitializePlatform(Action onComplete) {
            Debug.Log("Initialize Platform - Base");
            UtilGeneral.ExecuteCallback(ref onComplete);
        }

        /// <summary>
        /// The base version only logs the notification and never schedules it.
        /// </summary>
        public virtual void SendLocalNotification(string title, string message, int timeDelay) {
            Debug.Log(String.Format("Send Local Notification [{0}][{1}][{2}] - SKIP", title, message, timeDelay));
        }

        public abstract void InitStore(EventDelegate.Callback onInitCallback);
        public abstract void AddIAPProduct();

        public abstract string GetLocalizedPrice(string productId);
    }
}
