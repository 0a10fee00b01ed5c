/*
 * Tutorial sequence step whose SetLabel writes the given text into TextContentLabel.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CustomLabelTutorial : BaseTutorialSequence
    {
        public UILabel TextContentLabel;

        public override void SetLabel(string textInput)
        {
            this.TextContentLabel.text = textInput;
        }
    }
}
