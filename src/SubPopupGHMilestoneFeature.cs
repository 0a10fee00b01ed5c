using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Shows a feature-unlock notice. The category picks the title, the feature level picks the
    /// icon, and linkability picks one or two buttons. Close hides the object and runs the stored
    /// callback. The link button does the same, then switches the home screen to play mode and
    /// jumps to the feature.
    /// </summary>
    public class SubPopupGHMilestoneFeature : MonoBehaviour
    {
        private const string CategoryTitleMission = "New Mission Unlocked!";
        private const string CategoryTitleMenu = "New Feature Unlocked!";

        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UITexture _icon;

        [SerializeField] private GameObject _oneButtonRoot;
        [SerializeField] private GameObject _twoButtonRoot;

        private string _key;
        private ConfPellano.LockedFeatureData _feature;
        private EventDelegate.Callback _onClosed;

        public void Show(string key, ConfPellano.LockedFeatureData feature, EventDelegate.Callback onClosed)
        {
            // Only a category of exactly "Mission" gets the mission title; any other value, null
            // included, gets the feature title.
            _titleLabel.text = feature.Category != "Mission" ? CategoryTitleMenu : CategoryTitleMission;

            _key = key;
            _feature = feature;
            _onClosed = onClosed;

            UtilImage.SetFeatureUnlockTexture(_icon, feature.Level);

            // IsLinkable makes exactly one button root active; the tutorial check below can
            // override this.
            _oneButtonRoot.SetActive(!ConstPellano.UnlockableFeatures[key].IsLinkable);
            _twoButtonRoot.SetActive(ConstPellano.UnlockableFeatures[key].IsLinkable);

            //in tutorial, force single button
            if (TutorialManager.IsInTutorial(TutorialManager.FeatureUnlockEvent))
            {
                _oneButtonRoot.SetActive(true);
                _twoButtonRoot.SetActive(false);
            }

            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
            UtilGeneral.ExecuteCallback(ref _onClosed);
        }

        public void OnLinkButtonClicked()
        {
            // Closes and runs the callback before switching the mode and opening the linked
            // feature.
            Close();
            BaseExtendScreen<HomeScreen>.GetInstance().Controller.ChangeToPlayMode();
            UtilPellano.QuickLinkFreature(_key, _feature);
        }
    }
}
