namespace TELVILIO
{
    /// <summary>
    /// Tutorials that start a match at once from the team setup, each the TutorialManager section
    /// of that match.
    /// </summary>
    public class TutorialType
    {
        public const int FORCE_PLAY_MISSION = TutorialManager.MissionSection;
        public const int FORCE_PLAY_RANKED = TutorialManager.RankedMatchSection;
    }
}
