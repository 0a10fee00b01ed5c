/*
 * Fills one achievement row from a GameAchievementData. SetAchievementData must run first, because
 * both star displays read the stored achievement's highest star count. After that, callers set the
 * name, progress, tier, reward and claim state independently. Background stars show the highest
 * star count, with a half star for any fraction, while SetTier spreads the tier count across the
 * rank sprites.
 */
using UnityEngine;

namespace TELVILIO {
    public class AchievementItem : MonoBehaviour
    {
        [SerializeField]
        private UILabel _taskName;
        [SerializeField]
        private UILabel _taskProgress;
        [SerializeField]
        private UISprite _taskProgressBar;
        [SerializeField]
        private ButtonTELVILIO _taskClaimButton;
        [SerializeField]
        private GeneralReward[] _taskRewards;
        [SerializeField]
        private UISprite[] _starRank;
        [SerializeField]
        private UISprite[] _starBG;

        // General
        private GameAchievementData Achievement;

        public void SetAchievementData(GameAchievementData achievement)
        {
            Achievement = achievement;
            SetBGRank();
        }

        private void SetBGRank()
        {
            // A highest star of 2.5 gives a floor of 2 and a ceiling of 3, so two background
            // sprites fill fully and the third gets 0.5. All sprites are cleared first so a reused
            // row keeps no stale fill.
            float starCount = Achievement.GetHighestStar();
            int completeStar = Mathf.FloorToInt(starCount);
            int incompleteStar = Mathf.CeilToInt(starCount);

            foreach (UISprite image in _starBG)
            {
                image.fillAmount = 0;
            }

            for (int i = 0; i < completeStar; i++)
            {
                _starBG[i].fillAmount = 1;
            }

            if (incompleteStar > completeStar)
            {
                _starBG[completeStar].fillAmount = .5f;
            }
        }

        public void SetTaskName(string task)
        {
            _taskName.text = task;
        }

        public void SetTaskProgress(int current, int requirement, bool complete)
        {
            _taskProgress.text = current + "/" + requirement;
            // The float cast keeps the division fractional, so 3 of 4 gives a bar fill of 0.75.
            // "Complete!" later replaces only the text, and the bar keeps current/requirement.
            _taskProgressBar.fillAmount = (float)current / requirement;

            if (complete)
            {
                _taskProgress.text = "Complete!";
            }
        }

        public void SetTier(int tier)
        {
            float starCount = Achievement.GetHighestStar();
            // Each tier adds tierDiv to the current sprite and moves on once that sprite reaches
            // 1. With 5 sprites and a highest star of 10, tierDiv is 0.5, so tier 3 fills sprite 0
            // in two steps and leaves sprite 1 at 0.5.
            float tierDiv = _starRank.Length / starCount;
            int currentStarIndex = 0;

            foreach (UISprite image in this._starRank)
            {
                image.fillAmount = 0f;
            }

            for (int t = 0; t < tier; t++)
            {
                // If the current rank/star has been filled, proceed to next rank/star
                if (_starRank[currentStarIndex].fillAmount >= 1.0f)
                {
                    currentStarIndex++;
                }

                if (currentStarIndex >= _starRank.Length)
                {
                    break;
                }

                _starRank[currentStarIndex].fillAmount += tierDiv;
            }
        }

        public void SetReward(BaseReward reward)
        {
            foreach (GeneralReward rew in _taskRewards)
            {
                rew.gameObject.SetActive(false);
            }

            // Only the first reward slot is filled and every other slot stays hidden.
            _taskRewards[0].SetReward(reward);
            _taskRewards[0].gameObject.SetActive(true);
        }

        public void SetClaimAvaialability(int progress, int requirement, bool complete)
        {
            // The button ends up enabled only when progress has reached the requirement and the
            // achievement is not already marked complete.
            if (progress < requirement)
            {
                _taskClaimButton.isEnabled = false;
            }
            else
            {
                _taskClaimButton.isEnabled = true;
            }

            if (complete)
            {
                _taskClaimButton.isEnabled = false;
            }
        }

        public GameAchievementData GetAchievementData()
        {
            return Achievement;
        }
    }
}
