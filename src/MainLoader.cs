/*
 * Holds a single persistent loader, exposed through the static Instance. Other code uses it as a
 * hub for sound, screen changes, loading indicators, system popups, coroutines and the active
 * audio listener. SpawnLoader loads the loader's scene additively when no instance exists, and
 * Awake runs the waiting callback once the loader arrives. Most static helpers dereference
 * Instance, so they work only after Awake. Relogin and the error popups lead back to the loading
 * screen after resetting request state and stopping coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TELVILIO
{
    public class MainLoader : MonoBehaviour
    {

        public static MainLoader Instance
        {
            get;
            private set;
        }

        public GameObject FrontLoading;
        public SoundController SoundManager;
        [SerializeField]
        private ScreenTransition _transition;
        [SerializeField]
        private PopupSystem SystemPopup;

        public AudioListener AudioL;

        private AudioListener _tempSelfListener;

        public GameServerSocketManager GameServerSocketManager;

        private const string RestartLabel = "Restart";
        private const string RestartText = "Error Type: {0}";
        private const string ErrorTitle = "Error";

        /// <summary>
        /// Callback waiting for the loader to exist. Only the most recent one passed to SpawnLoader
        /// is kept until Awake or an immediate call runs it.
        /// </summary>
        private static EventDelegate.Callback OnInitialize;

        public static bool IsReady()
        {
            return Instance != null;
        }

        public static void SpawnLoader(EventDelegate.Callback callback)
        {
            OnInitialize = callback;
            if (Instance == null)
            {
                // Loads the scene at build index 13 beside the current ones. The callback runs
                // from Awake once that scene's loader wakes, not here.
                SceneManager.LoadSceneAsync(13, LoadSceneMode.Additive);
                return;
            }

            UtilGeneral.ExecuteCallback(ref OnInitialize);
        }

        private void Awake()
        {
            // Instance is set before the waiting callback runs, so the callback can already use
            // the static helpers.
            Instance = this;
            UtilGeneral.ExecuteCallback(ref OnInitialize);

            // Remembers the inspector-assigned listener, so ResetListener can return to it after
            // ChangeListener swaps in another one.
            _tempSelfListener = AudioL;
        }

        public static void StartSystemCoroutine(IEnumerator routine)
        {
            Instance.StartCoroutine(routine);
        }

        /// <summary>
        /// Stopping by enumerator works only with the same IEnumerator object that was given to
        /// StartSystemCoroutine.
        /// </summary>
        public static void StopSystemCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                Instance.StopCoroutine(routine);
            }
        }

        private void OnApplicationPause(bool isPaused)
        {
            var userData = UserDataPersistenceSystem.GetInstance();
            // Session pausing is skipped until user data is ready. The platform manager is told
            // about every pause and resume regardless.
            if (userData.Ready)
            {
                if (isPaused)
                {
                    userData.Session.Pause();
                }
                else
                {
                    userData.Session.Resume();
                }
            }

            PlatformManager.GetInstance().ApplicationPause(isPaused);
        }

        private void OnApplicationQuit()
        {
            PlatformManager.GetInstance().ApplicationQuit();
        }

        public static void Relogin()
        {
            RequestManager.GetInstance().Reset();
            // Stops every coroutine on the loader, including those started through
            // StartSystemCoroutine, before returning to loading.
            Instance.StopAllCoroutines();
            ResetToLoading();
        }

        public static void ShowLoading(bool isFront, bool isShown)
        {
            Instance.ApplyLoading(isFront, isShown);
        }

        public static void PlaySFX(AudioClip clip)
        {
            Instance.SoundManager.PlaySFX(clip);
        }

        public static void PlaySFX(UtilSound.SFXType sfxType)
        {
            Instance.SoundManager.PlaySFX(sfxType);
        }

        public static void StopSFX()
        {
            Instance.SoundManager.StopSFXSound();
        }

        public static void PlayBGM(AudioClip clip)
        {
            Instance.SoundManager.PlayBGM(clip);
        }

        public static void PlayAmbience(AudioClip clip)
        {
            Instance.SoundManager.PlayAmbienceBGM(clip);
        }

        public static void PlayBGMByScreen(BaseScreen screen)
        {
            Instance.SoundManager.PlayBGMByScreen(screen);
        }

        public void SaveMemberPosition()
        {
            // Looks up the persistent HomeScreen that the transition keeps under index 2; nothing
            // is saved when it isn't there.
            HomeScreen screen = _transition.GetPersistScreen<HomeScreen>(2);
            if (screen != null)
            {
                screen.Controller.Member.SaveMemberPosition();
            }
        }

        public void ApplyLoading(bool isFront, bool isShown)
        {
            if (isFront) FrontLoading.SetActive(isShown);
            else
            {
                // Non-front loading goes to the home screen's own indicator. It is silently
                // dropped when no HomeScreen instance exists.
                HomeScreen homeScreen = HomeScreen.GetInstance();
                if (homeScreen != null)
                {
                    homeScreen.ShowLoading(isShown);
                }
            }
        }

        public static void PauseSound(bool pause)
        {
            Instance.SoundManager.PauseSound(pause);
        }

        public static void ChangeScreen(int screenNumber)
        {
            Instance._transition.ChangeScreen(screenNumber);
        }

        public static void ChangeScreen(int screenNumber, IEnumerable<int> subScenes, int activeSceneIndicator)
        {
            Instance._transition.ChangeScreen(screenNumber, subScenes, activeSceneIndicator);
        }

        public static void ResetToLoading()
        {
            UtilGeneral.DestroyInstance();
            Instance._transition.Reset();
            ChangeScreen(1);
        }

        public static void ShowPopupSystemBlocking(string title, string info, string buttonLabel)
        {
            Instance.SystemPopup.ShowPopupBlocking(title, info, buttonLabel);
        }

        public static void ShowPopupSystem(string title, string info, string buttonLabel, EventDelegate.Callback callback)
        {
            Instance.SystemPopup.ShowSystemPopup(title, info, buttonLabel, callback);
        }

        public static void ShowPopupRelogin(string title, string info)
        {
            ShowPopupSystem(title, info, RestartLabel, Relogin);
        }

        public static void ShowPopupError(string errorCode)
        {
            // For error code "E12" the popup text reads "Error Type: E12", and its Restart button
            // runs Relogin.
            string msg = string.Format(RestartText, errorCode);
            ShowPopupSystem(ErrorTitle, msg, RestartLabel, Relogin);
        }

        public void ResetListener()
        {
            // Swaps back only when another listener is active, disabling that one before enabling
            // the remembered one.
            if (AudioL != _tempSelfListener)
            {
                AudioL.enabled = false;
                AudioL = _tempSelfListener;
                AudioL.enabled = true;
            }
        }

        public void ChangeListener(AudioListener newAudioListener)
        {
            // Do nothing if new listener is null
            if (newAudioListener == null || newAudioListener == AudioL) return;
            
            // Deactivate current listener if exist
            if (AudioL != null)
            {
                // Disabling the old listener before enabling the new one keeps only one of the
                // listeners tracked here enabled at a time.
                AudioL.enabled = false;
            }

            AudioL = newAudioListener;

            AudioL.enabled = true;
        }

    }
}
