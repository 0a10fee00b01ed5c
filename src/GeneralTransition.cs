/*
 * Loading-screen transition that shows a random tip with its picture, fades a cover animation in
 * and out, and tweens a loading bar's width from reported progress. Prepare fills the labels and
 * texture before the screen is shown. CloseScreen plays the fade-in and sets TransitionClosed once
 * it ends. OpenScreen plays the fade-out, then hides the cover and clears the flag. SetProgress
 * raises TweenLoading while the bar tween runs, and OnProgress lowers it when the tween finishes,
 * so the base class flags tell callers when each animation is done.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GeneralTransition : BaseTransition
    {

        /// <summary>
        /// Width range of the loading bar: progress 0 maps to 53 and progress 1 maps to 322, a span
        /// of 269.
        /// </summary>
        private const int LoadingXStart = 53;
        private const int LoadingXEnd = 322;

        public Animation TransitionAnim;
        public UILabel TitleLabel;
        public UILabel InfoLabel;
        public UITexture InfoTexture;
        public TweenWidth LoadingBar;
        public UIPlayTween LoadingTween;
        public Texture2D[] TextureList;

        /// <summary>
        /// Fifteen tips, each a pair with the title at index 0 and the body text at index 1.
        /// Prepare uses the same index for TextureList, so the two lists must stay in the same
        /// order.
        /// </summary>
        private readonly string[][] TipsTricks = new string[][]{

      new string[] {
        "Recover ST Prior to Battle",
        "Low ST(stamina) player will perform worse than their current ability. Recover their stamina (ST) by installing Bed, Dispenser, Refrigerator to your Game House.",
      },

      new string[] {
        "See Potential",
        "Discover your player's true potential using cash or gold to see how far their skill can grow. Level up your Pellano Level to 10 to unlock this ability.",
      },

      new string[] {
        "Furnish Your Pellano",
        "Buy and Place as many object as you can to increase your Pellano Level. Leveling up Pellano will increase member capacity, unlock more furniture, weapon, skin, and more game features.",
      },

      new string[] {
        "Everyone is Unique",
        "Player with trait may sometimes do unexpected things in battle that either beneficial or suicidal. Check each of your player's profile to see if they have traits and what it does when activated.",
      },

      new string[] {
        "Rush A or B",
        "Cards with tactical effect is useful to direct your whole team's movement in battle, otherwise each of your team member will act as they please.",
      },

      new string[] {
        "Player rarity",
        "There are five grade of player rarity which is Ordinary < Bronze < Silver < Gold < Platinum. Higher grade player can grow more and faster compare to the lower one.",
      },

      new string[] {
        "Platinum Red",
        "Red Frame players are the highest grade type available at the moment. They may seem weak at first but be patient in nurturing them as they will grow fast and become your best player ever.",
      },

      new string[] {
        "Weapon Specialist",
        "Some players have their personal preference when it comes to choosing weapon. If you give them the right one, those weapon will become more lethal.",
      },

      new string[] {
        "Room, Wallpaper & Flooring",
        "Separate your room, paint your wall and floor. This customization unlocks after reaching Pellano level 9",
      },

      new string[] {
        "Training Drill",
        "Gain fast XP and boost player's skill by giving up your less favorite players at the Training Drill. Go to Members menu or player's profile to find the Drill menu.",
      },

      new string[] {
        "Mysterious Mission Chest",
        "You can repeat a Mission and clear them as many times as you want to get a chance of obtaining some precious chests. Some chest contain powerfull weapon and cards.",
      },

      new string[] {
        "Cup & Glory",
        "Hunt for glory and big rewards at the limited time Cup event. After reaching Pellano lvl 6 you can register for free when the Cup is live on schedule, everyday!",
      },

      new string[] {
        "Ranked Play",
        "Go for the top, earn big rewards at the end of each season and collect more Gcash by outplaying the other teams.",
      },

      new string[] {
        "Team Synergy Bonus",
        "Collect extra tactic card capacity by increasing your team synergy using object with synergy icon on them. Replacing a player from your squad may decrease your synergy level.",
      },

      new string[] {
        "Unique & Powerful Weapon",
        "Some weapons are very expensive to repair but there are also weapons that you can't repair, so feel free to use them until they crack.",
      },

    };

        public override void Prepare()
        {
            // Randomize text
            int idx = Random.Range(0, 15);
            // Random.Range with int arguments excludes the upper bound, so idx runs from 0 to 14
            // and covers all fifteen tips. Adding a tip needs that bound raised as well.
            var tipTrick = TipsTricks[idx];
            TitleLabel.text = tipTrick[0];
            InfoLabel.text = tipTrick[1];

            // TextureList must hold at least fifteen textures, or this index can run past its end.
            var selectedInfoTexture = TextureList[idx];
            InfoTexture.mainTexture = selectedInfoTexture;
        }

        public override void CloseScreen()
        {
            // The cover object is activated before playing, because OnOpenScreen leaves it
            // inactive after the previous fade-out.
            TransitionAnim.gameObject.SetActive(true);
            ActiveAnimation anim = ActiveAnimation.Play(TransitionAnim, "FadeInTransition", AnimationOrTween.Direction.Forward);
            // EventDelegate.Set replaces any earlier onFinished handler, so only OnCloseScreen
            // runs when this fade-in ends.
            EventDelegate.Set(anim.onFinished, OnCloseScreen);
        }

        private void OnCloseScreen()
        {
            TransitionClosed = true;
        }

        public override void OpenScreen()
        {
            ActiveAnimation anim = ActiveAnimation.Play(TransitionAnim, "FadeOutTransition", AnimationOrTween.Direction.Forward);
            EventDelegate.Set(anim.onFinished, OnOpenScreen);
        }

        private void OnOpenScreen()
        {
            // The cover is hidden only after the fade-out completes, and TransitionClosed drops at
            // the same point.
            TransitionAnim.gameObject.SetActive(false);
            TransitionClosed = false;
        }

        public override void SetProgress(float progress)
        {
            TweenLoading = true;

            // Maps progress onto the bar width. For 0.5, floor(0.5 × 269) = 134, plus 53 gives
            // 187; 0 gives 53 and 1 gives 322. Values outside 0 to 1 are not clamped here.
            int toValue = Mathf.FloorToInt(progress * (LoadingXEnd - LoadingXStart)) + LoadingXStart;
            // Starting from the bar's current width makes each update continue from where the bar
            // is now, instead of from the start of the range.
            LoadingBar.from = LoadingBar.value;
            LoadingBar.to = toValue;
            // Set replaces the previous handler, so repeated progress updates don't stack
            // OnProgress calls. TweenLoading stays true until OnProgress runs at the tween's end.
            EventDelegate.Set(LoadingTween.onFinished, OnProgress);
            LoadingTween.Play(true);
        }

        public void OnProgress()
        {
            TweenLoading = false;
        }

    }
}
