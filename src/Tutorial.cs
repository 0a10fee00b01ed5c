namespace TELVILIO
{
    /// <summary>
    /// Tutorial ids of the club house, each the TutorialManager section it stands for.
    /// </summary>
    public class Tutorial
    {
        public const int FURNITURE = TutorialManager.FurnishSection;

        public enum ProgressType
        {
            /// <summary>
            /// The daily login chain waits until the rotation shop section is done, so that the
            /// login that follows lands on the daily login section.
            /// </summary>
            GetThreeStarterChars = TutorialManager.RotationShopSection,
            /// <summary>
            /// The first daily login completes this section and hands out the starter chest.
            /// </summary>
            NewDayCommon10thRegularLogin = TutorialManager.DailyLoginSection,
            /// <summary>
            /// The cup of the day is offered once the whole tutorial is done.
            /// </summary>
            NoobCupTutorial = TutorialManager.FinalSection,
        }
    }
}
