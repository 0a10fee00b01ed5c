namespace TELVILIO
{
    /// <summary>
    /// Tutorial ids checked while loading, each the TutorialManager section it stands for.
    /// </summary>
    public class TutorialID
    {
        /// <summary>
        /// The tutorial's first match is the mission match, whose end completes this section.
        /// </summary>
        public const int MATCH = TutorialManager.MissionSection;
        public const int FINISH = TutorialManager.FinalSection;
    }
}
