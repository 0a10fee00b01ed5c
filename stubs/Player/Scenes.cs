// Stands in for the Unity player's scene files: the build settings' table from build index to a
// builder that makes what that scene holds at its root (the screen component, and the parts whose
// shape the code depends on; the stand-in fills the other serialized fields a scene would have
// wired with blank placeholders). Tests reuse it.
using System;
using System.Collections.Generic;
using TELVILIO;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        /// <summary>Registers a builder for every build index the game loads (0 to 19), the
        /// popup prefabs (Prefabs.Register) and the prefabs' shapes (Shapes.Register). A screen,
        /// and the room's controller, is only ever the one its scene holds.</summary>
        public static void Register()
        {
            EngineLoop.RegisterSceneOnly(typeof(BaseScreen));
            EngineLoop.RegisterSceneOnly(typeof(PellanoController));
            Prefabs.Register();
            Shapes.Register();
            Screen<StartScreen>(0, "StartScreen");
            Screen<LoadingScreen>(1, "LoadingScreen");
            Screen<HomeScreen>(2, "HomeScreen", WireHome);
            Screen<MatchScreen>(3, "MatchScreen", MatchScene.Wire);
            Screen<ResultScreen>(4, "ResultScreen");
            Screen<ScoutScreen>(5, "ScoutScreen", WireScout);
            Screen<TacticScreen>(6, "TacticScreen", WireTactic);
            Screen<MemberListScreen>(7, "MemberListScreen", WireMembers);
            Screen<ShopScreen>(8, "ShopScreen");
            Screen<LeaderboardScreen>(9, "LeaderboardScreen");
            Screen<RankRewardsScreen>(10, "RankRewardsScreen");
            Screen<WarehouseScreen>(11, "WarehouseScreen");
            Screen<DreamFinalScreen>(12, "DreamFinalScreen");
            EngineLoop.RegisterScene(13, "MainLoader", BuildLoader);
            Screen<MissionScreen>(14, "MissionScreen", WireMission);
            string[] maps = { "DeDust", "DeathMatch", "DeDustN", "DeathMatchN", "DeathMatchS" };
            for (int i = 0; i < maps.Length; i++)
            {
                EngineLoop.RegisterScene(15 + i, maps[i], MatchScene.BuildMap);
            }
        }

        private static void Screen<T>(int buildIndex, string name) where T : Component
        {
            Screen<T>(buildIndex, name, screen => { });
        }

        /// <summary>The scene's root object holds the screen.</summary>
        private static void Screen<T>(int buildIndex, string name, Action<T> wire) where T : Component
        {
            EngineLoop.RegisterScene(buildIndex, name, () =>
            {
                wire(new GameObject(name).AddComponent<T>());
            });
        }

        /// <summary>The home scene: kept alive between screens and resumed at once when the game
        /// comes back to it (only ResumeScreen runs, not the first-time preparation), with the team
        /// setup popup in the scene as panel 1 (hidden).</summary>
        private static void WireHome(HomeScreen home)
        {
            home.ScenePersist = true;
            home.SceneQuick = true;
            home.ShopButton = Shapes.Wired(home, "Shop Button", "ChangeScreenShop");
            home.PanelList = new List<BaseScreen.PanelData>();
            Panel(home, HomeScreen.PopupPlay, Child(home.gameObject, "Popup Team Setup", false).AddComponent<PopupTeamSetup>().gameObject);

            // The Pellano room: one outside area per expansion step, and the tile prefabs.
            home.Model = Child(home.gameObject, "Model", true).AddComponent<PellanoModel>();
            home.Model.OutsideAreaPrefabs = new GameObject[ConstPellano.DefaultPlayerInPellano.Length];
            for (int i = 0; i < home.Model.OutsideAreaPrefabs.Length; i++)
            {
                home.Model.OutsideAreaPrefabs[i] = Asset<PellanoOutAreaModel>("Outside Area " + i);
            }
            home.Controller = Child(home.gameObject, "Controller", true).AddComponent<PellanoController>();
            home.Controller.RoomContainer = Child(home.Controller.gameObject, "RoomContainer", true).AddComponent<RoomContainer>();
            Shapes.SetField(home.Controller.RoomContainer, "_tilePrefab", Asset<TileModel>("Tile"));
            home.Controller.RoomContainer.RoomTilePrefab = Asset<RoomTileController>("Room Tile", go => go.AddComponent<BoxCollider>());
            home.Controller.GHCamera = Child(home.Controller.gameObject, "GHCamera", true).AddComponent<PellanoCamera>();
            WireEditMode(home);

            // The member template the room's members are copied from (hidden): the member prefab
            // holds the member's parts on one GameObject, where its behaviour tree finds their tasks.
            home.Controller.Member = Child(home.Controller.gameObject, "Member", true).AddComponent<MemberController>();
            GameObject member = Child(home.Controller.Member.gameObject, "Player", false);
            GHPlayerController player = home.Controller.Member.Player = member.AddComponent<GHPlayerController>();
            player.Move = member.AddComponent<GHPlayerMoveController>();
            player.Move.AgentAI = member.AddComponent<Pathfinding.RichAI>();
            player.Need = member.AddComponent<GHPlayerNeedsController>();
            player.Viewer = member.AddComponent<GHPlayerViewer>();
            player.Panda = member.AddComponent<Panda.PandaBehaviour>();

            RegisterWeapons();

            // One model per furniture of the game data (loaded before this scene), as
            // FurnitureContainer.SpawnNewFurniture finds it.
            foreach (GameFurnitureData furniture in CollectionFurnitures.GetInstance())
            {
                EngineLoop.RegisterResource("3D Assets/Furniture/" + furniture.FurnitureID, () =>
                {
                    GameObject go = new GameObject("Furniture");
                    FurnitureController controller = go.AddComponent<FurnitureController>();
                    controller.Model = go.AddComponent<FurnitureModel>();
                    controller.Model.FurnitureID = furniture.FurnitureID;
                    // Its mesh's first renderer holds the body's material and the screen's; its plane,
                    // on the layer of the room's pieces, is what other pieces collide with.
                    controller.Model.Mesh = new[] { Child(go, "Mesh", true).AddComponent<SkinnedMeshRenderer>() };
                    controller.Model.Mesh[0].sharedMaterials = new Material[2];
                    controller.Model.Plane = Child(go, "Plane", true).AddComponent<SkinnedMeshRenderer>();
                    controller.Model.Plane.gameObject.AddComponent<BoxCollider>();
                    controller.Model.Plane.gameObject.layer = LayerMask.NameToLayer(ConstPellano.LayerClickedPellano);
                    string anim = AnimType(furniture.Type);
                    if (anim != null)
                    {
                        // One place to use it: the member walks to the entrance, then steps to the start.
                        GameObject points = Child(go, "Points", true);
                        controller.Model.WayPoints = new[] { new FurnitureWayPoint { AnimType = anim } };
                        controller.Model.WayPoints[0].Entrance = Child(points, "Entrance", true).transform;
                        controller.Model.WayPoints[0].Entrance.localPosition = new Vector3(0f, 0f, -1f);
                        controller.Model.WayPoints[0].Start = Child(points, "Start", true).transform;
                        controller.Model.WayPoints[0].Start.localPosition = new Vector3(0f, 0f, -0.5f);
                    }
                    return go;
                });
            }
        }

        /// <summary>The edit mode, hidden in play: the shop and the editors it opens are the ones
        /// that the home screen, the room's controller and each other point at; the shop's list
        /// places rooms in the room's container and looks through the room's camera.</summary>
        private static void WireEditMode(HomeScreen home)
        {
            PellanoController controller = home.Controller;
            ShopController shop = home.ShopController = controller.ShopController = Child(home.gameObject, "Shop", false).AddComponent<ShopController>();
            shop.GHCamera = controller.GHCamera;
            Shapes.SetField(shop, "_editRoomButton", Shapes.Wired(shop, "Edit Rooms", "OnEditRoomsButtonClicked"));
            Shapes.SetField(shop, "_expandGHButton", Shapes.Wired(shop, "Expand", "UpgradePellano"));
            Shapes.SetField(shop, "_exitButton", Shapes.Wired(shop, "Exit", "Close"));
            shop.ShopContainer = Child(shop.gameObject, "Shop List", true).AddComponent<ShopFurnitureContainer>();
            shop.ShopContainer.RoomContainer = controller.RoomContainer;
            // The furniture tab's button shows the furniture (the tutorial's furnishing taps it).
            shop.TabFurniture = Child(shop.gameObject, "Tab Furniture", true).AddComponent<ButtonTELVILIO>();
            shop.TabFurniture.OnFinished.Add(new EventDelegate(shop.ShopContainer.FilterFurniture));
            FurnishController furnish = home.FurnishController = controller.FurnishController = Child(home.gameObject, "Furnish", false).AddComponent<FurnishController>();
            furnish.FurnitureEditorObject = shop.FurnishObjectContainer = Child(furnish.gameObject, "Furniture Editor", false).AddComponent<FurnishObjectEditorContainer>();
            furnish.RoomEditorObject = shop.RoomObjectContainer = Child(furnish.gameObject, "Room Editor", false).AddComponent<RoomObjectEditorContainer>();
            furnish.PaintEditorObject = Child(furnish.gameObject, "Paint Editor", false).AddComponent<PaintObjectEditorContainer>();
            // The room editor's resize handles, one a side, follow the selected room's edges on
            // widgets of the edit mode's own, as the room is placed before its editor opens.
            furnish.RoomEditorObject.ExpandButtons = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                furnish.RoomEditorObject.ExpandButtons[i] = Child(shop.gameObject, "Resize " + i, true).AddComponent<UIWidget>().transform;
                Shapes.SetField(Child(furnish.RoomEditorObject.ExpandButtons[i].gameObject, "Handle", true).AddComponent<RoomScaleButton>(), "_directionIdx", i);
            }
        }

        /// <summary>One model per weapon of the game data, as UtilModel.GetWeaponPath names it: a
        /// WeaponSkin with its mesh child.</summary>
        private static void RegisterWeapons()
        {
            foreach (GameWeaponBase weapon in CollectionWeapons.GetInstance())
            {
                EngineLoop.RegisterResource(UtilModel.GetWeaponPath(weapon), () =>
                {
                    WeaponSkin skin = new GameObject(weapon.ModelID).AddComponent<WeaponSkin>();
                    skin.MainMesh = Child(skin.gameObject, "Mesh", true).AddComponent<SkinnedMeshRenderer>();
                    return skin.gameObject;
                });
            }
        }

        /// <summary>The member's animation at a piece of furniture of that type; floors, walls and
        /// the room have no place to use.</summary>
        private static string AnimType(int type)
        {
            switch (type)
            {
                case (int)ConstFurniture.Types.Gadget:
                    return "IsPcStart";
                case (int)ConstFurniture.Types.Appliance:
                    return "TriggerRefrigerator";
                case (int)ConstFurniture.Types.Office:
                    return "TriggerPrinter";
                case (int)ConstFurniture.Types.Furniture:
                case (int)ConstFurniture.Types.Decoration:
                    return "TriggerPhone";
            }
            return null;
        }

        /// <summary>The mission scene: kept alive like the home scene, so that coming back to it
        /// (from a match's result, the tactic screen or home) resumes it.</summary>
        private static void WireMission(MissionScreen mission)
        {
            mission.ScenePersist = true;
            mission.SceneQuick = true;
        }

        /// <summary>The scout scene: the panel that presents the scouted players is panel 1 (hidden);
        /// the state its animator's gacha trigger leads to shows the podium, and on leaving it,
        /// plays the podium's animation.</summary>
        private static void WireScout(ScoutScreen scout)
        {
            scout.PanelList = new List<BaseScreen.PanelData>();
            PanelGetPlayer getPlayer = Child(scout.gameObject, "Panel Get Player", false).AddComponent<PanelGetPlayer>();
            getPlayer.Podium = Child(getPlayer.gameObject, "Podium", true).AddComponent<ScoutPodium>();
            getPlayer.Anim = getPlayer.gameObject.AddComponent<Animator>();
            getPlayer.Anim.AddStateBehaviour("triggerGacha", new ShowPodium { ScoutPodium = getPlayer.Podium });
            Shapes.SetField(scout, "_getPlayer", getPlayer);
            Panel(scout, ScoutScreen.PanelGetPlayer, getPlayer.gameObject);
        }

        /// <summary>The tactic scene: the lineup's weapon and player pickers are panels 1 and 2 (hidden).</summary>
        private static void WireTactic(TacticScreen tactic)
        {
            tactic.PanelList = new List<BaseScreen.PanelData>();
            tactic.Lineup = Child(tactic.gameObject, "Lineup", true).AddComponent<TacticLineup>();
            tactic.Lineup.WeaponSelect = Child(tactic.gameObject, "Panel Select Weapon", false).AddComponent<TacticSelectWeapon>();
            tactic.Lineup.PlayerSelect = Child(tactic.gameObject, "Panel Select Player", false).AddComponent<TacticSelectPlayer>();
            Panel(tactic, TacticScreen.PanelSelectWeapon, tactic.Lineup.WeaponSelect.gameObject);
            Panel(tactic, TacticScreen.PanelSelectPlayer, tactic.Lineup.PlayerSelect.gameObject);
        }

        /// <summary>The member scene: the member list and the drill list, each with the card it
        /// copies for a member (hidden).</summary>
        private static void WireMembers(MemberListScreen members)
        {
            members.MemberListContainer = Child(members.gameObject, "Members", true).AddComponent<ContainerMemberList>();
            members.MemberListContainer.ItemPrefab = Child(members.MemberListContainer.gameObject, "Member", false).AddComponent<BlockMemberListItem>();
            members.MemberDrillContainer = Child(members.gameObject, "Drill", true).AddComponent<ContainerMemberDrill>();
            members.MemberDrillContainer.ItemPrefab = Child(members.MemberDrillContainer.gameObject, "Member", false).AddComponent<BlockMemberDrillItem>();
        }

        /// <summary>A prefab the scene points at: an asset holding a T.</summary>
        private static GameObject Asset<T>(string name, Action<GameObject> more = null) where T : Component
        {
            string path = "Scene Prefabs/" + name;
            EngineLoop.RegisterResource(path, () =>
            {
                GameObject go = new GameObject(name);
                go.AddComponent<T>();
                if (more != null)
                {
                    more(go);
                }
                return go;
            });
            return Resources.Load<GameObject>(path);
        }

        private static void Panel(BaseScreen screen, int index, GameObject panel)
        {
            screen.PanelList.Add(new BaseScreen.PanelData { PanelIndex = index, Object = panel });
        }

        /// <summary>The loader scene: the MainLoader and the objects it owns, wired as the scene
        /// wires them; the overlay, the collider block and the system popup start hidden; the
        /// tutorial's overlay.</summary>
        private static void BuildLoader()
        {
            GameObject root = new GameObject("MainLoader");
            MainLoader loader = root.AddComponent<MainLoader>();
            loader.FrontLoading = Child(root, "FrontLoading", false);
            loader.SoundManager = Child(root, "SoundController", true).AddComponent<SoundController>();
            loader.AudioL = Child(root, "AudioListener", true).AddComponent<AudioListener>();
            loader.GameServerSocketManager = Child(root, "GameServerSocketManager", true).AddComponent<GameServerSocketManager>();

            ScreenTransition transition = Child(root, "ScreenTransition", true).AddComponent<ScreenTransition>();
            transition.ColliderBlock = Child(transition.gameObject, "ColliderBlock", false);
            // The overlays stay hidden until a transition closes the screen.
            GeneralTransition general = Child(transition.gameObject, "General", true).AddComponent<GeneralTransition>();
            general.TransitionAnim = Child(general.gameObject, "Overlay", false).AddComponent<Animation>();
            // One picture per loading tip.
            general.TextureList = new Texture2D[15];
            transition.General = general;
            MatchTransition match = Child(transition.gameObject, "Match", true).AddComponent<MatchTransition>();
            match.TransitionAnim = Child(match.gameObject, "Overlay", false).AddComponent<Animation>();
            match.Statistic = Child(match.TransitionAnim.gameObject, "Statistic", true).AddComponent<MatchStatistic>();
            transition.Match = match;
            transition.Tutorial = Child(transition.gameObject, "Tutorial", true).AddComponent<TutorialTransition>();
            Shapes.SetField(loader, "_transition", transition);
            Shapes.SetField(loader, "SystemPopup", Child(root, "PopupSystem", false).AddComponent<PopupSystem>());
            // The debug button, over every screen, opens the debug popup on the screen.
            Child(root, "Debug Button", true).AddComponent<UIButton>().onClick.Add(new EventDelegate(PopupDebug.ShowPopup));
            // The tutorial's overlay, over every screen: its camera and the container of its groups.
            Child(root, "TutorialMainUI", true).AddComponent<TutorialMainUI>();
        }

        internal static GameObject Child(GameObject parent, string name, bool active)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.SetActive(active);
            return child;
        }
    }
}
