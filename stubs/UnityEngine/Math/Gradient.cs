// Stands in for Unity's UnityEngine.Gradient. The game only evaluates gradients set in the
// inspector, which do not exist here, so this is Unity's default gradient: opaque white throughout.
namespace UnityEngine
{
    public class Gradient
    {
        /// <summary>The colour at time (0 to 1): white, as Unity's default gradient.</summary>
        public Color Evaluate(float time)
        {
            return Color.white;
        }
    }
}
