/*
 * Shows a trait's name and keeps its description for a tooltip.
 */
using UnityEngine;

namespace TELVILIO {
    public class PlayerTraitInfo : MonoBehaviour {
        public UILabel TraitName;

        private string _name;
        private string _description;

        public void SetTraitInfo(string traitID) {
            GameTrait traitData = CollectionTrait.GetInstance().GetData(traitID);

            // The text is cached so a later click can show the tooltip without another lookup.
            _name = traitData.Name;
            _description = traitData.Description;

            TraitName.text = _name;
        }

        public void OnClickTrait() {
            // Shows nulls if clicked before SetTraitInfo has run.
            Tooltip.ShowTooltip(_name, _description);
        }
    }
}
