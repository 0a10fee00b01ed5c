/*
 * Base row for a team member. UpdateView binds a player and fills the frame, flag, gender, name,
 * overall, offense, kill count and XP bar. When a line-up block is assigned, it also marks whether
 * the player is in the current user's line-up. Subclasses override both methods and add their own
 * views after the base work.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BlockMemberItem : MonoBehaviour {

        [Header("Basic Information")]
        public PlayerFrameDisplay Frame;
        public UISprite Nationality;
        public UISprite Gender;
        public UILabel Name;
        public UILabel OVR;
        public UILabel Offense;
        public UILabel KillCount;
        public BarVisual XPBar;

        [Header("Line Up")]
        public GameObject BlockLineUp;
        public UILabel PositionLabel;

        /// <summary>
        /// Reads through the bound player, so it is valid only after UpdateView has run.
        /// </summary>
        public string BindedPlayerID { get { return _playerData.DataID; } }
        public bool IsFrameClickable = true;

        protected SelfUserPlayerData _playerData;

        public virtual void UpdateView(SelfUserPlayerData playerData, EventDelegate.Callback onInternalViewClosed)
        {
            _playerData = playerData;

            Frame.ChangeDisplay(_playerData, true, IsFrameClickable, IsFrameClickable, onInternalViewClosed);
            UtilImage.SetFlag(Nationality, _playerData.Nationality);
            UtilImage.SetGender(Gender, _playerData.Gender);
            Name.text = _playerData.Name;
            OVR.text = string.Format("OVR {0}", _playerData.CurrentAttr.GetOverall());
            Offense.text = string.Format("OFF {0}", _playerData.CurrentAttr.GetOffense());
            KillCount.text = string.Format("Kill: {0}", _playerData.MatchStats.Kill.ToString());
            XPBar.ChangeDisplay(_playerData.CurrentExp, _playerData.GetMaxExp());

            if (BlockLineUp != null)
            {
                // Line-up state comes from the logged-in user's team, not from the displayed
                // player's data.
                ProfileTeamData team = SelfUserData.GetInstance().UserCharData.Team;
                UpdateLineUpView(team);
            }
        }

        protected virtual void UpdateLineUpView(ProfileTeamData team)
        {
            bool isInLineup = team.IsInLineup(_playerData.DataID);
            int lineupIndex = team.GetLineupIndex(_playerData.DataID);

            BlockLineUp.SetActive(isInLineup);
            if (isInLineup)
            {
                // The line-up index is zero-based; adding one shows the first slot as 1.
                PositionLabel.text = (lineupIndex + 1).ToString();
            }
        }
    }
}
