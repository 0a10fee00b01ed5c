/*
 * Animation clip names as constants. RewardBoxGet's value is spelled RewardboxGet, and the value,
 * not the field name, is what must match the clip.
 */
namespace TELVILIO
{
    public class ConstAnimationClip
    {
        public const string ActiveCardEnd = "ActiveCardEnd";
        public const string ActiveCardThumbEnd = "ActiveCardThumbEnd";
        public const string ActiveTrait = "ActiveTrait";
        public const string StartingBattle = "StartingBattle";
        public const string TacticsSelection = "TacticsSelection";
        public const string VersusOpen = "VersusOpen";
        public const string TacticsEnd = "TacticsEnd";
        public const string RewardBoxGet = "RewardboxGet";
    }
}
