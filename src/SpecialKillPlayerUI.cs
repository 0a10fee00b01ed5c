/*
 * Fills one side of a kill-feed entry with the player's avatar, name, and a frame coloured by
 * team.
 */
using UnityEngine;

namespace TELVILIO
{
    public class SpecialKillPlayerUI : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the integer value of the player's TeamType, so only values 0 and 1 are in
        /// range.
        /// </summary>
        private static readonly Color[] _killfeedColor = new Color[2]
        {
            new Color32(255, 74, 92, 255),
            new Color32(39, 204, 255, 255)
        };

        public UITexture Avatar;
        public UISprite MatchSideFrame;
        public UILabel NameLabel;

        public void SetPlayer(PlayerController data)
        {
            UtilImage.SetPlayerAvatar(Avatar, data.Stats.PlayerData);
            MatchSideFrame.color = _killfeedColor[(int)data.Team.TeamType];
            NameLabel.text = data.Stats.PlayerData.Name;
        }
    }
}
