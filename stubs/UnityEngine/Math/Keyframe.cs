// Stands in for Unity's UnityEngine.Keyframe: a curve key with its time, value and tangents.
namespace UnityEngine
{
    public struct Keyframe
    {
        internal float time;
        internal float value;
        internal float inTangent;
        internal float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }
}
