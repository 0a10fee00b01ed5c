// Stands in for the game's server: leaderboards (the users in memory and the game data's
// "LeaderboardBots"), other teams' profiles (user.getuserother, users and bot teams),
// achievements (progress added; each tier claimed once, in order, when its requirement is met),
// the profile edit of registration and the tutorial progress, which the actions that end a section
// of it keep too (EndsSection).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class MiscActions
    {
        /// <summary>TutorialManager.FinalSection: the tutorial is over.</summary>
        private const int TutorialFinal = 20;

        /// <summary>RegisterTutorialSequence's name rule (3 to 15 letters, digits and ,.'- with
        /// single spaces).</summary>
        private const string NamePattern = "(?=^[a-z0-9,.'-]{1,}(?:[ ][a-z0-9,.'-]{1,})*$).{3,15}$";

        public static void Register(Server server)
        {
            server.Actions["leaderboard.global_mmr"] = c => TeamBoard(c, "MMR", false);
            server.Actions["leaderboard.global_fans"] = c => TeamBoard(c, "Fans", false);
            server.Actions["leaderboard.local_mmr"] = c => TeamBoard(c, "MMR", true);
            server.Actions["leaderboard.local_fans"] = c => TeamBoard(c, "Fans", true);
            server.Actions["leaderboard.player_kill"] = c => PlayerBoard(c, true);
            server.Actions["leaderboard.player_fans"] = c => PlayerBoard(c, false);
            server.Actions["user.getuserother"] = UserOther;
            server.Actions["achivement.progressadd"] = c => AchievementProgress(c, true);
            server.Actions["achivement.progressset"] = c => AchievementProgress(c, false);
            server.Actions["achivement.claim"] = Economy.Atomic(AchievementClaim);
            server.Actions["profile.editchardata"] = EndsSection(TutorialManager.CreateTeamSection, EditCharData);
            server.Actions["tutorial.settutprogress"] = SetTutorial;
            server.Actions["tutorial.skiptutorial"] = SkipTutorial;
        }

        #region Leaderboards
        private class Entry
        {
            public string ID;
            public JObject Row;
            public int Score;
        }

        /// <summary>Teams by MMR or fans (a team's Synergy), best first; "local" keeps one country.
        /// Ranks are 0-based; no past season is kept, so Previous is null.</summary>
        private static JToken TeamBoard(ActionContext context, string kind, bool local)
        {
            string country = (string)context.ActData["Country"];
            List<Entry> entries = new List<Entry>();
            foreach (User user in context.Server.Users.Values)
            {
                JObject charData = (JObject)user.Details["UserCharData"];
                int score = kind == "MMR" ? (int)charData["MMRData"]["Value"] : (int)charData["Synergy"];
                entries.Add(TeamEntry(user.UserID, charData["TeamData"], (string)charData["Nationality"], score));
            }
            foreach (JToken bot in context.Server.Data.Content["LeaderboardBots"])
            {
                string botID = (string)bot["UserID"];
                JToken team = context.Server.Data.Find("GameMissionTeam", "UserID", botID)["TeamData"];
                string nationality = (string)MatchActions.BotPlayer(context.Server, (string)team["BotSeat"][0]["PlayerID"])["Nationality"];
                entries.Add(TeamEntry(botID, team, nationality, (int)bot[kind]));
            }
            if (local)
            {
                entries = entries.Where(e => (string)e.Row["Nationality"] == country).ToList();
            }
            JObject reply = Page(context, entries);
            reply["Self"] = null;
            if ((bool?)context.ActData["GetSelfRank"] == true)
            {
                List<Entry> sorted = Sorted(entries);
                int rank = sorted.FindIndex(e => e.ID == context.User.UserID);
                if (rank >= 0)
                {
                    reply["Self"] = new JObject { { "Rank", rank }, { "Score", sorted[rank].Score } };
                }
            }
            return reply;
        }

        private static Entry TeamEntry(string userID, JToken team, string nationality, int score)
        {
            JObject row = new JObject
            {
                { "Logo", team["Logo"] },
                { "Score", score },
                { "Name", team["Name"] },
                { "Nationality", nationality },
                { "UserID", userID },
            };
            return new Entry { ID = userID, Row = row, Score = score };
        }

        /// <summary>Every user's players by kills, or by fans (the data keeps no fans per player,
        /// so a player's Level stands for them).</summary>
        private static JToken PlayerBoard(ActionContext context, bool kills)
        {
            List<Entry> entries = new List<Entry>();
            foreach (User user in context.Server.Users.Values)
            {
                JToken team = user.Details["UserCharData"]["TeamData"];
                foreach (JToken player in user.Details["UserPlayerList"])
                {
                    int score = kills ? (int)player["MatchStats"]["Kill"] : (int)player["Level"];
                    JObject row = new JObject
                    {
                        { "Logo", team["Logo"] },
                        { "Score", score },
                        { "Name", player["Name"] },
                        { "Nationality", player["Nationality"] },
                        { "Avatar", player["PellaNo"]["Avatar"].DeepClone() },
                        { "PlayerID", player["PlayerID"] },
                    };
                    entries.Add(new Entry { ID = user.UserID + "/" + (string)player["PlayerID"], Row = row, Score = score });
                }
            }
            return Page(context, entries);
        }

        private static List<Entry> Sorted(List<Entry> entries)
        {
            return entries.OrderByDescending(e => e.Score).ThenBy(e => e.ID, StringComparer.Ordinal).ToList();
        }

        /// <summary>Rows StartIdx to LastIdx (inclusive) of the sorted board.</summary>
        private static JObject Page(ActionContext context, List<Entry> entries)
        {
            List<Entry> sorted = Sorted(entries);
            int start = Math.Max(0, (int?)context.ActData["StartIdx"] ?? 0);
            int last = Math.Min(sorted.Count - 1, (int?)context.ActData["LastIdx"] ?? -1);
            JArray rows = new JArray();
            for (int i = start; i <= last; i++)
            {
                rows.Add(sorted[i].Row);
            }
            return new JObject
            {
                { "Error", Server.ErrorNone },
                { "IsLastIdx", last >= sorted.Count - 1 },
                { "LeaderboardCount", sorted.Count },
                { "RankList", rows },
                { "Previous", null },
            };
        }
        #endregion

        #region Other teams
        /// <summary>OtherUserCharData and the members (OtherUserPlayerData) of a user, or of a bot
        /// team of the game data (its TeamData carries "BotSeat").</summary>
        private static JToken UserOther(ActionContext context)
        {
            string userID = (string)context.ActData["UserID"];
            User other;
            if (userID != null && context.Server.Users.TryGetValue(userID, out other))
            {
                JObject charData = (JObject)other.Details["UserCharData"];
                JObject profile = new JObject();
                foreach (string key in new[] { "UserID", "UserName", "Nationality", "MMRData", "Synergy", "PellaNo", "TeamData" })
                {
                    profile[key] = charData[key].DeepClone();
                }
                JArray players = new JArray();
                foreach (JToken member in charData["TeamData"]["Members"])
                {
                    JObject player = (JObject)Economy.FindPlayer(other, (string)member).DeepClone();
                    player.Remove("Potential");
                    player.Remove("PendingExp");
                    players.Add(player);
                }
                return new JObject { { "OppCharData", profile }, { "OppPlayerList", players } };
            }

            JToken bot = userID == null ? null : context.Server.Data.Find("GameMissionTeam", "UserID", userID);
            if (bot == null)
            {
                throw Economy.Refuse("unknown user");
            }
            JObject team = (JObject)bot["TeamData"].DeepClone();
            JArray members = new JArray();
            JArray botPlayers = new JArray();
            foreach (JToken seat in team["BotSeat"])
            {
                members.Add(seat["PlayerID"]);
                botPlayers.Add(MatchActions.BotPlayer(context.Server, (string)seat["PlayerID"]));
            }
            team["Members"] = members;
            team["PIN"] = string.Empty;
            team["Win"] = 0;
            team["TotalPlay"] = 0;
            team["MaxMembers"] = members.Count;
            JToken entry = context.Server.Data.Content["LeaderboardBots"].FirstOrDefault(b => (string)b["UserID"] == userID);
            int mmr = entry == null ? 0 : (int)entry["MMR"];
            JObject botProfile = new JObject
            {
                { "UserID", userID },
                { "UserName", team["Name"] },
                { "Nationality", botPlayers[0]["Nationality"] },
                { "MMRData", new JObject { { "Value", mmr }, { "HighestValue", mmr }, { "Level", MatchActions.RankLevel(context.Server, mmr) } } },
                { "Synergy", entry == null ? 0 : (int)entry["Fans"] },
                { "PellaNo", new JObject { { "CurrentPoint", 0 }, { "Level", 1 }, { "MaxLevel", 1 } } },
                { "TeamData", team },
            };
            return new JObject { { "OppCharData", botProfile }, { "OppPlayerList", botPlayers } };
        }
        #endregion

        #region Achievements
        private static JToken AchievementProgress(ActionContext context, bool add)
        {
            string achievementID = (string)context.ActData["AchievementID"];
            if (achievementID == null || context.Server.Data.Find("GameAchievement", "AchievementID", achievementID) == null)
            {
                throw Economy.Refuse("unknown achievement");
            }
            JObject achievements = (JObject)context.User.Details["UserCharData"]["Achievements"];
            JObject progress = (JObject)achievements[achievementID];
            if (progress == null)
            {
                progress = new JObject { { "Progress", 0 }, { "LastClaimed", 0 } };
                achievements[achievementID] = progress;
            }
            int value = (int?)context.ActData["Progress"] ?? 0;
            progress["Progress"] = add ? (int)progress["Progress"] + value : value;
            return new JObject { { "AchievementID", achievementID }, { "CurrentProgress", progress["Progress"] } };
        }

        /// <summary>Tier is the index of the next tier to claim (LastClaimed counts the claimed
        /// ones); it must be reached. Anything else, such as a tier claimed before, is refused.</summary>
        private static JToken AchievementClaim(ActionContext context)
        {
            string achievementID = (string)context.ActData["AchievementID"];
            int tier = (int?)context.ActData["Tier"] ?? -1;
            JToken data = achievementID == null ? null : context.Server.Data.Find("GameAchievement", "AchievementID", achievementID);
            JObject charData = (JObject)context.User.Details["UserCharData"];
            JToken progress = achievementID == null ? null : charData["Achievements"][achievementID];
            if (data == null || progress == null || tier != (int)progress["LastClaimed"] || tier >= data["Tier"].Count()
                || (int)progress["Progress"] < (int)data["Tier"][tier]["Requirement"])
            {
                throw Economy.Refuse("tier claimed or not reached");
            }
            progress["LastClaimed"] = tier + 1;
            HomeRewards rewards = new HomeRewards(context);
            rewards.Add(data["Tier"][tier]["Rewards"]);
            JObject reply = rewards.Reply();
            reply["AchievementID"] = achievementID;
            reply["NewGHSKin"] = new JArray();
            reply["NewMatchSkin"] = new JArray();
            reply["NewCard"] = new JArray();
            reply["NewExp"] = new JArray();
            return reply;
        }
        #endregion

        #region Profile and tutorial
        /// <summary>The name (team and user), logo and nationality chosen at registration.</summary>
        private static JToken EditCharData(ActionContext context)
        {
            string name = (string)context.ActData["UserName"];
            string logo = (string)context.ActData["Logo"];
            string nationality = (string)context.ActData["Nationality"];
            if (name == null || !Regex.IsMatch(name, NamePattern, RegexOptions.IgnoreCase) || string.IsNullOrEmpty(logo) || string.IsNullOrEmpty(nationality))
            {
                throw Economy.Refuse("invalid name");
            }
            JObject charData = (JObject)context.User.Details["UserCharData"];
            charData["UserName"] = name;
            charData["Nationality"] = nationality;
            charData["TeamData"]["Name"] = name;
            charData["TeamData"]["Logo"] = logo;
            return new JObject();
        }

        /// <summary>The action that ends that section of the tutorial (TutorialManager's numbers):
        /// done by a user in the section, it keeps the step the client takes with it.</summary>
        public static Func<ActionContext, JToken> EndsSection(int section, Func<ActionContext, JToken> action)
        {
            return context =>
            {
                JToken reply = action(context);
                if (InSection(context.User, section))
                {
                    context.User.Details["UserCharData"]["Tutorial"]["Progress"] = section;
                }
                return reply;
            };
        }

        /// <summary>True while the user is in that section of the tutorial (its Progress just below it).</summary>
        public static bool InSection(User user, int section)
        {
            return (int)user.Details["UserCharData"]["Tutorial"]["Progress"] == section - 1;
        }

        private static JToken SetTutorial(ActionContext context)
        {
            context.User.Details["UserCharData"]["Tutorial"]["Progress"] = (int?)context.ActData["TutorialProgress"] ?? 0;
            return new JObject();
        }

        private static JToken SkipTutorial(ActionContext context)
        {
            context.User.Details["UserCharData"]["Tutorial"]["Progress"] = TutorialFinal;
            return new JObject();
        }
        #endregion
    }
}
