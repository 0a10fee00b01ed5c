using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Shop and warehouse actions through the game's request handlers, as the screens call them,
    /// against the game-server stand-in on 127.0.0.1.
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
        public void NotEnoughCurrencyIsRefused()
        {
            Assert.True(Login());

            AssertRefused(done => PopupRequestHandler.SendPopupBuyWeaponRequest("PRG0002", 12, PopupRequestHandler.BuyMethodBCoins, w => done()));

            Assert.Equal(200, (int)Details["UserCharData"]["BCoins"]);
            Assert.Equal(12, Details["UserInventory"]["WeaponList"].Count());
        }

        [Fact]
        public void RealMoneyBundleIsRefused()
        {
            Assert.True(Login());

            AssertRefused(done => ShopRequestHandler.BuyBundle("BDL0002", c => done()));

            Assert.Equal(100, (int)Details["UserCharData"]["Gems"]);
        }

        [Fact]
        public void DealIsBoughtOnce()
        {
            Assert.True(Login());
            ClaimReturn claim = null;

            Assert.True(Answered(done => ShopRequestHandler.BuyDeals("DLA0001", c => { claim = c; done(); })));
            string gid = claim.NewWeapon.Keys.Single();
            Self.UserCharData.ModifyPrice(CollectionDeals.GetInstance().GetData("DLA0001").Price);
            Self.ClaimRewardSingle(CollectionDeals.GetInstance().GetData("DLA0001").GetContent(), claim);

            Assert.Equal("PRG0002", Self.UserInventory.WeaponList[gid].WeaponID);
            Assert.Equal(Self.UserCharData.BCoins, (int)Details["UserCharData"]["BCoins"]);
            AssertRefused(done => ShopRequestHandler.BuyDeals("DLA0001", c => done()));
        }

        [Fact]
        public void SellingAWeaponPaysItsPrice()
        {
            Assert.True(Login());
            int before = Self.UserCharData.BCoins;

            Assert.True(Answered(done => PopupRequestHandler.SendPopupSellWeaponRequest("wpn0001", (name, durability, price) => done())));

            // PRG0001: 100 BCoins x BCoinsSellMultiplier 0.1 x durability 10.
            Assert.Equal(before + 100, Self.UserCharData.BCoins);
            Assert.False(Self.UserInventory.WeaponList.ContainsKey("wpn0001"));
            Assert.Equal(string.Empty, Self.UserCharData.Team.SeatLineup[0].Weapon[0]);
            Assert.Null(Details["UserInventory"]["WeaponList"]["wpn0001"]);
            Assert.Equal(string.Empty, (string)Details["UserCharData"]["TeamData"]["SeatLineup"][0]["Weapon"][0]);
        }
    }
}
