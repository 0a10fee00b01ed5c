/*
 * Tuning values and lookup tables for the Pellano (the player's house scene): level and synergy
 * limits, default room and layout ids, scene layer names, feature unlock texts, camera bounds and
 * avatar timing. UnlockableFeatures maps each feature key constant, plus literal "MissionWorld2"
 * to "MissionWorld10" keys, to its title and description. All members are static or const, so the
 * dictionary is built once when the class is first touched.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConstPellano
    {
        /// <summary>
        /// Points needed per level step.
        /// </summary>
        public const int PointToNextLevel = 100;
        /// <summary>
        /// Synergy Maksimum yang bisa dikumpulkan
        /// </summary>
        public const int MaxSynergy = 1000;

        /// <summary>
        /// Level Pellano untuk Avatar Pemain bisa mulai jalan-jalan (dan ngintip)
        /// Ini mengawali formula Comfort. Di bawah level ini, Comfort akan terus mengasilkan 0.
        /// Formulanya Comfor(level) = (level - PlayerWalkThreshold) / (PlayerWalkThreshold*3) * 100;
        /// Agar comfort optimum 100%, maka level pellano harus PlayerWalkThreshold*4.
        /// Jadi level 6 (PlayerWalkThreshold) adalah awal comfort, dan 6*4=24 adalah Comfort optimum.
        /// </summary>
        public const int PlayerWalkThreshold = 6;

        /// <summary>
        /// A level threshold three times PlayerWalkThreshold (6 × 3 = 18).
        /// </summary>
        public const int ChangePlayerThreshold = 18;
        public const int DefaultGHLevel = 1;
        public const int DefaultGHPoint = 0;
        /// <summary>
        /// DefaultGHLevel and DefaultGHPoint start a new Pellano at level 1 with 0 points.
        /// </summary>
        public const int DefaultOwnedPlayer= 5;
        public const int DefaultUnseenGHProgression = 0;
        /// <summary>
        /// Id for the base room, which has no "RM" prefix (see RoomGIDPrefix).
        /// </summary>
        public const string BaseRoomOwnedID = "BASE";
        public const string DefaultBaseWallID = "OBW0001";
        public const string DefaultBaseFloorID = "OBL0001";

        /// <summary>
        /// Plain strings; anything that looks up a layer or tag by these names depends on exact
        /// spelling, including spaces and case.
        /// </summary>
        public const string LayerClickedPellano = "Clicked 3D Pellano Object";
        public const string LayerPellanoEnviro = "3D Environment";
        public const string LayerPellanoFloor = "Pellano Floor";
        public const string PellanoWallTag = "Pellano Wall";
        /// <summary>
        /// Six entries, with the last two both 20, so reading past index 5 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static readonly int[] DefaultPlayerInPellano = new int[] { 9, 12, 15, 18, 20, 20 };

        // 3x3 Tiles
        public const int TileSize = 3;

        /// <summary>
        /// Prefix used to form room ids, unlike BaseRoomOwnedID.
        /// </summary>
        public const string RoomGIDPrefix = "RM";

        /// <summary>
        /// KIRI : W
        /// </summary>
        public const int TileDirectionTop = 0;

        /// <summary>
        /// ATAS : N
        /// </summary>
        public const int TileDirectionRight = 1;

        /// <summary>
        /// KANAN : E
        /// </summary>
        public const int TileDirectionBottom = 2;
        
        /// <summary>
        /// BAWAH : S
        /// </summary>
        public const int TileDirectionLeft = 3;

        /// <summary>
        /// Keys into UnlockableFeatures; each of these thirteen constants has an entry there, so
        /// the indexer finds them. Mission world entries have no constant and must be looked up
        /// with the literal "MissionWorld" plus the number.
        /// </summary>
        public const string ShopFeature = "Shop";
        public const string CupFeature = "Cup";
        public const string TrainingDrillFeature = "Training";
        public const string ChangeTeamLogoFeature = "ChangeTeamLogo";
        public const string SeePotentialFeature = "SeePotential";
        public const string BuildRoomFeature = "BuildRoom";
        public const string EvolveFeature = "Evolve";
        public const string MissionEvent = "MissionEvent";
        public const string HouseExpansion2Feature = "HouseExpansion2";
        public const string HouseExpansion3Feature = "HouseExpansion3";
        public const string HouseExpansion4Feature = "HouseExpansion4";
        public const string HouseExpansion5Feature = "HouseExpansion5";
        public const string HouseExpansion6Feature = "HouseExpansion6";

        /// <summary>
        /// Category labels, kept separate from the feature keys above.
        /// </summary>
        public const string MenuCategory = "Menu";
        public const string MissionCategory = "Mission";

        /// <summary>
        /// Title and description shown for an unlockable feature. default(UnlockableTexts) leaves
        /// both strings null and IsLinkable false, whereas the constructor defaults IsLinkable to
        /// true.
        /// </summary>
        public struct UnlockableTexts
        {
            public string Title;
            public string Desc;
            /// <summary>
            /// False for the see-potential and house-expansion entries and true for all others in
            /// UnlockableFeatures.
            /// </summary>
            public bool IsLinkable;

            public UnlockableTexts(string title, string desc, bool isLinkable = true)
            {
                Title = title;
                Desc = desc;
                IsLinkable = isLinkable;
            }
        }

        
        /// <summary>
        /// Dictionary keys must be unique, and a duplicate key throws while the static fields are
        /// being set up. This happens the first time ConstPellano is used.
        /// </summary>
        public static readonly Dictionary<string, UnlockableTexts> UnlockableFeatures = new Dictionary<string, UnlockableTexts>
        {
            {
                ShopFeature,
                new UnlockableTexts
                        ("Shop",
                        "Buy weapon, skin, costume and resources",
                        true)
            },
            {
                TrainingDrillFeature,
                new UnlockableTexts
                        ("Training Drill",
                        "Boost pro player's XP significantly using this feature",
                        true)
            },
            {
                MissionEvent,
                new UnlockableTexts
                        ("Special Mission Event",
                        "Unlock access to special mission events",
                        true)
            },
            {
                "MissionWorld2",
                new UnlockableTexts
                        ("Mission World 2",
                        "Unlock \"Garage Battle\" world on Mission",
                        true)
            },
            {
                CupFeature,
                new UnlockableTexts
                        ("Cup Invitation",
                        "Invitation to daily tounament",
                        true)
            },
            {
                ChangeTeamLogoFeature,
                new UnlockableTexts
                        ("Team Branding",
                        "Change your team logo",
                        isLinkable: true)
            },
            {
                "MissionWorld3",
                new UnlockableTexts
                        ("Mission World 3",
                        "Unlock \"Neighbourhood Skills\" world on Mission",
                        true)
            },
            {
                BuildRoomFeature,
                new UnlockableTexts
                        ("Build Room, Wallpaper, Floor tile color",
                        "Build room, change wallpaper, and flooring",
                        true)
            },
            {
                SeePotentialFeature,
                new UnlockableTexts
                        ("Potential Scouter Button",
                        "Unlock \"see potential\" button on every player profile",
                        isLinkable: false)
            },
            {
                "MissionWorld4",
                new UnlockableTexts
                        ("Mission World 4",
                        "Unlock \"Campus Playground\" world on Mission Menu",
                        true)
            },
            {
                HouseExpansion2Feature,
                new UnlockableTexts
                        ("House Expansion 7x7",
                        "Expand Pellano available on \"Furnish\" menu",
                        isLinkable: false)
            },
            {
                "MissionWorld5",
                new UnlockableTexts
                        ("Mission World 5",
                        "Unlock \"Preyground\" world on Mission",
                        true)
            },
            {
                EvolveFeature,
                new UnlockableTexts
                        ("Promotion",
                        "Promote your pro player to a higher rarity",
                        true)
            },
            {
                "MissionWorld6",
                new UnlockableTexts
                        ("Mission World 6",
                        "Unlock \"Local Tourney\" world on Mission",
                        true)
            },
            {
                HouseExpansion3Feature,
                new UnlockableTexts
                        ("House Expansion 9x9",
                        "Expand Pellano and move to the Suburb area",
                        isLinkable: false)
            },
            {
                "MissionWorld7",
                new UnlockableTexts
                        ("Mission World 7",
                        "Unlock \"Girl's Roundup\" world on Mission",
                        true)
            },
            {
                "MissionWorld8",
                new UnlockableTexts
                        ("Mission World 8",
                        "Unlock \"Burst Up\" world on Mission",
                        true)
            },
            {
                HouseExpansion4Feature,
                new UnlockableTexts
                        ("House Expansion 11x11",
                        "Expand Pellano available on \"Furnish\" menu",
                        isLinkable: false)
            },
            {
                "MissionWorld9",
                new UnlockableTexts
                        ("Mission World 9",
                        "Unlock \"Sub Machinery\" world on Mission",
                        true)
            },
            {
                "MissionWorld10",
                new UnlockableTexts
                        ("Mission World 10",
                        "Unlock \"No Rifle Town\" world on Mission",
                        true)
            },
            {
                HouseExpansion5Feature,
                new UnlockableTexts
                        ("House Expansion 13x13",
                        "Expand Pellano and move to the Resort area",
                        isLinkable: false)
            },
            {
                HouseExpansion6Feature,
                new UnlockableTexts
                        ("House Expansion 15x15",
                        "Expand Pellano available on \"Furnish\" menu",
                        isLinkable: false)
            },
        };

        public const int CameraZoomMax = 25;       // Lensa kamera zoom in sejauh 25
        public const int CameraZoomMin = 8;   // Lensa kamera zoom in sejauh 8
        public const float CameraZoomSpeed = 0.25f;   // Besarnya lompatan scroll wheel mouse

        public const int CameraRotationSpeed = 1;    // kecepatan putar scamera. maksimum 1. Dengan 1, dia akan berputar 1 derajat.

        /// <summary>
        /// Scales how far the camera moves per drag.
        /// </summary>
        public const float CameraDefaultDragSpeed = 0.8f;
        /// <summary>
        /// The int literal 15 is stored as the float 15f.
        /// </summary>
        public const float CameraDefaultFOV = 15;

        

        /// <summary>
        /// X and Z are both clamped to -25..0, a 25 by 25 range that matches the CameraZoomMax
        /// value.
        /// </summary>
        public const float CameraPosXMax = 0;
        public const float CameraPosXMin = -25;

        public const float CameraPosZMax = 0;
        public const float CameraPosZMin = -25;

        /// <summary>
        /// Ends with a slash so a furniture asset name can be appended directly.
        /// </summary>
        public const string PathResourcesFurniture = "3D Assets/Furniture/";
        /// <summary>
        /// Message text for a failed need lookup.
        /// </summary>
        public const string PlayerNeedNotFound = "Cannot found player need.";

        /// <summary>
        /// Radius and spacing for avatar walking and spawning.
        /// </summary>
        public const float WalkRadius = 7f;
        public const float SpawnGap = 2f;
        /// <summary>
        /// TogetherTime (180) is longer than SubtituteTime (120); the units depend on the code that
        /// reads them.
        /// </summary>
        public const float TogetherTime = 180f;
        public const float SubtituteTime = 120f;

        public const int BaseAvoidanceProperty = 11;
        /// <summary>
        /// -1 lies outside every zero-based index, so it marks that no lineup slot is chosen.
        /// </summary>
        public const int DefaultLineupIndex = -1;
        /// <summary>
        /// Computed at compile time as 43200; read as seconds, that is 12 hours.
        /// </summary>
        public const int FreeGoldDelay = 12 * 3600;

        /// <summary>
        /// Lock levels for shop furniture (2) and rooms (10).
        /// </summary>
        public const int ShopFurnitureAddedLockLevel = 2;
        public const int ShopRoomAddedLockLevel = 10;

        public const float AnimationSpeed = 0.75f;
        /// <summary>
        /// Extra member slots added on top of a base count.
        /// </summary>
        public const int AddedMaxMember = 2;
    }
}
