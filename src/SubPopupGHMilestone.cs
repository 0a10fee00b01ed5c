/*
 * A base milestone sub-popup that sets a title and a body: the content, a blank line, then the how
 * text in colour markup.
 */
using UnityEngine;

namespace TELVILIO
{
    public abstract class SubPopupGHMilestone : MonoBehaviour
    {
        private const string ContentStringFormat = "{0}\n\n[c][0076FFFF]{1}[-][/c]";

        public UILabel TitleText;
        public UILabel ContentText;

        public void SetText(string title, string content, string how)
        {
            TitleText.text = title;
            ContentText.text = string.Format(ContentStringFormat, content, how);
        }
    }
}
