namespace TELVILIO
{
    public class Constants
    {
        /// <summary>
        /// Closing the furnish shop completes the furnish section; what follows it is the
        /// rotation shop section.
        /// </summary>
        public enum Tutorial
        {
            FurnishCloseFurnish = TutorialManager.FurnishSection,
            FurnishDone = TutorialManager.RotationShopSection,
        }
    }
}
