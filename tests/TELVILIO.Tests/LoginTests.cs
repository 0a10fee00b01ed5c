/*
 * Runs LoginManager through first registration and through a second login after Restart with the
 * stored device credentials. It also covers a changed password, an expired session and maintenance
 * mode. Each test compares the server's Users table with client state in SelfUserData,
 * RequestManager and PlayerPrefs, and refusals are read from the system popup's labels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Login through LoginManager against the game-server stand-in on 127.0.0.1, with the loader
    /// scene (13) built as the game loads it, and frames stepped by the engine stand-in.
    /// </summary>
    public class LoginTests : ServerSession
    {
        [Fact]
        public void NewUserRegistersAndLoadsInitialData()
        {
            Assert.True(Login());

            // A fresh server has no users, so the first login must have created exactly one.
            GameServer.User user = Server.Users.Values.Single();
            SelfUserData self = SelfUserData.GetInstance();
            Assert.Equal(user.UserID, self.UserID);
            Assert.Equal(user.SessKey, RequestManager.GetInstance().SessKey);
            Assert.Equal(user.Details["UserPlayerList"].Count(), self.UserPlayerList.Count);
            Assert.Equal((int)user.Details["UserCharData"]["GCash"], self.UserCharData.GCash);
            Assert.Equal(5, self.UserCharData.Team.GetLineupList().Count);
            Assert.Equal("127.0.0.1", SystemStatic.GetInstance().General.SocketHostUrl);
            Assert.NotNull(MainLoader.Instance.GameServerSocketManager.Match);
            // The user ID is kept in the DeviceAuthGeneral preference, and later logins after
            // Restart read it from there.
            Assert.Contains(user.UserID, PlayerPrefs.GetString("DeviceAuthGeneral"));
        }

        [Fact]
        public void StoredUserLogsInAgain()
        {
            Assert.True(Login());
            GameServer.User user = Server.Users.Values.Single();
            string firstSession = user.SessKey;

            // Restart keeps the stored credentials, so the second login reuses the same account
            // and creates none.
            Restart();
            Assert.True(Login());

            Assert.Single(Server.Users);
            // Each login issues a new session key, and the client must hold the latest one.
            Assert.NotEqual(firstSession, user.SessKey);
            Assert.Equal(user.SessKey, RequestManager.GetInstance().SessKey);
            Assert.Equal(user.UserID, SelfUserData.GetInstance().UserID);
        }

        [Fact]
        public void UnknownPasswordOffersANewAccount()
        {
            Assert.True(Login());
            // Changing the server-side password makes the stored credentials fail on the next
            // login.
            Server.Users.Values.Single().Password = "changed";

            Restart();
            Assert.False(Login());

            Assert.True(Popup().gameObject.activeSelf);
            Assert.StartsWith("Your previous data is not found", Popup().TextLabel.text);
        }

        [Fact]
        public void ExpiredSessionShowsRestart()
        {
            Assert.True(Login());
            Server.ExpireSession(SelfUserData.GetInstance().UserID);

            bool answered = false;
            // This request goes out with an expired session, so its callback must never run.
            InitialDataRequestHandler.GetUserInitialData(() => answered = true);
            // One second of frames is enough for the refusal to show its popup.
            EngineLoop.RunFor(1f);

            Assert.False(answered);
            Assert.Equal("Session Expired", Popup().TextLabel.text);
            Assert.Equal("Restart", Popup().ButtonLabel.text);
        }

        [Fact]
        public void MaintenanceBlocksLogin()
        {
            // Maintenance is on before any login, so no user is created and the request data never
            // becomes ready.
            Server.Maintenance = true;

            Assert.False(Login());

            Assert.Empty(Server.Users);
            Assert.Equal("Game In Maintenance", Popup().TextLabel.text);
            Assert.False(RequestManager.GetInstance().isRequestDataReady());
        }
    }
}
