/*
 * Five Inspector-editable AnimationCurve fields that share one default: keys at (0,0) and (1,1),
 * both with slope 1 at the ends that meet, so the cubic between them is the straight line y = x.
 * Values serialized on a component instance replace these defaults.
 */
using UnityEngine;

namespace TELVILIO
{
    public class FormulaCurve : MonoBehaviour
    {
        public AnimationCurve LearningCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

        public AnimationCurve ExpGrowth = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

        public AnimationCurve WaveCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

        public AnimationCurve SideWeapon = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

        public AnimationCurve LateExpGrowth = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    }
}
