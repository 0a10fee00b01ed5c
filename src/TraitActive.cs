/*
 * Trait activation notice. It frames the activator's avatar in their side's colour, builds the
 * message from the trait's activation template and plays the "TraitNotif" animation. ResetUI and
 * FadeOut drive the fade tween separately.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TraitActive : MonoBehaviour
    {
        public Animation Anim;
        public TweenAlpha Tween;
        public UIPlayTween PlayTween;
        public UIWidget FrameWidget;
        public UITexture PlayerTexture;
        public UILabel Label;

        public void Show(GameTrait trait, PlayerController activator, OtherUserPlayerData activatorData)
        {
            bool isTero = activator.Team.TeamType == TeamController.SideType.Terrorist;

            FrameWidget.color = UtilColor.GetMatchSideColor(isTero);
            UtilImage.SetPlayerAvatar(PlayerTexture, activator.Stats.PlayerData);

            // NGUI colour markup wraps the name in its side colour. In the template, {0} receives
            // this name and {1} receives the quoted trait name.
            string playerName = string.Format("[c][{1}]{0}[-][/c]", activatorData.Name, UtilColor.GetMatchTraitActiveSide(isTero));
            string traitName = string.Format("[c][FFADFFFF]\"{0}\"[-][/c]", trait.Name);
            Label.text = string.Format(trait.TraitActivateDescription, playerName, traitName);

            // Snaps the alpha tween to its start before playing. ResetUI samples the other end and
            // disables the tween instead.
            Tween.Sample(0, true);
            ActiveAnimation.Play(Anim, "TraitNotif", AnimationOrTween.Direction.Forward,
                   AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
        }

        public void FadeOut()
        {
            PlayTween.Play(true);
        }

        public void ResetUI()
        {
            Tween.Sample(1, true);
            Tween.enabled = false;
        }
    }
}
