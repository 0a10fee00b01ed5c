/*
 * Holds the game's UI colour palette as hard-coded RGBA values: per-rarity card arrays, rank,
 * frame and leaderboard colours, a fallback set for cards without a tactic, and cup-event colours.
 * The instance data sits on a lazily created singleton, while most helpers are static and pick one
 * of two literal colours from a bool. The Set* helpers write the chosen colour straight onto NGUI
 * sprites, labels or a ButtonTELVILIO. The cup helpers read their palette through GetInstance,
 * which builds the singleton on first use. The string helpers return hex colour codes or wrap text
 * in colour tags for labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    /// <summary>
    /// Every colour array is built once per instance in the constructor. The fields are public and
    /// mutable, so a caller's edits last only until Destroy drops the instance.
    /// </summary>
    public class UtilColor
    {
        #region Singleton
        /// <summary>
        /// Stays null until the first GetInstance call and goes back to null after Destroy.
        /// </summary>
        private static UtilColor Instance;

        /// <summary>
        /// This holds six entries, parallel to the other rarity arrays. Only indices 4 and 5 hold
        /// two gradient stops; indices 0 to 3 are empty lists, so callers must handle a gradient
        /// with no stops.
        /// </summary>
        public List<Color32>[] GradientRarityCardColor = null;

        /// <summary>
        /// Like the outline, border and header arrays, this has six entries, and indices 0 and 1
        /// hold identical values in every one of them. An index of 6 or more throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Color32[] TintRarityCardColor = null;

        public Color32[] OutlineRarityCardColor = null;

        public Color32[] BorderRarityCardColor = null;

        public Color32[] HeaderRarityCardColor = null;

        /// <summary>
        /// This has five entries, unlike the six-entry rarity arrays, so it must not be indexed
        /// with the same value.
        /// </summary>
        public Color32[] RankStripeColor = null;

        /// <summary>
        /// This has seven entries.
        /// </summary>
        public Color32[] PlayerFrameColor = null;

        public Color32 CurrentMMRRankRewardsColor = new Color32();

        /// <summary>
        /// This has four entries.
        /// </summary>
        public Color32[] LeaderboardBlocksColor = null;

        public NoTacticColor NoTacticColorData = null;

        public CupColor CupColorData = null;

        public UtilColor()
        {
            // The grey and blue lists are created but never filled, so their slots in the gradient
            // array stay empty.
            var grey = new List<Color32>();
            var blue = new List<Color32>();
            var gold = new List<Color32>();
            var platinum = new List<Color32>();
            gold.Add(new Color32(254, 212, 255, 255));
            gold.Add(new Color32(252, 73, 255, 255));
            platinum.Add(new Color32(255, 113, 227, 255));
            platinum.Add(new Color32(255, 217, 56, 255));
            // The list order fixes which index maps to which gradient: two fresh empty lists
            // first, then grey, blue, gold and platinum.
            GradientRarityCardColor = new List<Color32>[]
            {
                new List<Color32>(), new List<Color32>(),
                grey, blue, gold, platinum
            };

            TintRarityCardColor = new Color32[]
            {
                new Color32(193, 193, 193, 255), new Color32(193, 193, 193, 255), new Color32(229, 229, 229, 255), new Color32(147, 214, 253, 255), new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255)
            };

            OutlineRarityCardColor = new Color32[]
            {
                new Color32(0, 0, 0, 255), new Color32(0, 0, 0, 255), new Color32(0, 0, 0, 255), new Color32(0, 0, 0, 255), new Color32(79, 0, 73, 255), new Color32(92, 0, 0, 255)
            };

            BorderRarityCardColor = new Color32[]
            {
                new Color32(150, 150, 150, 255), new Color32(150, 150, 150, 255), new Color32(255, 255, 255, 255), new Color32(0, 181, 255, 255), new Color32(255, 51, 251, 255), new Color32(255, 185, 0, 255)
            };

            HeaderRarityCardColor = new Color32[]
            {
                new Color32(43, 43, 43, 255), new Color32(43, 43, 43, 255), new Color32(255, 255, 255, 255), new Color32(0, 181, 255, 255), new Color32(255, 51, 251, 255), new Color32(255, 185, 0, 255)
            };

            RankStripeColor = new Color32[]
            {
                new Color32(255, 99, 0, 255), new Color32(206, 206, 206, 255), new Color32(255, 174, 0, 255), new Color32(50, 190, 140, 255), new Color32(204, 137, 255, 255)
            };

            PlayerFrameColor = new Color32[]
            {
                new Color32(52, 60, 65, 255), new Color32(135, 185, 255, 255), new Color32(227, 122, 43, 255), new Color32(249, 249, 249, 255),
                new Color32(255, 211, 0, 255), new Color32(255, 0, 0, 255), new Color32(255, 250, 0, 255)
            };

            CurrentMMRRankRewardsColor = new Color32(55, 179, 74, 255);

            LeaderboardBlocksColor = new Color32[]
            {
                new Color32(255, 209, 88, 255), new Color32(201, 201, 201, 255), new Color32(255, 172, 158,255), new Color32(141, 189, 255, 255)
            };

            NoTacticColorData = new NoTacticColor();
            CupColorData = new CupColor();
        }


        /// <summary>
        /// Creates the instance lazily on first call and returns the same object afterwards. A call
        /// after Destroy builds a new instance with freshly constructed arrays.
        /// </summary>
        public static UtilColor GetInstance() {
            if (Instance == null) {
                Instance = new UtilColor ();
            }

            return Instance;
        }

        /// <summary>
        /// Only clears the static reference. Code that kept the old instance still sees the old
        /// object, and the gradeIndices cache is not touched.
        /// </summary>
        public static void Destroy() {
            Instance = null;
        }
        #endregion

        /// <summary>
        /// Holds single values that match the per-rarity fields by name. It is used in place of an
        /// array lookup when there is no tactic, and its gradient list is empty.
        /// </summary>
        public class NoTacticColor
        {
            public Color32 OutlineRarityCardColor;

            public Color32 BorderRarityCardColor;

            public Color32 HeaderRarityCardColor;

            public Color32 TintRarityCardColor;

            public List<Color32> GradientRarityCardColor;

            public NoTacticColor()
            {
                GradientRarityCardColor = new List<Color32>();
                TintRarityCardColor = new Color32(193, 193, 193, 255);
                HeaderRarityCardColor = new Color32(58, 78, 106, 255);
                BorderRarityCardColor = new Color32(58, 78, 106, 255);
                OutlineRarityCardColor = new Color32(0, 0, 0, 255);
            }
        }

        /// <summary>
        /// All values come from field initializers, so each UtilColor instance gets its own copy.
        /// GalleryColors is a mutable dictionary shared by every caller of that instance.
        /// </summary>
        public class CupColor
        {
            public Color32 UpcomingColor = new Color32(0, 97, 255, 255);

            public Color32 OngoingColor = new Color32(255, 237, 0, 255);

            public Color32 ClosedColor = new Color32(143, 143, 143, 255);

            public Color32 LiveColor = new Color32(15, 197, 0, 255);

            public Color32 TextClosedColor = new Color32(198, 198, 198, 255);

            public Color32 TextNormalColor = new Color32(38, 38, 38, 255);

            public Color32 WhiteColor = new Color32(255, 255, 255, 255);

            public Color32 BlackColor = new Color32(0, 0, 0, 255);

            public Color32 TimerUpcomingColor = new Color32(255, 0, 0, 255);

            public Color32 TimerClosedColor = new Color32(109, 109, 109, 255);

            /// <summary>
            /// Keys use the default case-sensitive string comparer, so "gold" does not match "GOLD"
            /// and falls back to GalleryDefaultColor.
            /// </summary>
            public Dictionary<string, Color32> GalleryColors = new Dictionary<string, Color32>
            {
                { "BRONZE", new Color32(243, 124, 95, 255) },
                { "SILVER", new Color32(231, 231, 231, 255) },
                { "GOLD", new Color32(246, 212, 6, 255) },
                { "PLATINUM", new Color32(251, 24, 8, 255) },
                { "DIAMOND", new Color32(4, 217, 243, 255) },
                { "MASTER", new Color32(218, 0, 255, 255) },
                { "FFA", new Color32(102, 226, 47, 255) }
            };

            public Color32 GalleryDefaultColor = new Color32(255, 144, 77, 255);
        }

        /// <summary>
        /// Returns Color through the implicit Color32 conversion, which divides each channel by
        /// 255. For example, (255, 74, 92, 255) becomes roughly (1, 0.29, 0.36, 1).
        /// </summary>
        public static Color GetMatchSideColor(bool isT)
        {
            Color32 result = isT ? new Color32(255, 74, 92, 255) : new Color32(39, 204, 255, 255);
            return result;
        }

        /// <summary>
        /// This is the same RGBA as GetMatchSideColor written as hex: 255, 74, 92 gives FF4A5C and
        /// 39, 204, 255 gives 27CCFF, each followed by FF alpha.
        /// </summary>
        public static string GetMatchTraitActiveSide(bool isT)
        {
            return isT ? "FF4A5CFF" : "27CCFFFF";
        }

        public static string GetMatchTraitEffectSide(bool isT)
        {
            return isT ? "FFC3C9FF" : "8DE4FFFF";
        }

        public static Color GetCardSideColor(bool isT)
        {
            Color32 result = isT ? new Color32(255, 54, 54, 255) : new Color32(0, 117, 188, 255);
            return result;
        }

        public static Color GetNoTacticNameColor()
        {
            Color32 result = new Color32(255, 255, 255, 255);
            return result;
        }

        public static Color GetFillerBarColor(bool isMax)
        {
            Color32 result = isMax ? new Color32(150, 0, 0, 255) : new Color32(0, 150, 107, 255);
            return result;
        }

        public static Color GetIconTeamColor(bool isTero)
        {
            Color32 result = isTero ? new Color32(208, 33, 23, 255) : new Color32(0, 121, 182, 255);
            return result;
        }

        public static Color GetBlockTeamColor(bool isTero)
        {
            Color32 result = isTero ? new Color32(253, 120, 112, 255) : new Color32(131, 214, 255, 255);
            return result;
        }

        public static Color GetBlockPellanoColor()
        {
            Color32 result = new Color32(255, 198, 83, 255);
            return result;
        }

        public static Color GetPellanoBarAdditionColor(bool isPositive)
        {
            // The explicit cast is needed because the two ternary branches are Color and Color32,
            // which share no implicit conversion in that direction.
            return isPositive ? Color.white : (Color)new Color32(255, 140, 77, 255);
        }

        public static string GetCardUIEffectLabel(bool isIncrease)
        {
            // Unlike the other hex helpers, this returns six digits with no alpha pair.
            return isIncrease ? "007010" : "000000";
        }

        public static Color GetSkinCardBackgroundColor(EnumCostume type)
        {
            if (UtilCostume.IsMatchType(type))
            {
                // Every match type except MatchCT takes the first colour; these values equal
                // GetBlockTeamColor, and the non-match value equals GetBlockPellanoColor.
                Color32 result = type != EnumCostume.MatchCT ? new Color32(253, 120, 112, 255) : new Color32(131, 214, 255, 255);
                return result;
            }
            return new Color32(255, 198, 83, 255);
        }

        public static Color GetSkinCardBorderColor(bool isMatch)
        {
            Color32 result = isMatch ? new Color32(255, 190, 51, 255) : new Color32(0, 181, 255, 255);
            return result;
        }

        /// <summary>
        /// Returns a fresh three-element array on each call, so callers may modify it freely. Index
        /// order matters: for non-default weapons, entry 2 is white.
        /// </summary>
        public static Color32[] GetTacticWeaponDisplayColor(bool isDefaultWeapon)
        {
            Color32[] result = new Color32[3];
            if (isDefaultWeapon)
            {
                result[0] = new Color32(201, 226, 255, 255);
                result[1] = new Color32(201, 226, 255, 255);
                result[2] = new Color32(189, 212, 255, 255);
            }
            else
            {
                result[0] = new Color32(255, 213, 77, 255);
                result[1] = new Color32(255, 231, 182, 255);
                result[2] = new Color32(255, 255, 255, 255);
            }
            return result;
        }

        public static Color GetButtonGachaColor(bool isPremium)
        {
            Color32 result = isPremium ? new Color32(255, 255, 255, 255) : new Color32(0, 150, 107, 255);
            return result;
        }

        public static Color GetShopFurnitureColor(bool isShop)
        {
            return isShop ? new Color32(255, 231, 131, 255) : new Color32(225, 237, 255, 255);
        }

        // apply [c] on system String
        public static string GetColoredString(string color, string text)
        {
            // An empty or null colour returns the text without markup. Otherwise the text sits
            // between the [c][colour] opening tags and the [-][/c] closing tags. For example,
            // ("F00C3FFF", "F") gives "[c][F00C3FFF]F[-][/c]".
            return string.IsNullOrEmpty(color) ? string.Format("{0}", text) : string.Format("[c][{1}]{0}[-][/c]", text, color);
        }

        /// <summary>
        /// Returns a hex colour only for "F" and "S". A null grade, an unknown grade, any lowercase
        /// grade and grades A to E all return an empty string, which makes GetColoredString leave
        /// the text plain.
        /// </summary>
        public static string GetGradeColor(string grade)
        {
            if (grade != null)
            {
                // The lookup table is built on the first non-null call and then reused for every
                // later call.
                if (gradeIndices == null)
                {
                    gradeIndices = new Dictionary<string, int>(7)
                    {
                        {
                            "A",
                            0
                        },
                        {
                            "B",
                            1
                        },
                        {
                            "C",
                            2
                        },
                        {
                            "D",
                            3
                        },
                        {
                            "E",
                            4
                        },
                        {
                            "F",
                            5
                        },
                        {
                            "S",
                            6
                        }
                    };
                }
                int num2;
                // The lookup is case-sensitive, so "s" is not found and drops through to the empty
                // return.
                if (gradeIndices.TryGetValue(grade, out num2))
                {
                    switch (num2)
                    {
                        case 0:
                            return string.Empty;
                        case 1:
                            return string.Empty;
                        case 2:
                            return string.Empty;
                        case 3:
                            return string.Empty;
                        case 4:
                            return string.Empty;
                        case 5:
                            return "F00C3FFF";
                        case 6:
                            return "049DF0FF";
                    }
                }
            }
            return string.Empty;
        }

        public static string GetGradeColoredString(string grade)
        {
            // For grade "S" this gives "[c][049DF0FF]S[-][/c]", while grade "A" comes back
            // unchanged as "A". A null grade formats to an empty string.
            return GetColoredString(GetGradeColor(grade), grade);
        }

        public static string GetPowerColoredString(string power, bool isFavorite)
        {
            // Non-favourite values return the input unchanged, including null.
            return isFavorite ? GetColoredString("0DAC00FF", power) : power;
        }

        // set Missions colors
        public static void SetBGMissionColor(UISprite sprite, bool isDone)
        {
            // The BG and button mission helpers use the same pair of colours, so changing one
            // without the other makes them diverge.
            Color32 color = isDone ? new Color32(11, 210, 34, 255) : new Color32(182, 0, 125, 255);
            sprite.color = color;
        }

        public static void SetButtonMissionColor(ButtonTELVILIO sprite, bool isDone)
        {
            Color32 color = isDone ? new Color32(11, 210, 34, 255) : new Color32(182, 0, 125, 255);
            // The same colour goes to both the normal and the disabled setter, so the button keeps
            // its mission colour either way.
            sprite.SetColor(color);
            sprite.SetDisableColor(color);
        }

        public static void SetBorderMissionColor(UISprite sprite, bool isDone)
        {
            Color32 color = isDone ? new Color32(0, 158, 14, 255) : new Color32(255, 255, 255, 255);
            sprite.color = color;
        }

        public static void SetBackgroundMemberColor(UISprite sprite, bool isLineUp)
        {
            Color32 color = isLineUp ? new Color32(217, 255, 202, 255) : new Color32(255, 255, 255, 255);
            sprite.color = color;
        }

        // set Drill colors
        public static void SetLabelDrillMemberCountColor(UILabel label, bool isAnySacrificed)
        {
            Color32 color = isAnySacrificed ? new Color32(255, 49, 57, 255) : new Color32(255, 255, 255, 255);
            label.color = color;
        }

        public static void SetLabelDrillOVRColor(UILabel label, bool isUp)
        {
            Color32 color = isUp ? new Color32(0, 167, 1, 255) : new Color32(38, 38, 38, 255);
            label.color = color;
        }

        // set Cup colors

        public static void SetCupTimerColor(UILabel label, bool isOngoing)
        {
            // Each cup helper goes through GetInstance, which creates the singleton if none exists
            // yet.
            CupColor colorData = GetInstance().CupColorData;
            // An ongoing timer takes TimerUpcomingColor (255, 0, 0); any other timer is white.
            Color32 color = isOngoing ? colorData.TimerUpcomingColor : colorData.WhiteColor;
            label.color = color;
        }

        public static void SetCupTimeInformationColor(UILabel label, bool isOngoing)
        {
            CupColor colorData = GetInstance().CupColorData;
            // This differs from SetCupTimerColor only in the false branch, which uses
            // TimerClosedColor (109, 109, 109) instead of white.
            Color32 color = isOngoing ? colorData.TimerUpcomingColor : colorData.TimerClosedColor;
            label.color = color;
        }

        public static void SetCupStatusColorUpcoming(UISprite background, UILabel text)
        {
            CupColor colorData = GetInstance().CupColorData;
            background.color = colorData.UpcomingColor;
            text.color = colorData.WhiteColor;
        }

        public static void SetCupStatusColorLive(UISprite background, UILabel text)
        {
            CupColor colorData = GetInstance().CupColorData;
            background.color = colorData.LiveColor;
            text.color = colorData.WhiteColor;
        }

        public static void SetCupStatusColorClosed(UISprite background, UILabel text)
        {
            CupColor colorData = GetInstance().CupColorData;
            background.color = colorData.ClosedColor;
            // Closed is the only status with black text, set against the grey ClosedColor
            // background.
            text.color = colorData.BlackColor;
        }

        public static void SetCupChecklistColor(UISprite background, bool isWin)
        {
            background.color = isWin ? new Color32(35, 221, 0, 255) : new Color32(255, 0, 0, 255);
        }

        public static void SetCupProgressColor(UISprite icon, UISprite background, UISprite progress, bool isWin)
        {
            CupColor colorData = GetInstance().CupColorData;
            // Only the losing icon colour comes from the shared CupColor data; every other colour
            // here is a literal.
            icon.color = isWin ? new Color32(0, 95, 167, 255) : colorData.TimerClosedColor;
            background.color = isWin ? new Color32(19, 107, 174, 255) : new Color32(64, 64, 64, 255);
            progress.color = isWin ? new Color32(0, 255, 55, 255) : new Color32(174, 174, 174, 255);
        }

        public static void SetCupGalleryItemColor(UISprite item, string type)
        {
            Dictionary<string, Color32> galleryColors = GetInstance().CupColorData.GalleryColors;
            // A null type throws ArgumentNullException from the dictionary. A key that is missing,
            // or in the wrong case, gets GalleryDefaultColor.
            if (galleryColors.ContainsKey(type))
            {
                item.color = galleryColors[type];
            }
            else
            {
                item.color = GetInstance().CupColorData.GalleryDefaultColor;
            }
        }


        public static void SetCardBulletPointColor(UISprite icon, string iconString)
        {
            // The static string.Equals returns false for a null iconString, so null gets the
            // orange colour.
            bool flag = string.Equals(iconString, "icon_stat_tactic");
            icon.color = (flag ? new Color32(255, 255, 255, 255) : new Color32(255, 148, 0, 255));
        }

        /// <summary>
        /// Lazily filled by GetGradeColor and kept for the lifetime of the process; Destroy does
        /// not reset it.
        /// </summary>
        private static Dictionary<string, int> gradeIndices;
    }
}
