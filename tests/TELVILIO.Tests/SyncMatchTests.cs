using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using GameServer.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Synced ranked matches: the logged-in game (its socket manager pointed at the socket stand-ins on
    /// free ports, started as the server program starts them) and a second client, another user of
    /// the server, made of the game's two socket controllers, in one process.
    /// </summary>
    public class SyncMatchTests : ServerSession
    {
        private const string OtherUser = "essOther0000000000000001";
        private readonly SyncRooms _rooms = new SyncRooms();
        private readonly MatchmakingServer _matchmaking;
        private readonly MatchServer _match;
        private readonly MatchmakingSocketController _otherMatchmaking;
        private readonly MatchSocketController _otherMatch;

        public SyncMatchTests()
        {
            GameServer.MatchActions.UseSyncRooms(Server, _rooms);
            _matchmaking = new MatchmakingServer(_rooms, 0.3f) { Log = s => { } };
            _matchmaking.Start(0);
            _match = new MatchServer(_rooms, room => GameServer.MatchActions.CreateSyncMatchData(Server, room)) { Log = s => { } };
            _match.Start(0);
            GameServer.User other = new GameServer.User { UserID = OtherUser };
            other.Details = Server.Data.NewUserDetails(OtherUser, GameServer.Server.Now());
            Server.Users[OtherUser] = other;
            Assert.True(Login());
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
            _otherMatchmaking.SendFindRankedMatchRequest(new MatchmakingRankedData(OtherUser, 1000, 1), result => assigned = result);
            Assert.True(Run(() => assigned != null, 5f));
            _otherMatchmaking.Disconnect(null);
            _otherMatch.Connect(ok => Assert.True(ok));
            _otherMatch.SendJoinRoomRequest(OtherUser, assigned.RoomID, new MatchSyncStartData(ConstClientRequest.MatchRanked), data => other = data);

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

            // The server's MatchData: the room's first player at home, each with their own lineup.
            SyncRoom room = _rooms.Find(UtilSync.GetMatchRoomID());
            Assert.Equal(room.MatchID, started.MatchID);
            Assert.Equal(room.Players[0].UserID, started.UserData.Home.CharData.UserID);
            Assert.Equal(room.Players[1].UserID, started.UserData.Away.CharData.UserID);
            Assert.Contains(OtherUser, new[] { started.UserData.Home.CharData.UserID, started.UserData.Away.CharData.UserID });
            Assert.Equal(started.RoundCount + 1, started.RandomSeeds.Length);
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
