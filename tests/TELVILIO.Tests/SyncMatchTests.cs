using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServer.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Ranked matches over the socket stand-ins (on free ports, started as the server program starts
    /// them; the game's socket manager pointed at them): the game, logged in on a bare screen or
    /// started to home where the user plays ranked, and a second client, another user of the
    /// server, made of the game's two socket controllers, in one process.
    /// </summary>
    public class SyncMatchTests : ServerSession
    {
        private const string OtherUser = "essOther0000000000000001";
        private readonly SyncRooms _rooms = new SyncRooms();
        private readonly MatchmakingServer _matchmaking;
        private readonly MatchServer _match;
        private readonly MatchmakingSocketController _otherMatchmaking;
        private readonly MatchSocketController _otherMatch;
        /// <summary>The last round the second client started and ended.</summary>
        private int _otherStarted = -1, _otherEnded = -1;

        public SyncMatchTests()
        {
            GameServer.MatchActions.UseSyncRooms(Server, _rooms);
            _matchmaking = new MatchmakingServer(_rooms, 1f) { Log = s => { } };
            _matchmaking.Start(0);
            _match = new MatchServer(_rooms, room => GameServer.MatchActions.CreateSyncMatchData(Server, room)) { Log = s => { } };
            _match.Start(0);
            GameServer.User other = new GameServer.User { UserID = OtherUser };
            other.Details = Server.Data.NewUserDetails(OtherUser, GameServer.Server.Now());
            Server.Users[OtherUser] = other;
            _otherMatchmaking = new MatchmakingSocketController("127.0.0.1", _matchmaking.Port);
            _otherMatch = new MatchSocketController("127.0.0.1", _match.Port);
        }

        /// <summary>The game logged in on a bare screen (its coroutines run the sockets' resends).</summary>
        private void LoggedIn()
        {
            Assert.True(Login());
            EngineLoop.RegisterScene(2, "home", () => new GameObject("Home").AddComponent<Screen>());
            SceneManager.LoadSceneAsync(2, LoadSceneMode.Additive);
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() != null, 1f));
            UseSocketServers();
        }

        /// <summary>The game started to home, where the user taps the ranked play button, the
        /// ranked popup's play and the team setup's battle button. Ranked matches of three rounds.</summary>
        private void PlayRanked()
        {
            Server.Data.Content["RankedPlay"]["RoundCount"] = 3;
            StartAtHome();
            HomeScreen home = ChangeTo<HomeScreen>(() => { });
            UseSocketServers();
            home.RankPlayClicked();
            Tap(Field<ButtonTELVILIO>(Shown<PopupRankedPlay>(), "_buttonPlay"));
            PopupTeamSetup setup = Shown<PopupTeamSetup>();
            Assert.True(setup.BattleButton.isEnabled);
            Press(setup.BattleButton);
        }

        /// <summary>The game names fixed ports; its manager gets controllers for the stand-ins' free ports.</summary>
        private void UseSocketServers()
        {
            GameServerSocketManager manager = MainLoader.Instance.GameServerSocketManager;
            SetSocket(manager, "Matchmaking", ConstSync.ServerMatchmaking, new MatchmakingSocketController("127.0.0.1", _matchmaking.Port));
            SetSocket(manager, "Match", ConstSync.ServerMatch, new MatchSocketController("127.0.0.1", _match.Port));
        }

        public override void Dispose()
        {
            MatchRoomManager.DebugEndMatch();
            UtilSync.DisconnectAll();
            _otherMatch.Disconnect(null);
            _otherMatchmaking.Disconnect(null);
            _matchmaking.Stop();
            _match.Stop();
            base.Dispose();
        }

        private class Screen : BaseScreen
        {
        }

        private static void SetSocket(GameServerSocketManager manager, string property, int index, SocketController socket)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(GameServerSocketManager).GetProperty(property).SetValue(manager, socket);
            ((SocketController[])typeof(GameServerSocketManager).GetField("_socketControllers", flags).GetValue(manager))[index] = socket;
            ((Dictionary<int, SocketController>)typeof(GameServerSocketManager).GetField("_sockets", flags).GetValue(manager))[index] = socket;
        }

        /// <summary>Steps frames, each after a millisecond of real time so that replies from the socket threads
        /// come in, and pumps the second client's sockets as its own manager would.</summary>
        private bool Run(Func<bool> done, float seconds)
        {
            return EngineLoop.RunUntil(() =>
            {
                Thread.Sleep(1);
                _otherMatchmaking.Update();
                _otherMatch.Update();
                return done();
            }, seconds);
        }

        /// <summary>The game's matchmaking handler (as RankedSyncRoomManager uses it) and the second
        /// client look for a ranked match at once; returns the MatchData the game started with.</summary>
        private MatchData StartBoth(out SyncRoomHandler handler)
        {
            LoggedIn();
            MatchData started = null;
            string failed = null;
            SyncRoomMatchmakingRankedHandler matchmaking = new SyncRoomMatchmakingRankedHandler();
            matchmaking.CreateMatch(null, data => started = data, reason => failed = reason, () => { }, () => failed = "bot");
            handler = matchmaking;
            Func<MatchData> other = OtherJoins();

            Assert.True(Run(() => (started != null && other() != null) || failed != null, 10f));
            Assert.Null(failed);
            Assert.Equal(started.MatchID, other().MatchID);
            return started;
        }

        /// <summary>The second client looks for a ranked match and joins the room it is given; its
        /// MatchData once the match starts.</summary>
        private Func<MatchData> OtherJoins()
        {
            MatchData other = null;
            MatchmakingResultData assigned = null;
            _otherMatchmaking.Connect(ok => Assert.True(ok));
            _otherMatchmaking.SendFindRankedMatchRequest(new MatchmakingRankedData(OtherUser, 1000, 1), result => assigned = result);
            Assert.True(Run(() => assigned != null, 5f));
            _otherMatchmaking.Disconnect(null);
            _otherMatch.Connect(ok => Assert.True(ok));
            _otherMatch.SendJoinRoomRequest(OtherUser, assigned.RoomID, new MatchSyncStartData(ConstClientRequest.MatchRanked), data => other = data);
            return () => other;
        }

        /// <summary>The second client plays along: it starts and ends each round as the game does
        /// (both wait at each of these barriers).</summary>
        private bool PlayAlong()
        {
            MatchScreen screen = MatchScreen.GetInstance();
            if (screen != null && screen.Stats != null)
            {
                int round = screen.Stats.Round;
                if (screen.Match.State == MatchController.GameState.RoundStart && _otherStarted < round)
                {
                    _otherStarted = round;
                    _otherMatch.SendStartRoundRequest();
                }
                if (screen.Match.State == MatchController.GameState.Ended && _otherEnded < round)
                {
                    _otherEnded = round;
                    _otherMatch.SendEndRoundRequest();
                }
            }
            return BaseScreen.GetBaseInstance() is ResultScreen;
        }

        /// <summary>The server and the client agree on the ranked result of the user's one match:
        /// played, won or lost as the match screen's score says, its MMR and GCash (a loss at the
        /// lowest ranks costs no MMR), chest bars and the match in the history.</summary>
        private void AssertRankedResult()
        {
            DataMatchStat stat = DataMatchStat.GetInstance();
            bool won = stat.Score[stat.PlayerIndex] > stat.Score[stat.OpponentIndex];
            SelfUserCharData self = SelfUserData.GetInstance().UserCharData;
            JObject charData = (JObject)Server.Users[self.UserID].Details["UserCharData"];
            Assert.Equal(1, (int)charData["TeamData"]["TotalPlay"]);
            Assert.Equal(won ? 1 : 0, (int)charData["TeamData"]["Win"]);
            Assert.Equal(won ? 25 : 0, (int)charData["MMRData"]["Value"]);
            Assert.Equal(won ? 25 : 0, self.MMRData.Value);
            Assert.Equal(5000 + (won ? 200 : 50), (int)charData["GCash"]);
            Assert.Equal(5000 + (won ? 200 : 50), self.GCash);
            // The Win chest gains a bar for a win, the Play chest one for the match.
            JArray chests = (JArray)Server.Users[self.UserID].Details["UserInventory"]["RankedChest"];
            Assert.Equal(new[] { won ? 1 : 0, 1 }, chests.Select(c => (int)c["BarCount"]));
            Assert.Equal(new[] { won ? 1 : 0, 1 }, SelfUserData.GetInstance().UserInventory.RankedChest.Select(c => c.BarCount));
            Assert.Equal(stat.TeamList[stat.OpponentIndex].UserID, self.MatchHistory.Last().OppID);
        }

        [Fact]
        public void TwoPlayersPlayARankedMatchToItsResult()
        {
            PlayRanked();
            Func<MatchData> other = OtherJoins();
            Assert.True(Run(() => MatchScreen.GetInstance() != null && MatchScreen.GetInstance().Stats != null, 10f));
            Assert.True(UtilSync.IsSyncMatch);

            Assert.True(Run(PlayAlong, 300f));
            // Both played the room's match, the game on the side the server gave it; the result the
            // game sent with its match's end reached the server.
            DataMatchStat stat = DataMatchStat.GetInstance();
            string self = SelfUserData.GetInstance().UserID;
            Assert.Equal(other().MatchID, stat.MatchID);
            Assert.Equal(new[] { self, OtherUser }.OrderBy(u => u), new[] { other().UserData.Home.CharData.UserID, other().UserData.Away.CharData.UserID }.OrderBy(u => u));
            Assert.Equal(other().UserData.Away.CharData.UserID == self, stat.IsPlayerOpponent);
            AssertRankedResult();
        }

        [Fact]
        public void RoundsWaitForBothPlayersPingsAndEmotesGetThroughAndTheEndIsRecorded()
        {
            SyncRoomHandler handler;
            MatchData started = StartBoth(out handler);

            bool mine = false, theirs = false;
            UtilSync.StartRound();
            MainLoader.StartSystemCoroutine(UtilSync.WaitForStartRound(() => mine = true));
            Assert.False(Run(() => mine, 1f));
            _otherMatch.SendStartRoundRequest();
            MainLoader.StartSystemCoroutine(_otherMatch.WaitForRoundStarted(() => theirs = true));
            Assert.True(Run(() => mine && theirs, 2f));

            bool? pinged = null;
            int emote = -1;
            UtilSync.SetPingReceivedCallback((ok, data) => pinged = ok);
            UtilSync.StartPing();
            _otherMatch.OnOpponentEmoteReceived = id => emote = id;
            UtilSync.ShowEmote(EnumEmote.Emote3);
            Assert.True(Run(() => pinged != null && emote != -1, 4f));
            Assert.True(pinged.Value);
            Assert.Equal((int)EnumEmote.Emote3, emote);

            bool ended = false;
            handler.EndMatch(new MatchRoomManager.MatchFinalizeData { MatchID = started.MatchID }, () => ended = true);
            Assert.True(Run(() => ended, 2f));
            SyncResult result = _rooms.TakeResult(started.MatchID, SelfUserData.GetInstance().UserID);
            Assert.Equal(started.MatchID, (string)result.FinalizeData["MatchID"]);
        }

        [Fact]
        public void LoneClientIsPairedWithABotAndPlaysItToTheResult()
        {
            PlayRanked();
            Assert.True(Run(() => MatchScreen.GetInstance() != null && MatchScreen.GetInstance().Stats != null, 30f));
            Assert.False(UtilSync.IsSyncMatch);
            Assert.Equal(MatchRoomManager.MatchType.Ranked, DataMatchStat.GetInstance().GetMatchType());

            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is ResultScreen, 300f));
            AssertRankedResult();
        }

        [Fact]
        public void DroppedClientResumesItsRoom()
        {
            SyncRoomHandler handler;
            MatchData started = StartBoth(out handler);
            string roomID = UtilSync.GetMatchRoomID();

            // The connection drops mid-match: as MatchScreen does, the room is kept to resume.
            BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().MatchSyncSession.SaveMatch(roomID);
            UtilSync.Disconnect(ConstSync.ServerMatch);
            // The opponent plays on: its round does not wait for the dropped player.
            bool theirs = false;
            _otherMatch.SendStartRoundRequest();
            MainLoader.StartSystemCoroutine(_otherMatch.WaitForRoundStarted(() => theirs = true));
            Assert.True(Run(() => theirs, 2f));

            MatchData resumed = null;
            string failed = null;
            new SyncRoomResumeHandler().CreateMatch(null, data => resumed = data, reason => failed = reason);
            Assert.True(Run(() => resumed != null || failed != null, 5f));
            Assert.Null(failed);
            Assert.Equal(started.MatchID, resumed.MatchID);
            Assert.Equal(roomID, UtilSync.GetMatchRoomID());
            Assert.Equal(EnumMatchSyncState.ROUND_STARTED, UtilSync.GetMatchReconnectState());
        }
    }
}
