/*
 * Gives each of seven info buttons on the tactic value panel its own tooltip. Awake wires every
 * button's finish event to a handler, and each handler calls Tooltip.ShowTooltip with fixed text.
 * The OVR, route and armor handlers pass a title and a one-line body. The four paired-trait
 * handlers pass an empty title instead and put both trait names in bold inside the body.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TacticCardValueTips : MonoBehaviour
    {
        [SerializeField] private ButtonTELVILIO _buttonOVR;
        [SerializeField] private ButtonTELVILIO _buttonRoute;
        [SerializeField] private ButtonTELVILIO _buttonArmor;
        [SerializeField] private ButtonTELVILIO _buttonCaution;
        [SerializeField] private ButtonTELVILIO _buttonGroup;
        [SerializeField] private ButtonTELVILIO _buttonPassive;
        [SerializeField] private ButtonTELVILIO _buttonCamp;

        /// <summary>
        /// The buttons are serialized private fields, so all seven must be assigned in the
        /// Inspector; Awake dereferences each one.
        /// </summary>
        private void Awake()
        {
            EventDelegate.Set(_buttonOVR.OnFinished, ShowOVRInfo);
            EventDelegate.Set(_buttonRoute.OnFinished, ShowRouteInfo);
            EventDelegate.Set(_buttonArmor.OnFinished, ShowArmorInfo);
            EventDelegate.Set(_buttonCaution.OnFinished, ShowCautionInfo);
            EventDelegate.Set(_buttonGroup.OnFinished, ShowGroupInfo);
            EventDelegate.Set(_buttonPassive.OnFinished, ShowPassiveInfo);
            EventDelegate.Set(_buttonCamp.OnFinished, ShowCampInfo);
        }

        private void ShowOVRInfo()
        {
            Tooltip.ShowTooltip("Triangle Web of Power", "Total team OVR + card effect");
        }
        private void ShowRouteInfo()
        {
            Tooltip.ShowTooltip("Route", "Target bomb spot preference");
        }
        private void ShowArmorInfo()
        {
            Tooltip.ShowTooltip("Armor", "Additional bonus to player's health");
        }
        private void ShowCautionInfo()
        {
            // The newlines split the two opposite traits into separate blocks, each under its own
            // bold heading.
            Tooltip.ShowTooltip(string.Empty, "[b]Caution[/b]\nTendency to move carefully\n\n[b]Rush[/b]\nTendency to move quickly after spawning");
        }
        private void ShowGroupInfo()
        {
            Tooltip.ShowTooltip(string.Empty, "[b]Group[/b]\nTeam tendency to stick together\n\n[b]Rouge[/b]\nTendency to move individually");
        }
        private void ShowPassiveInfo()
        {
            Tooltip.ShowTooltip(string.Empty, "[b]Passive[/b]\nKeeping distance with the enemy\n\n[b]Agro[/b]\nMoving close or chasing after the enemy");
        }
        private void ShowCampInfo()
        {
            Tooltip.ShowTooltip(string.Empty, "[b]Camp[/b]\nTendency to camp around the hot zone\n\n[b]Patrol[/b]\nTendency to patrol around the hot zone");
        }
    }
}
