/*
 * Shows one attribute's gain as bars and labels, then reveals it in three phases. SetAttribute
 * resets the view, and FirstPhase, SecondPhase and ThirdPhase then enable their blocks in turn.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PlayerAttrUI : MonoBehaviour
    {
        public UISprite StatIcon;

        public UISprite PrevProgress;
        public UISprite AfterProgress;

        public UILabel NameLabel;
        public UILabel PrevLabel;
        public UILabel AfterLabel;
        public UILabel IncreaseLabel;
        public GameObject MaxLabel;

        public TweenPosition ArrowTween;

        // Phase
        public GameObject FirstPhaseBlock;
        public GameObject SecondPhaseBlock;
        public GameObject ThirdPhaseBlock;

        /// <summary>
        /// Bar growth for increments of 1, 2 and 3; larger increments use the last entry.
        /// </summary>
        private float[] playerAttrInc = new float[]
        {
            3, 4.5f, 6
        };

        public void SetAttribute(int amountBefore, int incr, string attrName, int level)
        {
            string attrNameParsed = ConstAttribute.GetAttrName(attrName);
            
            // Per-level cap that decides whether the MAX label shows, while the bars scale against
            // the global MaxAttr instead.
            int maxPlayerAttr = level * SystemStatic.GetInstance().General.IncrementExp + SystemStatic.GetInstance().General.BaseExp;
            int maxAttribute = SystemStatic.GetInstance().General.MaxAttr;

            int after = amountBefore + incr;

            float afterIncr = 0f;
            // The after bar uses the table rather than the raw gain. amountBefore 50 with incr 2
            // fills to 54.5, and incr 5 fills to 56 while the label reads 55.
            if (incr > 3)
            {
                afterIncr = amountBefore + playerAttrInc[2];
            }
            else
            {
                afterIncr = amountBefore + playerAttrInc[incr - 1];
            }

            StatIcon.spriteName = string.Format("icon_{0}", attrNameParsed.ToLower());

            PrevProgress.fillAmount = (amountBefore / (float)maxAttribute);
            AfterProgress.fillAmount = afterIncr / (float)maxAttribute;

            NameLabel.text = attrNameParsed;
            PrevLabel.text = string.Format("{0}", amountBefore);
            AfterLabel.text = string.Format("{0}", after);
            IncreaseLabel.text = string.Format("+{0}", incr);

            MaxLabel.SetActive(after >= maxPlayerAttr);

            PrevLabel.gameObject.SetActive(true);
            IncreaseLabel.gameObject.SetActive(true);

            FirstPhaseBlock.SetActive(false);
            SecondPhaseBlock.SetActive(false);
            ThirdPhaseBlock.SetActive(false);
        }

        public void FirstPhase()
        {
            FirstPhaseBlock.SetActive(true);
        }

        public void SecondPhase(PlayerAttrUI firstUI)
        {
            SecondPhaseBlock.SetActive(true);

            // Copies the first row's arrow tween progress so that every row's arrow moves in step.
            if (firstUI != this)
            {
                ArrowTween.tweenFactor = firstUI.ArrowTween.tweenFactor;
            }
        }

        public void ThirdPhase()
        {
            // The final view keeps only the new value.
            PrevLabel.gameObject.SetActive(false);
            IncreaseLabel.gameObject.SetActive(false);

            ThirdPhaseBlock.SetActive(true);
        }
    }
}
