// Stands in for the Unity player's match scene (build index 3) and map scenes (15 to 19): the
// match screen's parts that the scene holds in its layout (the hidden tabs, statistic, profile and
// bomb progress, the ten player rows, the view with its player and bomb templates), and one map
// for all five map scenes with what the match code reads: areas on a floor that the raycasts hit,
// walls, waypoints joined by roads, bomb sites with their defend zones, camp spots and initial
// routes, and start positions.
using System.Collections.Generic;
using TELVILIO;
using UnityEngine;

namespace Player
{
    internal static class MatchScene
    {
        /// <summary>The match scene: the stat rows sit in the two team tabs and the statistic in
        /// its block, which the round start opens; the profile and the bomb progress start hidden.
        /// One character model per match costume of the game data (loaded before this scene).</summary>
        internal static void Wire(MatchScreen screen)
        {
            GameObject root = screen.gameObject;
            screen.TeamTab = Scenes.Child(root, "TeamTab", false);
            screen.OppTab = Scenes.Child(root, "OppTab", false);
            screen.Players = new List<MatchPlayerStats>();
            for (int i = 0; i < 10; i++)
            {
                screen.Players.Add(Scenes.Child(i < 5 ? screen.TeamTab : screen.OppTab, "Player " + i, true).AddComponent<MatchPlayerStats>());
            }
            screen.GlobalStatBlock = Scenes.Child(root, "GlobalStat", false);
            screen.Statistic = Scenes.Child(screen.GlobalStatBlock, "Statistic", true).AddComponent<MatchStatistic>();
            screen.PlayerProfile = Scenes.Child(root, "Profile", false).AddComponent<MatchPersonalStats>();
            screen.BombProgress = Scenes.Child(root, "BombProgress", false).AddComponent<MatchBombProgress>();

            // The view's player template carries its hit blinker; the view and the screen share
            // the camera.
            screen.View = Scenes.Child(root, "View", true).AddComponent<MatchView>();
            screen.View.PlayerTemplate = Scenes.Child(screen.View.gameObject, "Player", true).AddComponent<PlayerViewer>();
            screen.View.PlayerTemplate.PlayerHitBlinker = screen.View.PlayerTemplate.gameObject.AddComponent<PlayerHitBlinker>();
            screen.View.Bomb = Scenes.Child(screen.View.gameObject, "Bomb", true).AddComponent<BombController>();
            screen.Cam = screen.View.Cam = Scenes.Child(root, "Camera", true).AddComponent<CameraController>();
            screen.ZoomButton = Shapes.Wired(screen, "Zoom", "ToggleCamZoom");

            foreach (GameMatchCostumeData costume in CollectionMatchCostumes.GetInstance())
            {
                string id = costume.CostumeID;
                EngineLoop.RegisterResource("3D Assets/Chara/" + id, () => new GameObject(id).AddComponent<CharaSkin>().gameObject);
            }
        }

        /// <summary>
        /// The map: five areas (T spawn, mid, sites A and B, CT spawn) side by side, each a floor
        /// collider on the area layer (16) with a waypoint at its centre, walls (layer 17) between
        /// them, roads T spawn - mid - sites - CT spawn, each site's defend zone (layer 14), six
        /// camp spots and an initial route per side, and five start positions per side. The floor
        /// reaches well past the waypoints, so players pushed aside by fights stay on it.
        /// </summary>
        internal static void BuildMap()
        {
            GameObject root = new GameObject("Map");
            DataMap map = root.AddComponent<DataMap>();
            map.BombEnabled = true;
            map.AreaList = new List<MatchArea>();
            // The areas tile the floor without gaps: each is an x range (the sites split theirs
            // at z = 0), its waypoint at the centre of its part of the middle strip (x -50..50,
            // z -30..30); the floor reaches Margin further out on every side.
            const float Margin = 100f;
            float[][] floors = { new[] { -50f - Margin, -25f, -30f - Margin, 30f + Margin }, new[] { -25f, 5f, -30f - Margin, 30f + Margin }, new[] { 5f, 30f, -30f - Margin, 0f }, new[] { 5f, 30f, 0f, 30f + Margin }, new[] { 30f, 50f + Margin, -30f - Margin, 30f + Margin } };
            Vector3[] centres = { new Vector3(-37.5f, 0f, 0f), new Vector3(-10f, 0f, 0f), new Vector3(17.5f, 0f, -15f), new Vector3(17.5f, 0f, 15f), new Vector3(40f, 0f, 0f) };
            string[] names = { "TSpawn", "Mid", "SiteA", "SiteB", "CTSpawn" };
            List<MatchWaypoint> points = new List<MatchWaypoint>();
            for (int i = 0; i < floors.Length; i++)
            {
                GameObject areaObject = Part(names[i], root, new Vector3((floors[i][0] + floors[i][1]) / 2f, 0f, (floors[i][2] + floors[i][3]) / 2f), 16);
                BoxCollider floor = areaObject.AddComponent<BoxCollider>();
                floor.center = new Vector3(0f, -0.5f, 0f);
                floor.size = new Vector3(floors[i][1] - floors[i][0], 1f, floors[i][3] - floors[i][2]);
                MatchArea area = areaObject.AddComponent<MatchArea>();
                area.AreaName = names[i];
                MatchWaypoint point = Part(names[i] + " Point", root, centres[i], 0).AddComponent<MatchWaypoint>();
                point.Area = area;
                area.MainWaypoint = point;
                area.AllWaypoint = new List<MatchWaypoint> { point };
                area.ConnectWaypoint = new List<MatchWaypoint> { point };
                map.AreaList.Add(area);
                points.Add(point);
            }
            // The walls along the area borders block sight, not movement.
            float[][] walls = { new[] { -25f, 0f, 0.2f, 60f + 2 * Margin }, new[] { 5f, 0f, 0.2f, 60f + 2 * Margin }, new[] { 30f, 0f, 0.2f, 60f + 2 * Margin }, new[] { 17.5f, 0f, 25f, 0.2f } };
            foreach (float[] w in walls)
            {
                Part("Wall", root, new Vector3(w[0], 1.5f, w[1]), 17).AddComponent<BoxCollider>().size = new Vector3(w[2], 3f, w[3]);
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
                DataBomb bomb = Part("Bomb" + "AB"[s], root, centre.transform.position, 0).AddComponent<DataBomb>();
                bomb.BombCenter = centre;
                bomb.ZoneDefend = Part("Zone", bomb.gameObject, centre.transform.position, 14);
                BoxCollider zone = bomb.ZoneDefend.AddComponent<BoxCollider>();
                zone.center = new Vector3(0f, -0.5f, 0f);
                zone.size = new Vector3(25f, 1f, 30f);
                bomb.BombCampSpots = new List<SpotCamp>();
                for (int c = 0; c < 6; c++)
                {
                    SpotCamp camp = Part("Camp", bomb.gameObject, centre.transform.position + new Vector3(2 * c - 5, 0f, 5 - 10 * s), 0).AddComponent<SpotCamp>();
                    camp.CampDirection = 270f;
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
                map.TRStartPositions.Add(Part("TR" + i, root, centres[0] + new Vector3(0f, 0f, 2 * i - 4), 0).transform);
                map.CTStartPositions.Add(Part("CT" + i, root, centres[4] + new Vector3(0f, 0f, 2 * i - 4), 0).transform);
            }
            map.SpawnCamPositions = new List<Transform> { map.TRStartPositions[0], map.CTStartPositions[0] };
        }

        private static GameObject Part(string name, GameObject parent, Vector3 position, int layer)
        {
            GameObject go = Scenes.Child(parent, name, true);
            go.layer = layer;
            go.transform.position = position;
            return go;
        }
    }
}
