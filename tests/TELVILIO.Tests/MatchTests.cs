using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// A bot mission match as the game plays it against the server stand-in: the mission's room
    /// manager asks for the match (mission.create), MatchScreen and MatchController play it frame
    /// by frame on a small map built in code (the map is an engine scene, not written), and the
    /// room manager finalizes it (mission.finalize).
    /// </summary>
    public class MatchTests : ServerSession
    {
        /// <summary>The finalize data the server took, in order.</summary>
        private readonly List<JObject> _finalized = new List<JObject>();
        private int _seed;

        /// <summary>The server's mission.create with the test's seeds in place of random ones;
        /// its mission.finalize noting what it took.</summary>
        public MatchTests()
        {
            Func<GameServer.ActionContext, JToken> create = Server.Actions["mission.create"], finalize = Server.Actions["mission.finalize"];
            Server.Actions["mission.create"] = c =>
            {
                JToken reply = create(c);
                reply["MatchData"]["RandomSeeds"] = new JArray(Enumerable.Range(_seed, (int)reply["MatchData"]["RoundCount"] + 1));
                return reply;
            };
            Server.Actions["mission.finalize"] = c =>
            {
                _finalized.Add((JObject)c.ActData.DeepClone());
                return finalize(c);
            };
        }

        private static GameObject Part(string name, Transform parent, Vector3 position, int layer = 0)
        {
            GameObject go = new GameObject(name);
            go.layer = layer;
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// The smallest map the match reads: five areas (T spawn, mid, sites A and B, CT spawn)
        /// with floor colliders on the area layer (16) and walls between them, a waypoint each
        /// joined by roads, defend zones (layer 14), the two bomb sites with camp spots and
        /// initial routes, and start positions.
        /// </summary>
        private static void BuildMap()
        {
            GameObject root = new GameObject("DeDust");
            DataMap map = root.AddComponent<DataMap>();
            map.BombEnabled = true;
            map.NavMeshLinkList = new List<NavMeshLink>();
            map.HotspotList = new List<Hotspot>();
            map.AreaList = new List<MatchArea>();
            // The floors tile x -50..50, z -30..30 without gaps: each area is its x range (and z
            // half for the sites), its waypoint at the centre.
            float[][] floors = { new float[] { -50, -25, -30, 30 }, new float[] { -25, 5, -30, 30 }, new float[] { 5, 30, -30, 0 }, new float[] { 5, 30, 0, 30 }, new float[] { 30, 50, -30, 30 } };
            string[] names = { "TSpawn", "Mid", "SiteA", "SiteB", "CTSpawn" };
            Vector3[] centres = new Vector3[floors.Length];
            List<MatchWaypoint> points = new List<MatchWaypoint>();
            for (int i = 0; i < floors.Length; i++)
            {
                centres[i] = new Vector3((floors[i][0] + floors[i][1]) / 2, 0, (floors[i][2] + floors[i][3]) / 2);
                GameObject areaObject = Part(names[i], root.transform, centres[i], 16);
                BoxCollider floor = areaObject.AddComponent<BoxCollider>();
                floor.center = new Vector3(0, -0.5f, 0);
                floor.size = new Vector3(floors[i][1] - floors[i][0], 1, floors[i][3] - floors[i][2]);
                MatchArea area = areaObject.AddComponent<MatchArea>();
                area.AreaName = names[i];
                MatchWaypoint point = Part(names[i] + " Point", root.transform, centres[i]).AddComponent<MatchWaypoint>();
                point.Area = area;
                area.MainWaypoint = point;
                area.AllWaypoint = new List<MatchWaypoint> { point };
                area.ConnectWaypoint = new List<MatchWaypoint> { point };
                map.AreaList.Add(area);
                points.Add(point);
            }
            // Walls (layer 17) between the areas block sight, not movement.
            float[][] walls = { new float[] { -25, 0, 0.2f, 60 }, new float[] { 5, 0, 0.2f, 60 }, new float[] { 30, 0, 0.2f, 60 }, new float[] { 17.5f, 0, 25, 0.2f } };
            foreach (float[] w in walls)
            {
                BoxCollider wall = Part("Wall", root.transform, new Vector3(w[0], 1.5f, w[1]), 17).AddComponent<BoxCollider>();
                wall.size = new Vector3(w[2], 3, w[3]);
            }
            int[][] roads = { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 1, 3 }, new[] { 2, 4 }, new[] { 3, 4 } };
            map.Route = new MatchRoute { ListWaypoint = points, ListRoad = new List<MatchRoad>() };
            foreach (int[] r in roads)
            {
                map.Route.ListRoad.Add(new MatchRoad { Point1 = points[r[0]], Point2 = points[r[1]] });
            }
            map.Route.RecalculateDistance();

            map.BombList = new List<DataBomb>();
            for (int s = 0; s < 2; s++)
            {
                MatchWaypoint centre = points[2 + s];
                DataBomb bomb = Part("Bomb" + "AB"[s], root.transform, centre.transform.position).AddComponent<DataBomb>();
                bomb.BombCenter = centre;
                bomb.ZoneDefend = Part("Zone", bomb.transform, centre.transform.position, 14);
                BoxCollider zone = bomb.ZoneDefend.AddComponent<BoxCollider>();
                zone.center = new Vector3(0, -0.5f, 0);
                zone.size = new Vector3(25, 1, 30);
                bomb.BombCampSpots = new List<SpotCamp>();
                for (int c = 0; c < 6; c++)
                {
                    SpotCamp camp = Part("Camp", bomb.transform, centre.transform.position + new Vector3(2 * c - 5, 0, 5 - 10 * s)).AddComponent<SpotCamp>();
                    camp.CampDirection = 270;
                    bomb.BombCampSpots.Add(camp);
                }
                bomb.NeighbourAreas = new List<MatchArea> { centre.Area };
                bomb.BombSkirmishPoint = new List<MatchWaypoint> { centre, points[1] };
                DataRoute terroristRoute = bomb.gameObject.AddComponent<DataRoute>();
                terroristRoute.RouteStep = new List<MatchWaypoint> { points[0], points[1], centre };
                DataRoute counterRoute = bomb.gameObject.AddComponent<DataRoute>();
                counterRoute.RouteStep = new List<MatchWaypoint> { points[4], centre };
                bomb.TerroristInitialRoutes = new List<DataRoute> { terroristRoute };
                bomb.CounterInitialRoutes = new List<DataRoute> { counterRoute };
                map.BombList.Add(bomb);
            }
            map.BombA = map.BombList[0];
            map.BombB = map.BombList[1];

            map.TRStartPositions = new List<Transform>();
            map.CTStartPositions = new List<Transform>();
            for (int i = 0; i < 5; i++)
            {
                map.TRStartPositions.Add(Part("TR" + i, root.transform, centres[0] + new Vector3(0, 0, 2 * i - 4)).transform);
                map.CTStartPositions.Add(Part("CT" + i, root.transform, centres[4] + new Vector3(0, 0, 2 * i - 4)).transform);
            }
            map.SpawnCamPositions = new List<Transform> { map.TRStartPositions[0], map.CTStartPositions[0] };
        }

        /// <summary>The match scene's root: the screen with its ten player stat slots.</summary>
        private static void BuildScreen()
        {
            GameObject root = new GameObject("MatchScreen");
            MatchScreen screen = root.AddComponent<MatchScreen>();
            // The stat rows sit in the two team tabs and the statistic in its block, which the
            // round start opens; the profile and the bomb progress start hidden.
            screen.TeamTab = Part("TeamTab", root.transform, Vector3.zero);
            screen.OppTab = Part("OppTab", root.transform, Vector3.zero);
            screen.Players = new List<MatchPlayerStats>();
            for (int i = 0; i < 10; i++)
            {
                screen.Players.Add(Part("Player" + i, (i < 5 ? screen.TeamTab : screen.OppTab).transform, Vector3.zero).AddComponent<MatchPlayerStats>());
            }
            screen.GlobalStatBlock = Part("GlobalStat", root.transform, Vector3.zero);
            screen.TeamTab.SetActive(false);
            screen.OppTab.SetActive(false);
            screen.GlobalStatBlock.SetActive(false);
            screen.PlayerProfile = Part("Profile", root.transform, Vector3.zero).AddComponent<MatchPersonalStats>();
            screen.PlayerProfile.gameObject.SetActive(false);
            screen.BombProgress = Part("BombProgress", root.transform, Vector3.zero).AddComponent<MatchBombProgress>();
            screen.BombProgress.gameObject.SetActive(false);
            // Parts deeper than the stand-in's placeholders reach are made as the scene holds them.
            screen.View = Part("View", root.transform, Vector3.zero).AddComponent<MatchView>();
            screen.View.PlayerTemplate = Part("Player", screen.View.transform, Vector3.zero).AddComponent<PlayerViewer>();
            screen.View.PlayerTemplate.PlayerHitBlinker = screen.View.PlayerTemplate.gameObject.AddComponent<PlayerHitBlinker>();
            screen.View.Bomb = Part("Bomb", screen.View.transform, Vector3.zero).AddComponent<BombController>();
            screen.Cam = screen.View.Cam = Part("Camera", root.transform, Vector3.zero).AddComponent<CameraController>();
            screen.PlayerBillboardTemplate = Part("Billboard", root.transform, Vector3.zero).AddComponent<MatchBillboardPlayer>();
            screen.PlayerBillboardTemplate.Screen = screen;
            screen.BillboardViewerTemplate = Part("Port", root.transform, Vector3.zero).AddComponent<BillboardPort>();
            screen.Killfeed = Part("Killfeed", root.transform, Vector3.zero).AddComponent<MatchKillfeed>();
            Slots(screen.Killfeed, "NormalKillfeedItemList", 1);
            Slots(screen.Killfeed, "HeadshotKillfeedItemList", 1);
            Slots(screen.Killfeed, "SpecialKillFeedList", 4);
            screen.Statistic = Part("Statistic", screen.GlobalStatBlock.transform, Vector3.zero).AddComponent<MatchStatistic>();
            foreach (FieldInfo f in typeof(MatchStatistic).GetFields().Where(f => f.FieldType.IsArray))
            {
                Slots(screen.Statistic, f.Name, 10);
            }
            screen.TraitUI = Part("Trait", root.transform, Vector3.zero).AddComponent<MatchTrait>();
            screen.TraitUI.Effect = Part("Effect", screen.TraitUI.transform, Vector3.zero).AddComponent<TraitEffect>();
            Slots(screen.TraitUI.Effect, "Effects", TraitEffect.MaxSize);
            Slots(screen.PlayerProfile, "WeaponIcons", 5);
            screen.MatchIntroUI = Part("Intro", root.transform, Vector3.zero).AddComponent<MatchIntroUI>();
            foreach (string field in new[] { "_teamTacticsTerro", "_teamTacticsCT", "_matchSkinContainers", "_ghModels" })
            {
                Slots(screen.MatchIntroUI, field, 5);
            }
        }

        /// <summary>Fills a list or array field of the scene with count new parts.</summary>
        private static void Slots(Component owner, string field, int count)
        {
            FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            Array items = Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                GameObject item = Part(field + i, owner.transform, Vector3.zero);
                if (type == typeof(GameObject))
                {
                    Part("Male", item.transform, Vector3.zero).AddComponent<GHFigureController>();
                    Part("Female", item.transform, Vector3.zero).AddComponent<GHFigureController>();
                    items.SetValue(item, i);
                    continue;
                }
                items.SetValue(typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(item, null), i);
            }
            f.SetValue(owner, f.FieldType.IsArray ? items : Activator.CreateInstance(f.FieldType, items));
        }

        /// <summary>The match pool prefab: a sound, a muzzle and a blood effect of each kind.</summary>
        private static GameObject BuildPool()
        {
            MatchPool pool = new GameObject("Match Pool").AddComponent<MatchPool>();
            pool.Sounds = ((MatchPool.Sound[])Enum.GetValues(typeof(MatchPool.Sound))).Select(s => new MatchPool.SoundData { SoundType = s }).ToArray();
            pool.Muzzles = ((MatchPool.Weapon[])Enum.GetValues(typeof(MatchPool.Weapon))).Select(w => new MatchPool.MuzzleObject { WeaponType = w, Object = new GameObject("Muzzle") }).ToArray();
            foreach (MatchDamage.DamageType type in Enum.GetValues(typeof(MatchDamage.DamageType)))
            {
                MatchDamage damage = Part(type.ToString(), pool.transform, Vector3.zero).AddComponent<MatchDamage>();
                damage.Type = type;
                damage.AnimList = new List<string> { "Damage" };
                typeof(MatchPool).GetField("Damage" + (type == MatchDamage.DamageType.Critical ? "Crit" : type.ToString())).SetValue(pool, damage);
            }
            pool.Bloods = Enumerable.Range(0, 10).Select(i => new MatchPool.BloodObject { WeaponSubType = i, Object = new GameObject("Blood") }).ToArray();
            return pool.gameObject;
        }

        /// <summary>A fresh start of the game on the mission screen (the scenes of the start
        /// program, the match scene and map built here), logged in; the mission screen's start of
        /// the stage's match, played up to the round start.</summary>
        private MatchController StartMatch(int seed)
        {
            _seed = seed;
            EngineLoop.Reset();
            UtilGeneral.DestroyInstance();
            RequestManager.GetInstance().Reset();
            RequestManager.GetInstance().SetUserSession(null, null);
            MatchRoomManager.DebugEndMatch();
            Player.Scenes.Register();
            EngineLoop.RegisterScene(3, "MatchScreen", BuildScreen);
            EngineLoop.RegisterScene(15, "DeDust", BuildMap);
            EngineLoop.RegisterResource("Prefab 3D/Match Pool", BuildPool);
            foreach (string costume in new[] { "CMT0001", "CMC0001" })
            {
                EngineLoop.RegisterResource("3D Assets/Chara/" + costume, () => new GameObject(costume).AddComponent<CharaSkin>().gameObject);
            }
            SceneManager.LoadScene(14);
            MainLoader.SpawnLoader(null);
            Assert.True(EngineLoop.RunUntil(MainLoader.IsReady, 5f));
            Assert.True(Login());

            MatchRoomManager.StartMissionMatch("STS0001");
            Assert.True(EngineLoop.RunUntil(() => MatchScreen.GetInstance() != null && MatchScreen.GetInstance().Match != null
                && MatchScreen.GetInstance().Match.State == MatchController.GameState.Running, 30f));
            return MatchScreen.GetInstance().Match;
        }

        /// <summary>Plays the match to the server's reply and the result screen; the finalize data
        /// the server took (without the match's ID and key and the session's time).</summary>
        private JObject PlayMatch()
        {
            int count = _finalized.Count;
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is ResultScreen, 1500f));
            Assert.Equal(count + 1, _finalized.Count);
            JObject sent = _finalized[count];
            foreach (string field in new[] { "MatchID", "UpdateKey", "SessionTime" })
            {
                sent.Remove(field);
            }
            return sent;
        }

        [Fact]
        public void BotMatchPlaysRoundsToTheFinalizedResult()
        {
            MatchController match = StartMatch(7);
            DataMatchStat stat = DataMatchStat.GetInstance();
            SelfUserData self = SelfUserData.GetInstance();
            int gcash = self.UserCharData.GCash;

            Assert.True(EngineLoop.RunUntil(() => match.State == MatchController.GameState.Ended, 200f));
            Assert.Equal(1, stat.Score.Sum());
            Assert.True(match.TimeCount > 0f && match.TurnCount > 0);

            JObject sent = PlayMatch();
            Assert.Equal(DataMatchStat.ScoreToWin, stat.Score[0]);
            Assert.True(stat.Score[1] < stat.Score[0]);
            Assert.Equal(stat.Score[0], (int)sent["Score"]["HomeTeam"]);
            Assert.Equal(stat.Score[1], (int)sent["Score"]["AwayTeam"]);
            Assert.True(sent["HomeKDAStats"].Concat(sent["AwayKDAStats"]).Sum(k => (int)k.First[0]) > 0);
            // The server recorded the clear and gave the stage's reward (Clear: 100 GCash); the
            // client holds what the reply said, and the clear reward the mission screen shows.
            JObject details = Server.Users[self.UserID].Details;
            Assert.Contains("Clear", details.SelectToken("UserMission.WorldCompletion.WRLD0000.StageCompletion.STS0001.Completion").Values<string>());
            Assert.Equal(gcash + 100, (int)details["UserCharData"]["GCash"]);
            Assert.Equal(gcash + 100, self.UserCharData.GCash);
            Assert.Contains("Clear", self.UserMission.GetStageData("WRLD0000", "STS0001").Completion);
            Assert.Equal(BaseReward.TypeGCash, MissionAdditionalInfo.GetInstance().ClearReward["Clear"].Single().RewardType);
            // The clear and each of the user's kills move their achievements on both sides.
            int kills = sent["HomeKDAStats"].Sum(k => (int)k.First[0]);
            Assert.True(kills > 0);
            Assert.True(EngineLoop.RunUntil(() => self.UserCharData.Achievements.ContainsKey("ACH0033") && self.UserCharData.Achievements["ACH0019"].Progress == kills, 10f));
            Assert.Equal(1, (int)details.SelectToken("UserCharData.Achievements.ACH0033.Progress"));
            Assert.Equal(kills, (int)details.SelectToken("UserCharData.Achievements.ACH0019.Progress"));
        }

        [Fact]
        public void SameSeedPlaysTheSameMatch()
        {
            StartMatch(11);
            JObject first = PlayMatch();
            // A new user of the same game data plays the second.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            StartMatch(11);

            Assert.Equal(first.ToString(), PlayMatch().ToString());
        }

        [Fact]
        public void PlantedBombOutlastsTheTerroristsUntilDefused()
        {
            MatchController match = StartMatch(7);
            Assert.True(EngineLoop.RunUntil(() => match.Bomb.IsActivated || match.State == MatchController.GameState.Ended, 200f));
            Assert.True(match.Bomb.IsActivated);
            int[] score = DataMatchStat.GetInstance().Score.ToArray();

            foreach (PlayerController terrorist in match.TeamList[0].PlayerList)
            {
                terrorist.Model.ApplyDamage(1000);
            }
            EngineLoop.RunFor(1f);

            Assert.Equal(MatchController.GameState.Running, match.State);
            Assert.True(EngineLoop.RunUntil(() => match.State == MatchController.GameState.Ended, 60f));
            Assert.False(match.Bomb.IsExploded);
            Assert.False(match.Bomb.IsActivated);
            int counterTerroristTeam = match.TeamList[1].TeamIndex;
            Assert.Equal(score[counterTerroristTeam] + 1, DataMatchStat.GetInstance().Score[counterTerroristTeam]);
        }
    }
}
