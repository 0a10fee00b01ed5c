using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
    /// Synced ranked matches: the logged-in game (its socket manager pointed at the socket stand-ins on
    /// free ports) and a second client made of the game's two socket controllers, in one process.
    /// </summary>
    public class SyncMatchTests : IDisposable
    {
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "telvilio-sync-" + Guid.NewGuid().ToString("N") + ".json");
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly SyncRooms _rooms = new SyncRooms();
        private readonly MatchmakingServer _matchmaking;
        private readonly MatchServer _match;
        private readonly MatchmakingSocketController _otherMatchmaking;
        private readonly MatchSocketController _otherMatch;

        public SyncMatchTests()
        {
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _prefs);
            _server.Log = s => { };
            _server.Start(FreePort());
            Environment.SetEnvironmentVariable("TELVILIO_SERVER_URL", "http://127.0.0.1:" + _server.Port + "/");
            _matchmaking = new MatchmakingServer(_rooms, 0.3f) { Log = s => { } };
            _matchmaking.Start(0);
            _match = new MatchServer(_rooms, room => new JObject { { "MatchID", "match-" + room.RoomID }, { "Map", "de_test" } }) { Log = s => { } };
            _match.Start(0);

            EngineLoop.Reset();
            UtilGeneral.DestroyInstance();
            RequestManager.GetInstance().Reset();
            RequestManager.GetInstance().SetUserSession(null, null);
            EngineLoop.RegisterScene(13, "loader", () => new GameObject("MainLoader").AddComponent<MainLoader>());
            MainLoader.SpawnLoader(null);
            Assert.True(EngineLoop.RunUntil(MainLoader.IsReady, 5f));
            bool loggedIn = false;
            LoginManager.DoLoginSequence(() => loggedIn = true);
            Assert.True(EngineLoop.RunUntil(() => loggedIn, 20f));
            // The screen the match is started from (its coroutines run the sockets' resends).
            EngineLoop.RegisterScene(2, "home", () => new GameObject("Home").AddComponent<Screen>());
            SceneManager.LoadSceneAsync(2, LoadSceneMode.Additive);
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() != null, 1f));

            // The game names fixed ports; its manager gets controllers for the stand-ins' free ports.
            GameServerSocketManager manager = MainLoader.Instance.GameServerSocketManager;
            SetSocket(manager, "Matchmaking", ConstSync.ServerMatchmaking, new MatchmakingSocketController("127.0.0.1", _matchmaking.Port));
            SetSocket(manager, "Match", ConstSync.ServerMatch, new MatchSocketController("127.0.0.1", _match.Port));
            _otherMatchmaking = new MatchmakingSocketController("127.0.0.1", _matchmaking.Port);
            _otherMatch = new MatchSocketController("127.0.0.1", _match.Port);
        }

        public void Dispose()
        {
            MatchRoomManager.DebugEndMatch();
            UtilSync.DisconnectAll();
            _otherMatch.Disconnect(null);
            _otherMatchmaking.Disconnect(null);
            _matchmaking.Stop();
            _match.Stop();
            _server.Stop();
            File.Delete(_prefs);
        }

        private class Screen : BaseScreen
        {
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void SetSocket(GameServerSocketManager manager, string property, int index, SocketController socket)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(GameServerSocketManager).GetProperty(property).SetValue(manager, socket);
            ((SocketController[])typeof(GameServerSocketManager).GetField("_socketControllers", flags).GetValue(manager))[index] = socket;
            ((Dictionary<int, SocketController>)typeof(GameServerSocketManager).GetField("_sockets", flags).GetValue(manager))[index] = socket;
        }

        /// <summary>Steps frames, each after 4 ms of real time so that replies from the socket threads
        /// come in, and pumps the second client's sockets as its own manager would.</summary>
        private bool Run(Func<bool> done, float seconds)
        {
            return EngineLoop.RunUntil(() =>
            {
                Thread.Sleep(4);
                _otherMatchmaking.Update();
                _otherMatch.Update();
                return done();
            }, seconds);
        }

        /// <summary>The game's matchmaking handler (as RankedSyncRoomManager uses it) and the second
        /// client look for a ranked match at once; returns the MatchData the game started with.</summary>
        private MatchData StartBoth(out SyncRoomHandler handler)
        {
            MatchData started = null, other = null;
            string failed = null;
            SyncRoomMatchmakingRankedHandler matchmaking = new SyncRoomMatchmakingRankedHandler();
            matchmaking.CreateMatch(null, data => started = data, reason => failed = reason, () => { }, () => failed = "bot");
            handler = matchmaking;

            MatchmakingResultData assigned = null;
            _otherMatchmaking.Connect(ok => Assert.True(ok));
            _otherMatchmaking.SendFindRankedMatchRequest(new MatchmakingRankedData("other-user", 1000, 1), result => assigned = result);
            Assert.True(Run(() => assigned != null, 5f));
            _otherMatchmaking.Disconnect(null);
            _otherMatch.Connect(ok => Assert.True(ok));
            _otherMatch.SendJoinRoomRequest("other-user", assigned.RoomID, new MatchSyncStartData(ConstClientRequest.MatchRanked), data => other = data);

            Assert.True(Run(() => (started != null && other != null) || failed != null, 10f));
            Assert.Null(failed);
            Assert.Equal(started.MatchID, other.MatchID);
            return started;
        }

        [Fact]
        public void TwoClientsFindEachOtherAndStartTheMatch()
        {
            SyncRoomHandler handler;
            MatchData started = StartBoth(out handler);

            SyncRoom room = _rooms.Find(UtilSync.GetMatchRoomID());
            Assert.Equal("match-" + room.RoomID, started.MatchID);
            Assert.NotNull(room.Player(SelfUserData.GetInstance().UserID));
            Assert.NotNull(room.Player("other-user"));
            Assert.True(UtilSync.IsSyncMatch);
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
        public void LoneClientIsPairedWithABotAndPlaysABotMatch()
        {
            bool created = false, started = false, failed = false;
            MatchRoomManager.StartRankedMatch(() => created = true, () => started = true, () => failed = true);

            Assert.True(Run(() => started || failed, 10f));
            Assert.True(created);
            Assert.False(failed);
            Assert.False(UtilSync.IsSyncMatch);
            Assert.NotNull(DataMatchStat.GetInstance());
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
