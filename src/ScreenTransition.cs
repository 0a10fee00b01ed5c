/*
 * Switches between screens that live in separately loaded Unity scenes. ChangeScreen chooses
 * between an instant swap to a screen kept in memory and a StartTransition coroutine that unloads,
 * cleans and additively loads behind a transition cover. Screens flagged ScenePersist are cached
 * by scene index and paused rather than unloaded. Screens and sub scenes queued for removal are
 * unloaded at the start of the next full transition. Awake must run before any change, as it
 * captures the starting screen and creates the collections.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TELVILIO {
    public class ScreenTransition : MonoBehaviour {
        public GameObject ColliderBlock;
        public BaseTransition General;
        public BaseTransition Match;
        public BaseTransition Tutorial;

        private BaseScreen _screenCurrent;

        /// <summary>
        /// Screens kept alive between visits, keyed by scene build index.
        /// </summary>
        private Dictionary<int, BaseScreen> _dictPersist;
        /// <summary>
        /// Screens whose scenes are unloaded during the next full transition.
        /// </summary>
        private List<BaseScreen> _listGarbageScreen;
        /// <summary>
        /// Sub scenes loaded with the last target, unloaded during the next full transition.
        /// </summary>
        private List<int> _listGarbageSub;

        private void Awake() {
            _screenCurrent = BaseScreen.GetBaseInstance();
            _dictPersist = new Dictionary<int, BaseScreen>();
            _listGarbageScreen = new List<BaseScreen>();
            _listGarbageSub = new List<int>();
        }

        /// <summary>
        /// Returns null when the scene is not cached or its screen is not of type T.
        /// </summary>
        public T GetPersistScreen<T>(int sceneIndex) where T : BaseScreen {
            if (_dictPersist.ContainsKey(sceneIndex)) {
                return _dictPersist[sceneIndex] as T;
            }

            return null;
        }

        /// <summary>
        /// Queues every cached screen for unloading and empties the cache, so later visits load
        /// their scenes fresh.
        /// </summary>
        public void Reset() {
            foreach (var pair in _dictPersist) {
                _listGarbageScreen.Add(pair.Value);
            }

            _dictPersist.Clear();
        }

        public void ChangeScreen(int targetScene) {
            ChangeScreen(targetScene, null, -1);
        }

        private void SetActiveScene(int targetScene, IEnumerable<int> subScenes, int activeSceneIndicator) {
            // -1 activates the target scene; otherwise the indicator is a position in subScenes,
            // so subScenes {5, 6} with indicator 1 activates scene 6.
            if (activeSceneIndicator == -1) {
                SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(targetScene));
            }
            else {
                int sceneIndex = subScenes.ElementAt(activeSceneIndicator);
                SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(sceneIndex));
            }
        }

        public void ChangeScreen(int targetScene, IEnumerable<int> subScenes, int activeSceneIndicator) {
            MainLoader.Instance.ResetListener();

            // Changing to the current scene is ignored, except for scene index 3, which runs a
            // full transition again.
            if (_screenCurrent.SceneIndex == targetScene && targetScene != 3) {
                return;
            }

            ScreenData.GetInstance().ScreenTransition(_screenCurrent.SceneIndex, targetScene);

            BaseScreen screenTarget = null;
            if (_dictPersist.ContainsKey(targetScene)) {
                screenTarget = _dictPersist[targetScene];
            }

            // An instant swap needs no sub scenes and a cached persistent target. It also needs
            // the current screen to persist or the target to be flagged SceneQuick.
            bool isPersist = ((subScenes == null || subScenes.Count() == 0) && screenTarget != null && screenTarget.ScenePersist);
            if (isPersist) {
                isPersist = (_screenCurrent.ScenePersist || screenTarget.SceneQuick);
            }

            if (isPersist) {
                // A persistent current screen is paused and kept; any other screen is hidden now
                // and its scene unloaded later.
                if (_screenCurrent.ScenePersist) {
                    _screenCurrent.PauseScreen();
                }
                else {
                    AddGarbageScreen(_screenCurrent);
                }

                SetActiveScene(targetScene, subScenes, activeSceneIndicator);

                _screenCurrent = screenTarget;
                _screenCurrent.ResumeScreen();
            }
            else {
                MainLoader.StartSystemCoroutine(StartTransition(targetScene, subScenes, activeSceneIndicator));
            }
        }

        /// <summary>
        /// Deactivates every root object so the scene disappears at once, ahead of its later
        /// unload.
        /// </summary>
        private void AddGarbageScreen(BaseScreen screen) {
            foreach (var rootObject in screen.SceneData.GetRootGameObjects()) {
                rootObject.SetActive(false);
            }
            _listGarbageScreen.Add(_screenCurrent);
        }

        private IEnumerator StartTransition(int targetScene, IEnumerable<int> subScenes, int activeSceneIndicator) {
            // The collider block stays active until the target screen is prepared and the
            // transition starts opening.
            ColliderBlock.SetActive(true);

            BaseTransition transition;

            // The Tutorial transition is used only from scene 12 to scene 2; every other change
            // uses General.
            if (_screenCurrent.SceneIndex == targetScene && targetScene == 3) {
                transition = General;
            }
            else if (_screenCurrent.SceneIndex == 12 && targetScene == 2) {
                transition = Tutorial;
            }
            else {
                transition = General;
            }

            transition.SetProgress(0);
            transition.Prepare();
            transition.CloseScreen();

            if (transition.LoadLabel != null) {
                transition.LoadLabel.StartCycle();
            }

            // Nothing is unloaded until the cover has fully closed.
            while (!transition.TransitionClosed) {
                yield return null;
            }

            // Progress budget: 0 to 0.4 for unloading, 0.4 to 0.5 for asset cleanup, 0.5 to 1 for
            // loading.
            float progressStep = 0;
            float progressLength = 0.400f;

            if (_screenCurrent.ScenePersist) {
                _screenCurrent.PauseScreen();
            }
            else {
                var currentLength = 0.400f;
                // When there is garbage, the current scene gets 0 to 0.2 and the garbage shares
                // 0.2 to 0.4; otherwise the current scene alone uses 0 to 0.4.
                if (_listGarbageScreen.Count > 0 || _listGarbageSub.Count > 0) {
                    currentLength = 0.200f;
                    progressStep = 0.2f;
                    progressLength = 0.2f;
                }

                AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(_screenCurrent.SceneData);
                if (asyncUnload != null) {
                    while (!asyncUnload.isDone) {
                        transition.SetProgress(asyncUnload.progress * currentLength);
                        yield return null;
                    }
                }

                transition.SetProgress(currentLength);
            }

            if (_listGarbageScreen.Count > 0 || _listGarbageSub.Count > 0) {
                // The garbage budget is split evenly: with a 0.2 budget and 1 screen plus 2 sub
                // scenes, each unload advances progress by about 0.067. A persistent current
                // screen leaves the whole 0.4 to the garbage.
                progressLength /= _listGarbageScreen.Count + _listGarbageSub.Count;

                foreach (BaseScreen garbageScreen in _listGarbageScreen) {
                    AsyncOperation asyncUnloadGarbage = SceneManager.UnloadSceneAsync(garbageScreen.SceneData);
                    if (asyncUnloadGarbage != null) {
                        while (!asyncUnloadGarbage.isDone) {
                            transition.SetProgress(progressStep + (asyncUnloadGarbage.progress * progressLength));
                            yield return null;
                        }
                    }

                    progressStep += progressLength;
                    transition.SetProgress(progressStep);
                }
                _listGarbageScreen.Clear();

                foreach (int garbageSubScene in _listGarbageSub) {
                    AsyncOperation asyncUnloadGarbage = SceneManager.UnloadSceneAsync(garbageSubScene);
                    if (asyncUnloadGarbage != null) {
                        while (!asyncUnloadGarbage.isDone) {
                            transition.SetProgress(progressStep + (asyncUnloadGarbage.progress * progressLength));
                            yield return null;
                        }
                    }

                    progressStep += progressLength;
                    transition.SetProgress(progressStep);
                }
                _listGarbageSub.Clear();
            }

            // Unloaded scenes free their assets only after Resources.UnloadUnusedAssets runs.
            transition.SetProgress(0.4f);
            AsyncOperation asyncClean = Resources.UnloadUnusedAssets();
            while (!asyncClean.isDone) {
                transition.SetProgress(0.4f + (asyncClean.progress * 0.1f));
                yield return null;
            }

            transition.SetProgress(0.4f + (asyncClean.progress * 0.1f));

            if (!_dictPersist.ContainsKey(targetScene)) {
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(targetScene, LoadSceneMode.Additive);
                // With activation held back, Unity stops load progress at 0.9, so progress is
                // rescaled: 0.9 maps to 0.5 + 0.5 = 1.
                asyncLoad.allowSceneActivation = false;

                while (asyncLoad.progress < 0.9f) {
                    transition.SetProgress(0.5f + (asyncLoad.progress * 0.5f / 0.9f));
                    yield return null;
                }

                transition.SetProgress(0.5f + (asyncLoad.progress * 0.5f / 0.9f));
                if (transition.LoadLabel != null) {
                    transition.LoadLabel.ForceCycle();
                }

                // Activation waits for the loading animation to finish.
                while (transition.TweenLoading) {
                    yield return null;
                }

                asyncLoad.allowSceneActivation = true;
                while (!asyncLoad.isDone) {
                    yield return null;
                }
                if (subScenes != null) {
                    foreach (int subSceneIndex in subScenes) {
                        AsyncOperation asyncSub = SceneManager.LoadSceneAsync(subSceneIndex, LoadSceneMode.Additive);
                        yield return asyncSub;
                    }

                    // Sub scenes are recorded as garbage, so the next full transition unloads
                    // them.
                    _listGarbageSub.AddRange(subScenes);
                }

                transition.SetProgress(1);
                SetActiveScene(targetScene, subScenes, activeSceneIndicator);

                // One frame is waited before reading BaseScreen.GetBaseInstance(), which is then
                // expected to give the newly loaded screen.
                yield return null;

                _screenCurrent = BaseScreen.GetBaseInstance();
                if (_screenCurrent.ScenePersist) {
                    // Only screens flagged ScenePersist are cached for later visits.
                    _dictPersist[targetScene] = _screenCurrent;
                }
            }
            else {
                if (transition.LoadLabel != null) {
                    transition.LoadLabel.ForceCycle();
                }

                while (transition.TweenLoading) {
                    yield return null;
                }

                transition.SetProgress(1);
                SetActiveScene(targetScene, subScenes, activeSceneIndicator);

                yield return null;

                // A cached target is resumed rather than reloaded.
                _screenCurrent = _dictPersist[targetScene];
                _screenCurrent.ResumeScreen();

                yield return null;
            }

            // Prepare runs before the cover opens, and StartScreen runs only after the cover is
            // fully open.
            _screenCurrent.PrepareScreen();

            yield return null;

            transition.OpenScreen();
            ColliderBlock.SetActive(false);

            while (transition.TransitionClosed) {
                yield return null;
            }

            _screenCurrent.StartScreen();
        }
    }
}
