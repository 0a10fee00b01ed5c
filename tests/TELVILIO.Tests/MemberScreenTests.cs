/*
 * Drives the member screen the way a user would, and checks that the client's SelfUserData and the
 * server's stored user agree after each action. Tests that seed unusual data edit the server's
 * NewUser template first, then start the game or open the screen. Most tests reach the screen
 * through OpenMembers, which reloads home from scene 0. The helpers find list rows by their shown
 * name label. Profile opens a member's popup from the list, and Dismiss runs the whole three-popup
 * dismissal.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The member screen (HomeScreen.ChangeScreenMemberList) as a user taps through it from the
    /// start: the list, the drill, dismissal and a member's profile, against the game-server stand-in.
    /// </summary>
    public class MemberScreenTests : ServerSession
    {
        /// <summary>
        /// This is a property, not a field, so each read calls GetInstance() and sees the instance
        /// current at that moment, including after a fresh start.
        /// </summary>
        private static SelfUserData Self { get { return SelfUserData.GetInstance(); } }

        private static MemberListScreen OpenMembers()
        {
            // This goes through Home(), which resets the engine loop and loads scene 0, so each
            // call builds a new home rather than reusing the one already shown.
            return Open<MemberListScreen>(home => home.ChangeScreenMemberList());
        }

        private static List<T> Items<T>(ContainerMemberList list) where T : BlockMemberItem
        {
            // Unity's GetComponentsInChildren skips inactive objects by default, so rows hidden by
            // a filter are not counted.
            return list.Container.GetComponentsInChildren<T>().ToList();
        }

        private static PopupProfileController Profile(MemberListScreen screen, string name)
        {
            // Single throws if no shown row, or more than one, carries the name. Shown then waits
            // up to 10 seconds for the profile popup.
            Press(Items<BlockMemberListItem>(screen.MemberListContainer).Single(i => i.Name.text == name).Frame.Button);
            return Shown<PopupProfileController>();
        }

        /// <summary>Dismisses the named member from the list, confirmed, and taps the result away.</summary>
        private static void Dismiss(MemberListScreen screen, string name)
        {
            Press(Items<BlockMemberListItem>(screen.MemberListContainer).Single(i => i.Name.text == name).DismissButton);
            Press(Shown<PopupDismiss>().DismissButton);
            PopupDismiss complete = null;
            // The confirm step and the result both use a PopupDismiss, so this keeps polling until
            // one is found whose OK button is active. The lambda assigns complete so the next line
            // can press that same instance.
            Assert.True(EngineLoop.RunUntil(() => (complete = ShownNow<PopupDismiss>()) != null && complete.OkButton.gameObject.activeSelf, 5f));
            Press(complete.OkButton);
        }

        private JToken ServerPlayer(string id)
        {
            // Single throws if the id is absent, so a member who was removed fails here rather
            // than yielding null.
            return Details["UserPlayerList"].Single(p => (string)p["PlayerID"] == id);
        }

        [Fact]
        public void PendingExpLevelsAMemberUpInTheHomeChain()
        {
            // Ardi is back with 500 Exp pending: home claims it, and the skill-up popup steps
            // through the three levels gained, the first raising three attributes.
            Server.Data.Content["NewUser"]["UserPlayerList"][0]["PendingExp"] = 500;
            // The PendingExp edit has to come before the game starts, because the home chain that
            // claims it runs during StartOnTheDay.
            StartOnTheDay();
            PopupSkillUp skillUp = Shown<PopupSkillUp>();
            Assert.Equal("Ardi", skillUp.PlayerName.text);
            // The first level's popup has exactly three active attribute rows.
            Assert.Equal(3, skillUp.AttrUI.Count(row => row.gameObject.activeSelf));
            foreach (string label in new[] { "CONTINUE", "CONTINUE", "OK" })
            {
                // Each step gets five seconds of frames before its label is read: CONTINUE for the
                // first two levels, OK on the last.
                EngineLoop.RunFor(5f);
                Assert.Equal(label, skillUp.ButtonLabel.text);
                Press(skillUp.ButtonOK);
            }

            // This waits for home's blocking to end, so the claimed level has been applied before
            // the checks.
            Assert.True(EngineLoop.RunUntil(() => !HomeScreen.GetInstance().BlockingManager.IsBlocking, 10f));
            // Three levels gained end at level 4, and the client and server have to match.
            Assert.Equal(4, Self.GetPlayer("ply0001").Level);
            Assert.Equal(4, (int)ServerPlayer("ply0001")["Level"]);
        }

        [Fact]
        public void TheListSortsFiltersAndOpensAMembersProfile()
        {
            MemberListScreen screen = OpenMembers();
            List<BlockMemberListItem> items = Items<BlockMemberListItem>(screen.MemberListContainer);
            // The list opens sorted by name, ascending.
            Assert.Equal(Self.UserPlayerList.Select(p => p.Name).OrderBy(n => n), items.Select(i => i.Name.text));

            Press(screen.ButtonSortOVR);
            // The first OVR tap sorts by overall, highest first. The second tap reverses the order
            // to lowest first.
            Assert.Equal(Self.UserPlayerList.OrderByDescending(p => p.CurrentAttr.GetOverall()).Select(p => p.Name), Items<BlockMemberListItem>(screen.MemberListContainer).Select(i => i.Name.text));
            Press(screen.ButtonSortOVR);
            Assert.Equal(Self.UserPlayerList.OrderBy(p => p.CurrentAttr.GetOverall()).Select(p => p.Name), Items<BlockMemberListItem>(screen.MemberListContainer).Select(i => i.Name.text));

            // No gold member: the list is empty and says so.
            Press(screen.ButtonFilterGold);
            Assert.Empty(Items<BlockMemberListItem>(screen.MemberListContainer));
            Assert.True(screen.MemberListContainer.EmptyLabel.activeSelf);
            // Bronze leaves only Sven.
            Press(screen.ButtonFilterBronze);
            Assert.Equal(new[] { "Sven" }, Items<BlockMemberListItem>(screen.MemberListContainer).Select(i => i.Name.text));
            // This resets to All, so the profile is opened from the full list.
            Press(screen.ButtonFilterAll);

            PopupProfileController profile = Profile(screen, "Sven");
            Assert.Equal("Sven", profile.Profile.Name.text);
            Assert.True(profile.Profile.DismissButton.gameObject.activeSelf);
        }

        [Fact]
        public void AMemberIsTrainedWithAnotherSacrificed()
        {
            MemberListScreen screen = OpenMembers();
            ContainerMemberDrill drill = screen.MemberDrillContainer;
            // This switches to the drill tab. Tapping Ardi makes him the member being trained, and
            // 1.2 seconds of frames let the view settle.
            Press(screen.ButtonDrill);
            Press(Items<BlockMemberDrillItem>(drill).Single(i => i.Name.text == "Ardi").Button);
            EngineLoop.RunFor(1.2f);
            // Only the member outside the lineup can be given up; a second tap takes it back.
            BlockMemberDrillItem budi = Items<BlockMemberDrillItem>(drill).Single();
            // The first tap picks Budi and the second puts him back, so with nothing given up the
            // drill button is disabled. The third tap picks him again, at a cost of 50.
            Press(budi.Button);
            Press(budi.Button);
            Assert.False(drill.ButtonDrill.isEnabled);
            Press(budi.Button);
            Assert.Equal("50", drill.LabelCost.text);

            Press(drill.ButtonDrill);
            Press(Field<ButtonTELVILIO>(Shown<PopupTrainingConfirmation>(), "_buttonConfirm"));
            Press(Field<ButtonTELVILIO>(Shown<PopupTrainingResult>(), "_buttonContinue"));
            // This steps through the confirm, result and closing popups in order, then gives the
            // view 1.2 seconds.
            Press(Shown<GeneralPopUpConfirmation>().ButtonList[0]);
            EngineLoop.RunFor(1.2f);

            Assert.Equal(50, Self.GetPlayer("ply0001").Exp);
            Assert.Equal(50, (int)ServerPlayer("ply0001")["Exp"]);
            // Budi (ply0006) is gone from the client, and the server's list drops from six to
            // five.
            Assert.Null(Self.GetPlayer("ply0006"));
            Assert.Equal(5, Details["UserPlayerList"].Count());
            // 200 starting BCoins minus the 50 cost leaves 150, on the client, on the server and
            // in the label.
            Assert.Equal(150, Self.UserCharData.BCoins);
            Assert.Equal(150, (int)Details["UserCharData"]["BCoins"]);
            Assert.Equal("150", screen.LabelBCoins.text);
            // The training slot still shows Ardi after the drill.
            Assert.True(drill.MemberTrainingItem.gameObject.activeSelf);
            Assert.Equal("Ardi", drill.MemberTrainingItem.Name.text);
        }

        [Fact]
        public void AMemberOutsideTheLineupIsDismissedAndALineupMemberIsRefused()
        {
            MemberListScreen screen = OpenMembers();
            // Ardi is in the lineup, so his dismiss button brings a notice mentioning the line up
            // instead of the dismissal popups.
            Press(Items<BlockMemberListItem>(screen.MemberListContainer).Single(i => i.Name.text == "Ardi").DismissButton);
            GeneralPopUpConfirmation notice = Shown<GeneralPopUpConfirmation>();
            Assert.Contains("line up", notice.TextOnlyLabel.text);
            Press(notice.ButtonList[0]);

            Dismiss(screen, "Budi");

            Assert.DoesNotContain("Budi", Items<BlockMemberListItem>(screen.MemberListContainer).Select(i => i.Name.text));
            // Six members minus Budi leaves five, on both sides.
            Assert.Equal(5, Self.UserPlayerList.Count);
            Assert.Equal(5, Details["UserPlayerList"].Count());
            // Half the member's overall (216) in BCoins.
            Assert.Equal(200 + 108, Self.UserCharData.BCoins);
            Assert.Equal(200 + 108, (int)Details["UserCharData"]["BCoins"]);
            // The screen's label shows the same 308.
            Assert.Equal("308", screen.LabelBCoins.text);
        }

        [Fact]
        public void RevealingAMembersPotentialShowsOneMoreStat()
        {
            PopupProfileController profile = Profile(OpenMembers(), "Ardi");
            Press(profile.Profile.SeePotentialButton);
            // A random unlock costs 50 of the 200 BCoins, leaving 150 on both sides.
            Press(Shown<PopupRevealPotential>().UnlockRandomButton);
            GeneralPopUpConfirmation info = Shown<GeneralPopUpConfirmation>();
            Assert.Contains("1 of 9 potential revealed", info.TextOnlyLabel.text);
            // Single requires exactly one revealed stat, and the server's list must hold the same
            // single one.
            string revealed = Self.GetPlayer("ply0001").Potential.Revealed.Single();
            Assert.Equal(revealed, (string)ServerPlayer("ply0001")["Potential"]["Revealed"].Single());
            Assert.Equal(150, (int)Details["UserCharData"]["BCoins"]);
            Assert.Equal(150, Self.UserCharData.BCoins);
        }

        [Theory]
        [InlineData(5)]
        [InlineData(4)]
        public void TheMemberReadiedToComeIntoTheRoomIsDismissed(int extras)
        {
            // Six members and the extras for the room's nine places: with five extras, two wait
            // outside, so another member is readied in the dismissed one's place; with four, none
            // is left and the substitution is dropped.
            JObject user = (JObject)Server.Data.Content["NewUser"];
            JArray players = (JArray)user["UserPlayerList"];
            for (int i = 0; i < extras; i++)
            {
                // Each extra is a deep copy of the sixth player with a new id (plx0000 upward) and
                // name, and it is also added to the team's members.
                JObject extra = (JObject)players[5].DeepClone();
                extra["PlayerID"] = "plx000" + i;
                extra["Name"] = "Extra " + i;
                players.Add(extra);
                ((JArray)user["UserCharData"]["TeamData"]["Members"]).Add("plx000" + i);
            }
            HomeScreen home = StartAtHome();
            MemberController room = home.Controller.Member;
            // This allows up to 200 seconds for the room to pick a waiting member to come in.
            Assert.True(EngineLoop.RunUntil(() => room.SubsState == MemberController.SubstituteState.DataReady, 200f));
            // This reads the private _availablePlayer, which is the member readied to enter; its
            // name is the one dismissed below.
            GHPlayerController spare = Field<GHPlayerController>(room, "_availablePlayer");
            string readied = spare.Model.Name;

            // ChangeTo is used instead of OpenMembers so the same home, and its room state, stays
            // alive. Assert.Same on return confirms it.
            MemberListScreen screen = ChangeTo<MemberListScreen>(home.ChangeScreenMemberList);
            Dismiss(screen, readied);
            Assert.Same(home, ChangeTo<HomeScreen>(() => Press(screen.ButtonBack)));

            // Whoever is shown is counted as present and is not the dismissed member; a readied
            // member stays out of the room's simulation until it comes in.
            for (int frame = 0; frame < 3600; frame++)
            {
                // Each of the 3600 frames checks every active player in the room against
                // PlayersInPellano and against the dismissed name.
                EngineLoop.Frame();
                Assert.All(room.PlayerList.Where(p => p.gameObject.activeSelf), p => Assert.Contains(p, room.PlayersInPellano));
                Assert.DoesNotContain(readied, room.PlayerList.Where(p => p.gameObject.activeSelf).Select(p => p.Model.Name));
                // While a substitution is ready, the readied member's id must be absent from the
                // simulation's players.
                Assert.True(room.SubsState != MemberController.SubstituteState.DataReady || !home.Controller.Simulation.Player.ContainsKey(spare.Model.PlayerID));
            }
        }

        [Fact]
        public void AMembersPotentialBarStopsAtTheAttributeCap()
        {
            // Ardi has 60 potential left, AIM two short of MaxAttr (99) and the rest at it.
            JObject attr = (JObject)Server.Data.Content["NewUser"]["UserPlayerList"][0]["CurrentAttr"];
            // Every stat is set to 99 except AIM, which gets 97.
            foreach (JProperty stat in attr.Properties())
            {
                stat.Value = stat.Name == "AIM" ? 97 : 99;
            }
            PopupProfileController profile = Profile(OpenMembers(), "Ardi");
            // The AIM bar is found at AIM's position in ConstAttribute.AttributeTypeList.
            BarAttrVisual aim = profile.Profile.BarContainer.Attributes[System.Array.IndexOf(ConstAttribute.AttributeTypeList, "AIM")];
            // 97 + 60 = 157 would pass 99, so the bar must read exactly full (1) and no more.
            Assert.Equal(1f, aim.PotentialAttrBar.fillAmount);
        }

        [Fact]
        public void ACostumeAndAMatchSkinAreEquippedAndKept()
        {
            MemberListScreen screen = OpenMembers();
            PopupProfileController profile = Profile(screen, "Budi");
            profile.ChangeTabEverydayLooks();
            // Tapping the head slot lists the head skins. Single requires Cap 1 to be the only
            // one, and it is selected, then equipped.
            Press(profile.EverydayLooks.Head.GetComponent<ButtonTELVILIO>());
            BlockSkinSelect cap = profile.SelectSkins.GetComponentsInChildren<BlockSkinSelect>().Single();
            Assert.Equal("Cap 1", cap.Name.text);
            cap.SelectSkin();
            cap.EquipSkin();
            Assert.Equal("Cap 1", profile.EverydayLooks.Head.Name.text);

            profile.ChangeTabMatchSkins();
            Press(profile.MatchSkins.BlockCT.GetComponent<ButtonTELVILIO>());
            BlockSkinSelect urban = profile.SelectSkins.GetComponentsInChildren<BlockSkinSelect>().Single();
            Assert.Equal("CT Urban", urban.Name.text);
            urban.SelectSkin();
            urban.EquipSkin();
            Press(profile.Profile.CloseButton);
            // The checks run only after the popup is hidden.
            Assert.True(EngineLoop.RunUntil(() => !profile.gameObject.activeSelf, 5f));

            SelfUserPlayerData budi = Self.GetPlayer("ply0006");
            Assert.Equal("GHC0011", budi.PellaNo.Costume.Head);
            Assert.Equal("CMC0002", budi.MatchData.Costume.CT);
            Assert.Equal("GHC0011", (string)ServerPlayer("ply0006")["PellaNo"]["Costume"]["Head"]);
            Assert.Equal("CMC0002", (string)ServerPlayer("ply0006")["MatchData"]["Costume"]["CT"]);
            // The inventory records Budi as the single wearer of each item.
            Assert.Equal("ply0006", (string)Details["UserInventory"]["PellanoCostumeList"]["GHC0011"]["PlayerList"].Single());
            Assert.Equal("ply0006", (string)Details["UserInventory"]["MatchSkinList"]["CMC0002"]["PlayerList"].Single());
        }
    }
}
