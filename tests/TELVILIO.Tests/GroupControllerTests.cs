/*
 * Checks that one team match update drops dead members from their groups. A squad whose leader is
 * dead keeps its one live member as leader with no followers. A group whose only member is dead is
 * marked dead and removed from the team's group list. The Player helper builds a player on the
 * team and gives a loaded model only to those built with alive set to true.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    public class GroupControllerTests
    {
        private static PlayerController Player(TeamController team, bool alive)
        {
            // The first constructor argument is null and the viewer sits on a fresh GameObject.
            var player = new PlayerController(null, team, new GameObject("P").AddComponent<PlayerViewer>());
            if (alive)
            {
                var knife = new GameWeaponGeneral { WeaponID = "K", WeaponType = 6, Range = new GameWeaponGeneral.RangeData { Short = 1 } };
                // The knife goes in the third of five weapon slots and the other four are null.
                player.Model.LoadModel(new List<GameWeaponBase> { null, null, knife, null, null }, new List<int>(), 0, false);
            }
            return player;
        }

        [Fact]
        public void ADeadMemberLeavesItsGroupAndAGroupWithNobodyLeftIsDropped()
        {
            EngineLoop.Reset();
            var team = new TeamController(TeamController.SideType.Terrorist);
            // The players are never added to PlayerList, so they are reachable only through the
            // groups.
            team.PlayerList = new List<PlayerController>();
            PlayerController deadLeader = Player(team, false), survivor = Player(team, true);
            var squad = new GroupController(team);
            squad.JoinGroup(new List<PlayerController> { deadLeader, survivor });
            var lost = new GroupController(team);
            lost.JoinGroup(Player(team, false));
            // The groups are added straight to GroupList, which MatchUpdate walks and prunes.
            team.GroupList.AddRange(new[] { squad, lost });

            team.MatchUpdate();

            Assert.Same(survivor, squad.GetLeader());
            Assert.Empty(squad.GetFollowers());
            Assert.False(squad.DeadGroup);
            Assert.True(lost.DeadGroup);
            // Comparing the whole sequence shows that lost was removed and squad kept.
            Assert.Equal(new[] { squad }, team.GroupList);
        }
    }
}
