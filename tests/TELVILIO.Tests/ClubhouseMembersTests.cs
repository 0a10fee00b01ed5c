/*
 * Tests a member of the home room picking furniture and gaining stamina, with the room built by
 * hand rather than from a scene. Room resets the engine and the static game and user data (player
 * "A" with stamina 50, seated first) and wires a PellanoController, its model, a MemberController
 * and an inactive member template. Furniture adds placed pieces to that model, and Start seats the
 * member, switches to play mode and adds PlayMode so that MemberUpdate runs every frame. A test
 * calls Room, then Furniture, then Start, because Furniture and Start both use the _pellano that
 * Room sets.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    public class ClubhouseMembersTests
    {
        /// <summary>Runs the members each frame, as PellanoController's play-mode update does
        /// (after its HUD refresh and server sync, which these tests leave out).</summary>
        private class PlayMode : MonoBehaviour
        {
            /// <summary>
            /// Set by Start right after the component is added, before any frame runs.
            /// </summary>
            public MemberController Member;

            private void Update()
            {
                Member.MemberUpdate();
            }
        }

        /// <summary>
        /// Set by Room; Furniture and Start dereference it, so Room must come first in each test.
        /// </summary>
        private PellanoController _pellano;

        /// <summary>
        /// The parent is set without keeping the world position, and then the world position is
        /// assigned, so the given position is always in world space; with a null parent the point
        /// is a root object.
        /// </summary>
        private static Transform Point(string name, Transform parent, Vector3 position)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.position = position;
            return t;
        }

        /// <summary>A placed piece of furniture with one waypoint whose entrance is at x.</summary>
        private FurnitureModel Furniture(string ownedID, float x, int stamina)
        {
            var go = new GameObject(ownedID);
            var fur = go.AddComponent<FurnitureModel>();
            fur.Controller = go.AddComponent<FurnitureController>();
            fur.OwnedID = ownedID;
            // Stamina 20 is the amount a use adds: the first test expects the member's stamina to
            // go from 50 to 70.
            fur.Data = new GameFurnitureData { Resources = new GameFurnitureData.FurnitureResource { Stamina = stamina }, AnimationIdleTime = 3, AnimationFinishTime = 1 };
            // There is one waypoint per piece, with the entrance at z 2 and the start at z 3 on
            // the same x; a member using the piece stands at Start.position.
            fur.WayPoints = new[] { new FurnitureWayPoint
            {
                Entrance = Point("Entrance", go.transform, new Vector3(x, 0f, 2f)),
                Start = Point("Start", go.transform, new Vector3(x, 0f, 3f)),
                AnimType = "IsPcStart",
            } };
            EngineLoop.FillPlaceholders(go);
            // Adding the piece to the model's stamina-furniture list is how these tests offer it
            // to the member.
            _pellano.Model.FurnitureValidStamina.Add(fur);
            return fur;
        }

        /// <summary>The home room as the scene wires it, with one member "A" (stamina 50) in the
        /// lineup; the member template carries all the member's parts on one GameObject.</summary>
        private void Room()
        {
            EngineLoop.Reset();
            // MaxStamina caps stamina at 100, and P101 is the PlayerType given to "A" below.
            SystemStatic.SyncDataWithJson(JObject.Parse("{'General':{'MaxStamina':100,'PlayerRarityClass':{'P101':'Ordinary'}}}"));
            BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().Initialize("clubhouse");
            var user = SelfUserData.GetInstance();
            user.UserPlayerList = new List<SelfUserPlayerData> { new SelfUserPlayerData
            {
                PlayerID = "A", Name = "Ana", PlayerType = "P101", Stamina = 50,
                CurrentAttr = new PlayerAttribute(), MatchStats = new OtherUserPlayerData.MatchPlayerStats(),
                PellaNo = new BasePlayerData.GHPlayerSpriteData { Avatar = new BasePlayerData.GHMeshData(), Costume = new BasePlayerData.GHCostumeData() },
            } };
            user.UserCharData = new SelfUserCharData
            {
                Team = new SelfUserCharData.SelfTeamData { Members = new List<string> { "A" }, SeatLineup = new[] { "A", "", "", "", "" }.Select(id => new ProfileTeamData.TeamSeat { PlayerID = id }).ToList() },
            };

            EngineLoop.FillPlaceholders(new GameObject("MainLoader").AddComponent<MainLoader>().gameObject);
            var root = new GameObject("Home");
            root.AddComponent<AstarPath>();
            _pellano = root.AddComponent<PellanoController>();
            _pellano.Model = root.AddComponent<PellanoModel>();
            // With one member in the lineup and a cap of 1, Start's Single() on PlayersInPellano
            // expects exactly one player.
            _pellano.Model.MaxPlayerInPellano = 1;
            _pellano.Model.CurrentOutsideArea = new GameObject("Outside").AddComponent<PellanoOutAreaModel>();
            // The spawn and the entrance share the point (0, 0, -2), so the member starts at x 0
            // and walks toward furniture at z 2 to 3.
            _pellano.Model.CurrentOutsideArea.SpawnPoint = Point("Spawn", null, new Vector3(0f, 0f, -2f));
            _pellano.Model.CurrentOutsideArea.Entrance = Point("Entrance", null, new Vector3(0f, 0f, -2f));
            var member = _pellano.Member = root.AddComponent<MemberController>();
            member.GHModel = _pellano.Model;
            member.GHController = _pellano;

            // The template stays inactive; Start waits until the spawned member's own object is
            // active.
            var template = new GameObject("Member");
            template.SetActive(false);
            var player = member.Player = template.AddComponent<GHPlayerController>();
            player.Move = template.AddComponent<GHPlayerMoveController>();
            player.Move.AgentAI = template.AddComponent<Pathfinding.RichAI>();
            player.Need = template.AddComponent<GHPlayerNeedsController>();
            player.Viewer = template.AddComponent<GHPlayerViewer>();
            player.Panda = template.AddComponent<Panda.PandaBehaviour>();
            // The chained assignment points all three sub-controllers back at the same
            // GHPlayerController.
            player.Move.Controller = player.Need.Controller = player.Viewer.Controller = player;
            player.GHController = _pellano;
            player.GHModel = _pellano.Model;
            player.Controller = member;
            EngineLoop.FillPlaceholders(root);
            // Runs after the root's fill and relies on it for member.PlayerInfo; five reward slots
            // are made under it, and then that object is filled in turn.
            member.PlayerInfo.PlayerRewards = Enumerable.Range(0, 5).Select(i => Point("Reward", member.PlayerInfo.transform, Vector3.zero).gameObject.AddComponent<GHPlayerReward>()).ToArray();
            EngineLoop.FillPlaceholders(member.PlayerInfo.gameObject);
            EngineLoop.FillPlaceholders(template);
            foreach (var figure in new[] { player.FigureContainer.MaleFigure, player.FigureContainer.FemaleFigure })
            {
                EngineLoop.FillPlaceholders(figure.gameObject);
                figure.Pelvis.gameObject.AddComponent<BoxCollider>();
            }
        }

        /// <summary>Seats the members (InitData's last step), starts the room in play mode, then runs
        /// frames until the member has spawned.</summary>
        private GHPlayerController Start()
        {
            // Seating comes first, then HomeStart, then play mode; the PlayMode driver is added
            // last, so MemberUpdate first runs in play mode.
            _pellano.Member.Initialize();
            _pellano.HomeStart();
            _pellano.PellanoState = EnumPellano.PlayMode;
            _pellano.gameObject.AddComponent<PlayMode>().Member = _pellano.Member;
            // Single() throws unless exactly one member is in the room.
            GHPlayerController member = _pellano.Member.PlayersInPellano.Single();
            Assert.True(EngineLoop.RunUntil(() => member.gameObject.activeSelf, 10f));
            return member;
        }

        [Fact]
        public void AMemberWalksToAFreePieceOfFurnitureUsesItAndGainsStamina()
        {
            Room();
            FurnitureModel taken = Furniture("F1", -3f, 20);
            taken.WayPoints[0].IsFull = true;
            FurnitureModel free = Furniture("F2", 3f, 20);
            GHPlayerController member = Start();

            // F1 at x -3 is full, so F2 at x 3 is the only free piece. The 120 seconds of engine
            // time leave room for the walk.
            Assert.True(EngineLoop.RunUntil(() => member.State == GHPlayerController.GHPlayerState.Interact, 120f));
            Assert.Same(free, member.Move.FurnitureDestination);
            Assert.Equal(free.WayPoints[0].Start.position, member.transform.position);
            // Stamina is still 50 while the member interacts. The gain comes when
            // FurnitureDestination clears: 50 + 20 = 70, and the waypoint is freed.
            Assert.Equal(50, _pellano.Simulation.Player["A"].Stamina);

            Assert.True(EngineLoop.RunUntil(() => member.Move.FurnitureDestination == null, 10f));
            Assert.Equal(70, _pellano.Simulation.Player["A"].Stamina);
            Assert.False(free.WayPoints[0].IsFull);
        }

        [Fact]
        public void AMemberWhoseFurnitureIsTakenAwayGoesBackToChoosing()
        {
            Room();
            FurnitureModel fur = Furniture("F1", 3f, 20);
            GHPlayerController member = Start();
            // Halfway to the furniture's entrance, at x = 3.
            Assert.True(EngineLoop.RunUntil(() => member.Move.WayPoint != null && member.transform.position.x > 1.5f, 120f));

            // The removal frees the waypoint at once: IsFull is checked without running a frame.
            _pellano.Member.NotifyRemoveFurniture("F1");
            Assert.False(fur.WayPoints[0].IsFull);

            // The tree starts over, so the member chooses again (a walk, then the furniture) and uses it.
            Assert.True(EngineLoop.RunUntil(() => _pellano.Simulation.Player["A"].Stamina == 70, 120f));
        }
    }
}
