/*
 * Sends the home requests through PellanoRequestHandler after a login and checks the results in
 * two places: the user's server-side JSON in Details and the client's SelfUserData. Send and
 * Refused adapt a request that takes a completion callback to the ServerSession helpers Answered
 * and AssertRefused. Back-loaded requests have no callback, so those tests step frames until the
 * server data shows the change.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The home jobs (pellano.*) through PellanoRequestHandler as the home screen calls it, against
    /// the game-server stand-in; a refusal shows the client's error popup.
    /// </summary>
    public class HomeActionsTests : ServerSession
    {
        public HomeActionsTests()
        {
            // xUnit builds a new instance for each test, so every test starts from its own fresh
            // login.
            Assert.True(Login());
        }

        /// <summary>
        /// This is the server's copy of the user's character, not the client's.
        /// </summary>
        private JObject ServerChar { get { return (JObject)Details["UserCharData"]; } }
        private SelfUserData Self { get { return SelfUserData.GetInstance(); } }

        private static void Send(Action<EventDelegate.Callback> request)
        {
            // The request's completion callback is wired to done, which tells Answered that a
            // reply arrived.
            Assert.True(Answered(done => request(() => done())));
        }

        private static void Refused(Action<EventDelegate.Callback> request)
        {
            AssertRefused(done => request(() => done()));
        }

        /// <summary>Runs frames until the server has applied a back-loaded request, read under its
        /// lock, as the server's thread writes it.</summary>
        private void RunBackLoaded(Func<bool> applied)
        {
            Assert.True(EngineLoop.RunUntil(() => { lock (Server.Lock) { return applied(); } }, 20f));
        }

        [Fact]
        public void ClaimedPendingExpRaisesTheMember()
        {
            // Pending exp is set only on the server's copy. The expected result comes from a deep
            // clone of the client's player run through ModifyExp(0), so the live client data stays
            // untouched until the claim.
            Details["UserPlayerList"][0]["PendingExp"] = 500;
            SelfUserPlayerData expected = Self.GetPlayer("ply0001").DeepClone();
            expected.PendingExp = 500;
            expected.ModifyExp(0);

            Send(done => PellanoRequestHandler.SendPellanoClaimPendingExp(new System.Collections.Generic.List<string> { "ply0001" }, done));

            SelfUserPlayerData member = Self.GetPlayer("ply0001");
            Assert.Equal(4, member.Level);
            // The client's own level-up math on the clone must match what the claim reply
            // produced.
            Assert.Equal(expected.Exp, member.Exp);
            Assert.Equal(0, member.PendingExp);
            Assert.Equal(expected.Potential.RandCount, member.Potential.RandCount);
            Assert.All(ConstAttribute.AttributeTypeList, key => Assert.Equal(expected.CurrentAttr[key], member.CurrentAttr[key]));
            // The claim also fills HomeAdditionalInfo's level-up list.
            Assert.NotNull(HomeAdditionalInfo.GetInstance().LevelUpPlayerList);
        }

        [Fact]
        public void BackLoadedSimulationReachesTheServer()
        {
            // This is the baseline, taken before the simulation adds 30.
            int gcash = (int)ServerChar["GCash"];
            var simulation = new PellanoRequestHandler.PellanoSimulationActionData();
            simulation.Chara.GCash = 30;
            // The second member gets -5 stamina and 40 pending exp, so the expected 95 means it
            // started at 100.
            simulation.Player["ply0002"] = new PellanoRequestHandler.PellanoPlayerActionData(-5, 40);

            // Nothing signals completion here, so the test waits on the server's GCash instead.
            PellanoRequestHandler.AddBackLoading(simulation);

            RunBackLoaded(() => (int)ServerChar["GCash"] == gcash + 30);
            lock (Server.Lock)
            {
                Assert.Equal(95, (int)Details["UserPlayerList"][1]["Stamina"]);
                Assert.Equal(40, (int)Details["UserPlayerList"][1]["PendingExp"]);
            }
        }

        [Fact]
        public void OfflineStaminaIsRecovered()
        {
            Details["UserPlayerList"][2]["Stamina"] = 50;

            // A time one hour before the server's clock gives 3600 seconds of offline recovery.
            PellanoRequestHandler.RecoverStamina(GameServer.Server.Now() - 3600);

            RunBackLoaded(() => (int)Details["UserPlayerList"][2]["Stamina"] == 70); // 3600 s / StaminaTime 180
        }

        [Fact]
        public void ReadNewsIsDropped()
        {
            PellanoRequestHandler.SendNewsRead("NEWS0001");

            // The wait ends only when UserNews is empty, so NEWS0001 must be the new user's only
            // entry.
            RunBackLoaded(() => !Details["UserNews"].Any());
        }
    }
}
