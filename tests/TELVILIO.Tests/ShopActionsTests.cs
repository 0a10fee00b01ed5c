using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Scout, tactic and member actions through the game's request handlers, as
    /// the screens call them, against the game-server stand-in on 127.0.0.1.
    /// </summary>
    public class ShopActionsTests : ServerSession
    {
        private JObject Details
        {
            get { return Server.Users.Values.Single().Details; }
        }

        private static SelfUserData Self
        {
            get { return SelfUserData.GetInstance(); }
        }

        [Fact]
        public void ScoutGivesAPlayerFromThePool()
        {
            Assert.True(Login());
            List<SelfUserPlayerData> drawn = null;

            Assert.True(Answered(done => GachaRequestHandler.SendShopGachaRequest("LocalSingle", false, list => { drawn = list; done(); })));

            SelfUserPlayerData player = drawn.Single();
            Assert.Contains((string)player.Name, new[] { "Budi", "Sari" });
            Assert.Equal(5000 - 1000, (int)Details["UserCharData"]["GCash"]);
            Assert.Contains(player.PlayerID, Details["UserCharData"]["TeamData"]["Members"].Values<string>());
            Assert.Equal(7, Details["UserPlayerList"].Count());
            AssertRefused(done => GachaRequestHandler.SendTicketGachaRequest("TKT0001", list => done()));
        }

        [Fact]
        public void TrainingRaisesAMember()
        {
            Server.Data.Content["NewUser"]["UserPlayerList"][0]["Exp"] = 80;
            Assert.True(Login());

            Assert.True(Answered(done => TrainingRequestHandler.TrainPlayer("ply0001", new List<string> { null, "ply0006", null, null }, c => done())));
            SelfUserPlayerData player = Self.GetPlayer("ply0001");
            player.ModifyExp(50);

            JObject trained = (JObject)Details["UserPlayerList"][0];
            Assert.Equal(2, (int)trained["Level"]);
            Assert.True(JToken.DeepEquals(JObject.FromObject(player.CurrentAttr), trained["CurrentAttr"]));
            Assert.True(player.CurrentAttr.GetOverall() > 171);
            Assert.Equal(200 - 50, (int)Details["UserCharData"]["BCoins"]);
            Assert.Equal(5, Details["UserPlayerList"].Count());
        }

        [Fact]
        public void CardLevelsUp()
        {
            Server.Data.Content["NewUser"]["UserInventory"]["CardList"]["T000002"]["Amount"] = 3;
            Assert.True(Login());

            Assert.True(Answered(done => TacticRequestHandler.SendTacticCardLevelUpRequest("T000002", () => done())));

            BaseUserCards card = Self.UserInventory.CardList["T000002"];
            Assert.Equal(2, card.Level);
            Assert.Equal(1, card.Amount);
            Assert.Equal(200 - 20, Self.UserCharData.BCoins);
            AssertRefused(done => TacticRequestHandler.SendTacticCardLevelUpRequest("T000002", () => done()));
        }

        [Fact]
        public void RevealingPotentialShowsOneAttribute()
        {
            Assert.True(Login());

            Assert.True(Answered(done => PlayerRequestHandler.UnlockRandomPotential("ply0001", () => done())));

            string revealed = Self.GetPlayer("ply0001").Potential.Revealed.Single();
            Assert.Contains(revealed, ConstAttribute.AttributeTypeList);
            Assert.Equal(200 - 50, Self.UserCharData.BCoins);
            Assert.Equal(revealed, (string)Details["UserPlayerList"][0]["Potential"]["Revealed"].Single());
            AssertRefused(done => PlayerRequestHandler.UnlockRandomPotential("ply0001", () => done()));
        }
    }
}
