/*
 * Draws evenly spaced separator objects across a fill bar, rebuilding them for each new step
 * count. The fill is reset by setup and then set directly by UpdateView.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {
    /// <summary>
    /// Progress bar with Step Separators.
    /// </summary>
    public class ProgressBarStepped : MonoBehaviour {

        [SerializeField]private UISprite _progressBar;
        [SerializeField]private GameObject _separatorPrefab;
        [SerializeField] private float _barWidth = 100;

        /// <summary>
        /// Created in Awake, so SetupView must not run before Awake.
        /// </summary>
        private List<GameObject> _separatorObjects;

        private void Awake() {
            _separatorObjects = new List<GameObject>();
        }

        public void SetupView(int maxStep) {
            // Old separators are destroyed on every setup, including setups that then add none.
            foreach(var separator in _separatorObjects) {
                Destroy(separator);
            }
            _separatorObjects.Clear();

            // there's no use of having separator if there is only one step
            if(maxStep < 2) {
                return;
            }

            // Large counts are reduced to their leading digits so the bar is not crowded: 250
            // gives 3 digits, then ceil(250 / 100) = 3 sections.
            int digits = Mathf.CeilToInt(Mathf.Log10(maxStep));

            // Exact powers of ten still reduce: 100 gives 2 digits and becomes 10 sections, while
            // 10 gives 1 digit and stays 10.
            maxStep = digits > 1 ? Mathf.CeilToInt((float)maxStep / Mathf.Pow(10, digits - 1)) : maxStep; 

            int pieceCount = maxStep - 1;

            var barWidth = _barWidth;
            var startPos = (-barWidth) / 2f;
            // With width 100 and 3 sections, the separators sit at -50 + 33.3 and -50 + 66.7,
            // giving -16.7 and 16.7.
            var pieceStep = barWidth / maxStep;

            for(var i = 1; i <= pieceCount; i++) {
                var position = new Vector3(startPos + pieceStep * i, 0);
                var obj = UtilGeneral.InstantiateObject(_separatorPrefab, transform, position);
                obj.SetActive(true);
                _separatorObjects.Add(obj);
            }

            _progressBar.fillAmount = 0;
        }

        public void UpdateView(float progress) {
            _progressBar.fillAmount = progress;
        }
    }
}
