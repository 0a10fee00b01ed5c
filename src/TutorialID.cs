namespace TELVILIO
{
    /// <summary>
    /// Tutorial ids checked while loading, each the TutorialManager section it stands for.
    /// </summary>
    public class TutorialID
    {
        /// <summary>
        /// The tutorial's first "match" is the intro, which a user sees until the section it
        /// precedes (the Pellano's, on the home screen) is done.
        /// </summary>
        public const int MATCH = TutorialManager.PellanoSection;
        public const int FINISH = TutorialManager.FinalSection;
    }
}
