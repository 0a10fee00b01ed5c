using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    public class JoinedNamesTests
    {
        private static SelfUserPlayerData Member(string id, string name)
        {
            return new SelfUserPlayerData
            {
                PlayerID = id, Name = name, PlayerType = "P101",
                CurrentAttr = new PlayerAttribute(), MatchStats = new OtherUserPlayerData.MatchPlayerStats(),
                PellaNo = new BasePlayerData.GHPlayerSpriteData { Avatar = new BasePlayerData.GHMeshData() },
            };
        }

        [Fact]
        public void TheMemberListSortedByNameShowsTheMembersAlphabetically()
        {
            EngineLoop.Reset();
            SystemStatic.SyncDataWithJson(JObject.Parse("{'General':{'PlayerRarityClass':{'P101':'Ordinary'}}}"));
            var user = SelfUserData.GetInstance();
            user.UserPlayerList = new List<SelfUserPlayerData> { Member("A", "Zed"), Member("B", "Ana"), Member("C", "Mo") };
            user.UserCharData = new SelfUserCharData
            {
                Team = new SelfUserCharData.SelfTeamData { Members = new List<string>(), SeatLineup = Enumerable.Range(0, 5).Select(i => new ProfileTeamData.TeamSeat { PlayerID = "" }).ToList() },
            };
            var go = new GameObject("MemberList");
            var list = go.AddComponent<ContainerMemberList>();
            EngineLoop.FillPlaceholders(go);
            EngineLoop.FillPlaceholders(list.ItemPrefab.gameObject);

            list.UpdateView(new FilterData(), new SortData(SortData.SortName, true));

            var shown = list.Container.GetComponentsInChildren<BlockMemberItem>().Where(b => b != list.ItemPrefab);
            Assert.Equal(new[] { "B", "C", "A" }, shown.Select(b => b.BindedPlayerID));
        }
    }
}
