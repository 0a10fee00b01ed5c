/*
 * Builds and lays out one bar per attribute type from a template bar, and gives each bar the
 * player data plus the costume pieces equipped in a given costume set. Initialize creates the bars
 * once, loads the apparel list, lets each bar fill its display, and places each bar on a three-row
 * grid. It then hides the template. UpdateAttr refreshes the apparel list and asks every bar to
 * recompute its value, and the potential-bar methods find and reveal potential bars, optionally
 * with animation. Initialize must run before the other public methods, since they index
 * Attributes.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TELVILIO {

    public class BarAttrContainer : MonoBehaviour {
        #region Constants
        /// <summary>
        /// Grid cell size in local units; ChangePosition multiplies these by the column and row of
        /// each slot.
        /// </summary>
        private const int _barWidth = 278;
        private const int _barHeight = 62;
        #endregion

        #region Data
        public BarAttrVisual Bar;

        /// <summary>
        /// Filled at runtime from Bar and kept across Initialize calls, so bars are created on the
        /// first call and reused afterwards.
        /// </summary>
        [System.NonSerialized]
        public BarAttrVisual[] Attributes;

        private List<GamePellanoCostumeData> _apparelData;
        /// <summary>
        /// Next grid slot for ChangePosition; set to zero at both the start and the end of
        /// Initialize.
        /// </summary>
        private int _index;
        private BasePlayerData.GHCostumeData _ghCostumeData;
        #endregion

        #region General
        public void Initialize(BasePlayerData data, bool isSelfData, BasePlayerData.GHCostumeData simulationCostumeData) {
            _index = 0;

            _apparelData = new List<GamePellanoCostumeData>();

            _ghCostumeData = simulationCostumeData;

            if (Attributes == null) {
                Attributes = new BarAttrVisual[ConstAttribute.AttributeTypeList.Length];
                for (int i = 0; i < ConstAttribute.AttributeTypeList.Length; i++) {
                    Attributes[i] = UtilGeneral.InstantiateObject<BarAttrVisual>(Bar.gameObject, transform);
                }
            }

            UpdateApparelAttr();
            for (int i = 0; i < ConstAttribute.AttributeTypeList.Length; i++) {
                SetBarAttr(Attributes[i], data, ConstAttribute.AttributeTypeList[i], isSelfData, _apparelData);
            }

            _index = 0;

            // The template is hidden only after every clone has been made from it.
            Bar.gameObject.SetActive(false);
        }

        private void UpdateApparelAttr() {
            // The list is refilled in place, so the instance handed to the bars in Initialize is
            // the one updated here. Empty slot names are skipped, so the list holds zero to four
            // entries.
            _apparelData.Clear();

            if (!string.IsNullOrEmpty(_ghCostumeData.Head)) {
                _apparelData.Add(BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(_ghCostumeData.Head));
            }
            if (!string.IsNullOrEmpty(_ghCostumeData.Shirt)) {
                _apparelData.Add(BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(_ghCostumeData.Shirt));
            }
            if (!string.IsNullOrEmpty(_ghCostumeData.Short)) {
                _apparelData.Add(BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(_ghCostumeData.Short));
            }
            if (!string.IsNullOrEmpty(_ghCostumeData.Shoes)) {
                _apparelData.Add(BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData(_ghCostumeData.Shoes));
            }
        }

        public void UpdateAttr() {
            UpdateApparelAttr();
            for (int i = 0; i < ConstAttribute.AttributeTypeList.Length; i++) {
                Attributes[i].UpdateAttrBarValue();
            }
        }

        public void ActivateAllPotentialBar() {
            for (int i = 0; i < ConstAttribute.AttributeTypeList.Length; i++) {
                Attributes[i].ActivatePotentialBar();
            }
        }

        /// <summary>
        /// Returns the indices of attributes that the potential has revealed but whose potential
        /// bar object is still inactive. An empty list means there is nothing new to show.
        /// </summary>
        public List<int> CheckNewUnrevealedPotential(PotentialStats potential) {
            var retVal = new List<int>();
            for (int i = 0; i < ConstAttribute.AttributeTypeList.Length; i++) {
                var attr = ConstAttribute.AttributeTypeList[i];
                if (potential.Revealed.Contains(attr)
                    && !Attributes[i].PotentialAttrBar.gameObject.activeSelf) {
                    retVal.Add(i);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only the first listed bar receives callback and the rest get null, so the callback is
        /// handed on at most once, and never if idxList is empty.
        /// </summary>
        public void ActivatePotentialBar(List<int> idxList, EventDelegate.Callback callback) {
            for (int x = 0; x < idxList.Count; x++) {
                var i = idxList[x];
                if (x == 0) {
                    Attributes[i].ActivatePotentialBarWithAnim(callback);
                }
                else {
					Attributes[i].ActivatePotentialBarWithAnim(null);
                }
            }
        }
        #endregion

        #region Private
        private void SetBarAttr(BarAttrVisual bar, BasePlayerData data, string attrType, bool isSelfData, List<GamePellanoCostumeData> apparel) {
            bar.ChangeDisplay(data, attrType, isSelfData, apparel);
            bar.gameObject.SetActive(true);

            ChangePosition(bar.transform);
        }

        /// <summary>
        /// Fills slots top to bottom in groups of three, then moves one column right. For example,
        /// slot 4 gives row 1 and column 1, so X = 278 and Y = -62.
        /// </summary>
        private void ChangePosition(Transform target) {
            const int COLUMN_COUNT = 3;
            int row = _index % COLUMN_COUNT;
            int column = _index / COLUMN_COUNT;

            int X = column * _barWidth;
            int Y = row * -_barHeight;

            Vector3 position = new Vector3(X, Y, 0);
            target.localPosition = position;
            _index++;
        }
        #endregion
    }
}
