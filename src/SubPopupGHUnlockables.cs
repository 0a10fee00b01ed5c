/*
 * Fills one row of the unlockables popup from ConstPellano.UnlockableFeatures and the feature's
 * unlock level, and on a link click forwards the stored key and feature to
 * UtilPellano.QuickLinkFreature. Initialize must run first, since the click reads _popup, _key and
 * _feature set there.
 */
using UnityEngine;

namespace TELVILIO
{
    public class SubPopupGHUnlockables : MonoBehaviour
    {
        [SerializeField] private UILabel _labelTitle = null;
        [SerializeField] private UILabel _labelSubtitle = null;
        [SerializeField] private UITexture _icon = null;
        [SerializeField] private GameObject _unlockedLabel = null;
        [SerializeField] private GameObject _lockedLabel = null;
        [SerializeField] private UILabel _lockedLevelLabel = null;
        [SerializeField] private GameObject _linkButton = null;
        private string _key;
        private ConfPellano.LockedFeatureData _feature;
        private PopupPellanoUnlockables _popup;

        /// <summary>
        /// Keys missing from ConstPellano.UnlockableFeatures leave the row as it was and store
        /// nothing, so a later link click sees the previous key and feature.
        /// </summary>
        public void Initialize(PopupPellanoUnlockables popup, string key, ConfPellano.LockedFeatureData feature, int level)
        {
            if (!ConstPellano.UnlockableFeatures.ContainsKey(key))
            {
                return;
            }

            _popup = popup;
            _key = key;
            _feature = feature;

            _labelTitle.text = ConstPellano.UnlockableFeatures[key].Title;
            _labelSubtitle.text = ConstPellano.UnlockableFeatures[key].Desc;

            UtilImage.SetFeatureUnlockTexture(_icon, _feature.Level);

            // A feature is unlocked once level reaches feature.Level: with feature.Level 10, level
            // 10 is unlocked, while level 9 shows the locked label reading 10.
            var isUnlocked = level >= feature.Level;

            _lockedLabel.SetActive(!isUnlocked);
            _unlockedLabel.SetActive(isUnlocked);

            var pos = _unlockedLabel.transform.localPosition;
            // The unlocked label moves to x 321 for linkable features and 365 otherwise, on locked
            // rows too.
            pos.x = ConstPellano.UnlockableFeatures[key].IsLinkable ? 321 : 365;
            _unlockedLabel.transform.localPosition = pos;

            if (!isUnlocked)
            {
                _lockedLevelLabel.text = feature.Level.ToString();
            }
            else
            {
                // The label's first child shows only for linkable features; locked rows leave it
                // as it was.
                _unlockedLabel.transform.GetChild(0).gameObject.SetActive(ConstPellano.UnlockableFeatures[key].IsLinkable);
            }
        }

        public void OnLinkClicked()
        {
            // The BuildRoom key closes the owning popup before the quick link runs.
            if (_key == "BuildRoom")
            {
                _popup.Close();
            }

            UtilPellano.QuickLinkFreature(_key, _feature);
        }
    }
}
