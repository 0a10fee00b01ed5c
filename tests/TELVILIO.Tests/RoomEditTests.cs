/*
 * Walks one user through the room's edit mode from the home screen and checks the client and the
 * game server at each step. Along the way the room is furnished, placement errors are hit, the
 * level-3 milestone is stepped through, and furniture is stored, sold, painted, built and
 * expanded. Leaving edit mode sends the room, and the server's copy must then match the client's.
 * GCash is traced step by step, ending at 500, which is too little for another television.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>The room's edit mode as a user walks it from the home screen's edit button, against
    /// the game-server stand-in.</summary>
    public class RoomEditTests : ServerSession
    {

        [Fact]
        public void TheEditWalkFurnishesPaintsBuildsAndExpandsAsTheServerAgrees()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
            // Waits up to 30 s for the news popup, which shows that the start has reached home;
            // the popup is left open.
            Shown<PopupNews>(30f);
            HomeScreen home = HomeScreen.GetInstance();
            PellanoController room = home.Controller;
            ShopController shop = room.ShopController;
            ShopFurnitureContainer list = shop.ShopContainer;
            FurnishObjectEditorContainer editor = room.FurnishController.FurnitureEditorObject;
            SelfUserCharData self = SelfUserData.GetInstance().UserCharData;
            NewUserPellano pellano = SelfUserData.GetInstance().UserPellano;

            // The edit button opens the shop; a bed is bought where the camera looks, then a
            // television beside it, which takes the room to level 3: its milestone is stepped through.
            room.ChangeToEditMode();
            Assert.True(shop.ShopFooter.activeInHierarchy);
            list.FilterFurniture();
            // Press checks that the button is shown and enabled, taps it, then runs 0.3 s so the
            // click tween and its handlers complete.
            Press(Item(list, "OBF0002").ButtonAction);
            FurnitureModel bed = room.FurContainer.FurnitureSelected;
            // The editor shows the bed's price, 800, before it is confirmed; the 4200 below is 800
            // less than the balance before.
            Assert.Equal("800", editor.Price.PriceLabel.text);
            editor.Confirm();
            // Runs frames for 1.5 s so the purchase completes before the balance is read.
            EngineLoop.RunFor(1.5f);
            Assert.Equal(4200, self.GCash);
            // The bed alone does not raise the room's level, so no milestone popup appears yet.
            Assert.Null(ShownNow<PopupPellanoMilestone>());
            list.FilterAppliance();
            Press(Item(list, "OBA0006").ButtonAction);
            FurnitureModel tv = room.FurContainer.FurnitureSelected;
            // Where the camera looks, on the bed, it can't be placed.
            editor.Confirm();
            // Placement errors are read after the confirmation popup's first button is pressed; on
            // the bed, a collision is the only error.
            Press(Shown<GeneralPopUpConfirmation>().ButtonList[0]);
            Assert.Equal(FurnitureContainer.FurniturePlacementErrors.CollideWithObjects, room.FurContainer.PlacementErrors.Single());
            // Half past the room's back edge, nor can it.
            tv.Controller.OnFurnitureDragged(new Vector3(3f, 0f, 1.5f));
            editor.Confirm();
            Press(Shown<GeneralPopUpConfirmation>().ButtonList[0]);
            // Contains rather than Single, because OutOfArea may be listed alongside other errors
            // here.
            Assert.Contains(FurnitureContainer.FurniturePlacementErrors.OutOfArea, room.FurContainer.PlacementErrors);
            // At (3, 0, -6) the television fits. Confirming it places it and takes the room to
            // level 3, so the milestone popup shows.
            tv.Controller.OnFurnitureDragged(new Vector3(3f, 0f, -6f));
            editor.Confirm();
            PopupPellanoMilestone milestone = Shown<PopupPellanoMilestone>();
            Assert.Equal("Level 3", milestone.GHLevel.text);
            // By the time the popup shows, the server's record already holds MaxLevel 3.
            Assert.Equal(3, (int)Details["UserCharData"]["PellaNo"]["MaxLevel"]);
            milestone.Next();
            TakeRewards();
            // After the first Next and its reward, up to five more Next calls, each followed by
            // 0.5 s of frames, must close the milestone; the loop stops as soon as it is hidden.
            for (int step = 0; step < 5 && milestone.gameObject.activeInHierarchy; step++)
            {
                milestone.Next();
                EngineLoop.RunFor(0.5f);
            }
            Assert.False(milestone.gameObject.activeInHierarchy);

            // The bed is turned and moved; the television is stored, taken back from storage and sold.
            shop.OnEditObjectsButtonClicked();
            // A tap sent as the OnClick message selects the bed in object-edit mode.
            bed.Controller.SendMessage("OnClick");
            room.FurContainer.RotateSelectedFurniture();
            bed.Controller.OnFurnitureDragged(new Vector3(6f, 0f, -3f));
            editor.Confirm();
            // One rotation gives RotationIdx 1, and the drag gives X = 6. Both are read from the
            // client's pellano data under the bed's OwnedID.
            Assert.Equal(1, pellano.FurnitureList[bed.OwnedID].RotationIdx);
            Assert.Equal(6f, pellano.FurnitureList[bed.OwnedID].Position.X);
            tv.Controller.SendMessage("OnClick");
            editor.Store();
            // Storing keeps the television's entry in FurnitureList but marks it as not placed.
            Assert.False(pellano.FurnitureList[tv.OwnedID].IsPlaced);
            room.FurnishController.OnBackButtonClicked();
            list.FilterStorage();
            ShopFurnitureItem stored = Item(list, "OBA0006");
            Assert.Equal("x1", stored.InInventoryCountLabel.text);
            Assert.True(stored.InInventoryCountLabel.gameObject.activeInHierarchy);
            Press(stored.ButtonAction);
            // Taking the television from storage makes a new selected model, so tv is read again
            // rather than reusing the stored model.
            tv = room.FurContainer.FurnitureSelected;
            tv.Controller.OnFurnitureDragged(new Vector3(3f, 0f, -6f));
            editor.Confirm();
            EngineLoop.RunFor(1.5f);
            Assert.True(pellano.FurnitureList[tv.OwnedID].IsPlaced);
            shop.OnEditObjectsButtonClicked();
            tv.Controller.SendMessage("OnClick");
            editor.Sell();
            Tap(Shown<GeneralPopUpConfirmation>().ButtonList[0]);
            EngineLoop.RunFor(0.5f);
            // 3600 is the balance before the sale; the sold television adds 300 to it.
            Assert.Equal(3600 + 300, self.GCash);
            // Unity's equality makes a destroyed object compare equal to null, so this checks that
            // the sold television's model was destroyed.
            Assert.True(tv == null);
            room.FurnishController.OnBackButtonClicked();

            // The floor and the wall of the room are painted, a bedroom is built and the clubhouse
            // expanded, which leaves too little for another television.
            RoomTileController baseTile = room.RoomContainer.GetComponentsInChildren<RoomModel>().Single(r => r.IsBase).GetComponentInChildren<RoomTileController>();
            list.FilterFloor();
            Press(Item(list, "OBL0002").ButtonAction);
            // baseTile belongs to the one RoomModel marked IsBase (Single throws otherwise); the
            // floor and the wall paints are both applied by a tap on it.
            baseTile.SendMessage("OnClick");
            room.FurnishController.PaintEditorObject.Confirm();
            EngineLoop.RunFor(1.5f);
            list.FilterWallpaper();
            Press(Item(list, "OBW0002").ButtonAction);
            baseTile.SendMessage("OnClick");
            room.FurnishController.PaintEditorObject.Confirm();
            EngineLoop.RunFor(1.5f);
            list.FilterRoom();
            Press(Item(list, "RM0001").ButtonAction);
            room.FurnishController.RoomEditorObject.Confirm();
            EngineLoop.RunFor(1.5f);
            // The expand button is a private field, so it is read by reflection.
            Press(Field<ButtonTELVILIO>(shop, "_expandGHButton"));
            Tap(Shown<GeneralPopUpConfirmation>().ButtonList[0]);
            EngineLoop.RunFor(0.5f);
            // From 3900: floor 200, wall 200, bedroom 1000 and expansion 2000 leave 500.
            Assert.Equal(3900 - 200 - 200 - 1000 - 2000, self.GCash);
            Assert.Equal(2, pellano.ExpansionLevel);
            list.FilterAppliance();
            Press(Item(list, "OBA0006").ButtonAction);
            // 500 is less than the television costs, so confirming shows the notice instead of
            // buying.
            editor.Confirm();
            GeneralPopUpConfirmation notice = Shown<GeneralPopUpConfirmation>();
            Assert.Equal("Not enough GCash", notice.TitleLabel.text);
            Tap(notice.ButtonList[0]);
            EngineLoop.RunFor(0.5f);
            // Cancel drops the unplaced television, so it is not part of the room that is sent.
            Press(editor.ButtonCancel);

            // Leaving edit mode sends the room; the server ends where the client is.
            Press(Field<ButtonTELVILIO>(shop, "_exitButton"));
            Assert.Equal(EnumPellano.PlayMode, room.PellanoState);
            Assert.False(shop.gameObject.activeSelf);
            // Leaving edit mode sends the room. The server's GCash is polled under Server.Lock for
            // up to 20 s until it reaches the client's 500.
            Assert.True(EngineLoop.RunUntil(() => { lock (Server.Lock) { return (int)Details["UserCharData"]["GCash"] == 500; } }, 20f));
            lock (Server.Lock)
            {
                // Json.NET serializes the client's pellano, and the result must deep-equal the
                // server's UserPellano field for field.
                Assert.True(JToken.DeepEquals(JToken.Parse(JsonConvert.SerializeObject(pellano)), Details["UserPellano"]));
                Assert.Equal(self.Gems, (int)Details["UserCharData"]["Gems"]);
            }
            Assert.Equal("OBL0002", pellano.BaseRoomFloorID);
            Assert.Equal("OBW0002", pellano.BaseRoomWallID);
            Assert.Equal("RM0001", pellano.RoomList.Values.Single().RoomID);
            Assert.Equal(2, pellano.FurnitureList.Values.Count(f => f.FurnitureID == "OBF0002")); // the bed and the level 3 reward

            // The unlockables popup lists each feature the room's level unlocks.
            home.OnGHUnlockablesClicked();
            // The popup holds one SubPopupGHUnlockables for each entry in the config's
            // FeatureLocked.
            Assert.Equal(SystemStatic.GetInstance().Pellano.FeatureLocked.Count, Shown<PopupPellanoUnlockables>().GetComponentsInChildren<SubPopupGHUnlockables>().Length);
        }

        private static ShopFurnitureItem Item(ShopFurnitureContainer list, string id)
        {
            // Only active items count, because a filter hides other categories; Single throws if
            // the ID is missing or shown twice.
            return list.ShopItemList.Single(i => i.gameObject.activeInHierarchy && i.DataID == id);
        }
    }
}
