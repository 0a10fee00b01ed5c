// Stands in for the game's server: the member actions. train.trainplayer (sacrifices feed a
// player exp for BCoins), popup.profile (costumes worn), popup.profile.dismiss (a player leaves
// for BCoins) and player.unlock_randompotential / unlock_allpotential (potential revealed), each
// with the prices and rules the client shows and applies (ContainerMemberDrill, UtilAction,
// PopupRevealPotential, SelectSkinContainer).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class MemberActions
    {
        public static void Register(Server server)
        {
            server.Actions["train.trainplayer"] = Economy.Atomic(TrainPlayer);
            server.Actions["popup.profile"] = Economy.Atomic(Profile);
            server.Actions["popup.profile.dismiss"] = Economy.Atomic(Dismiss);
            server.Actions["player.unlock_randompotential"] = Economy.Atomic(UnlockRandomPotential);
            server.Actions["player.unlock_allpotential"] = Economy.Atomic(UnlockAllPotential);
        }

        /// <summary>Cost: the last TrainingCost tier whose overall the player reaches, per
        /// sacrifice; exp: BaseExpRarity of each sacrifice's class. Sacrifices leave the team.</summary>
        private static JToken TrainPlayer(ActionContext context)
        {
            string playerID = Economy.Field(context, "PlayerID");
            JObject trained = Economy.Player(context, playerID);
            List<string> sacrificed = new List<string>();
            foreach (JToken id in context.ActData["SacrificedPlayerIDs"] ?? new JArray())
            {
                string sacrificeID = (string)id;
                if (string.IsNullOrEmpty(sacrificeID))
                {
                    continue;
                }
                if (sacrificeID == playerID || sacrificed.Contains(sacrificeID) || Economy.InLineup(context, sacrificeID))
                {
                    throw Economy.Refuse("cannot sacrifice " + sacrificeID);
                }
                Economy.Player(context, sacrificeID);
                sacrificed.Add(sacrificeID);
            }
            if (sacrificed.Count == 0)
            {
                throw Economy.Refuse("no sacrifice");
            }

            JToken training = context.Server.Data.Content["StaticConfig"]["Training"];
            int overall = Overall(trained);
            int tierCost = 0;
            foreach (JProperty tier in ((JObject)training["TrainingCost"]).Properties())
            {
                if (overall < int.Parse(tier.Name))
                {
                    break;
                }
                tierCost = (int)tier.Value;
            }
            Economy.Pay(context, "BCoins", tierCost * sacrificed.Count);

            int exp = 0;
            foreach (string sacrificeID in sacrificed)
            {
                JObject sacrifice = Economy.Player(context, sacrificeID);
                exp += (int)training["BaseExpRarity"][RarityClass(context, sacrifice)];
                RemovePlayer(context, sacrifice);
            }
            Economy.AddExp(context, trained, exp);
            return Economy.NewClaim();
        }

        /// <summary>The player's costumes as sent; a costume that is not a default one must be
        /// owned with a copy free, and the one it replaces is freed.</summary>
        private static JToken Profile(ActionContext context)
        {
            string playerID = Economy.Field(context, "PlayerID");
            JObject player = Economy.Player(context, playerID);
            JObject inventory = Economy.Inventory(context);
            if ((bool?)context.ActData["ChangePellano"] == true)
            {
                JObject worn = (JObject)player["PellaNo"]["Costume"];
                foreach (string slot in new[] { "Shirt", "Short", "Shoes", "Head" })
                {
                    Wear(context, (JObject)inventory["PellanoCostumeList"], worn, slot, (string)context.ActData["PellanoCostume"][slot], playerID);
                }
            }
            if ((bool?)context.ActData["ChangeMatch"] == true)
            {
                JObject worn = (JObject)player["MatchData"]["Costume"];
                foreach (string slot in new[] { "CT", "Tero" })
                {
                    Wear(context, (JObject)inventory["MatchSkinList"], worn, slot, (string)context.ActData["MatchSkins"][slot], playerID);
                }
            }
            return new JObject();
        }

        private static void Wear(ActionContext context, JObject list, JObject worn, string slot, string costumeID, string playerID)
        {
            string old = (string)worn[slot];
            if (costumeID == old)
            {
                return;
            }
            JObject entry = costumeID != null ? (JObject)list[costumeID] : null;
            if (entry == null && (string.IsNullOrEmpty(costumeID) || !UtilCostume.IsDefaultCostume(costumeID)))
            {
                throw Economy.Refuse("costume " + costumeID + " not owned");
            }
            if (entry != null && ((JArray)entry["PlayerList"]).Count >= (int)entry["Amount"])
            {
                throw Economy.Refuse("no free " + costumeID);
            }
            JObject oldEntry = old != null ? (JObject)list[old] : null;
            if (oldEntry != null)
            {
                JToken wearer = oldEntry["PlayerList"].FirstOrDefault(p => (string)p == playerID);
                if (wearer != null)
                {
                    wearer.Remove();
                }
            }
            if (entry != null)
            {
                ((JArray)entry["PlayerList"]).Add(playerID);
            }
            worn[slot] = costumeID;
        }

        /// <summary>Pays ceil(overall x PlayerSellMultiplier) BCoins, as the client counts it; a
        /// lineup player is kept, and so is a team of five or fewer.</summary>
        private static JToken Dismiss(ActionContext context)
        {
            string playerID = Economy.Field(context, "PlayerID");
            JObject player = Economy.Player(context, playerID);
            if (Economy.InLineup(context, playerID) || Economy.Players(context).Count <= 5)
            {
                throw Economy.Refuse("cannot dismiss " + playerID);
            }
            double multiplier = (double)context.Server.Data.Content["StaticConfig"]["General"]["PlayerSellMultiplier"];
            int price = (int)Math.Ceiling(Overall(player) * (double)(float)multiplier);
            RemovePlayer(context, player);
            Economy.Earn(context, "BCoins", price);
            return new JObject { { "PlayerPrice", price } };
        }

        /// <summary>One attribute not yet revealed (nor at its predicted maximum, while any such is
        /// left), for UnlockPotential[class].BCoins, once per UnlockCooldown.</summary>
        private static JToken UnlockRandomPotential(ActionContext context)
        {
            string playerID = Economy.Field(context, "PlayerID");
            JObject player = Economy.Player(context, playerID);
            SelfUserPlayerData game = Economy.GamePlayer(context, player);
            JToken reveal = context.Server.Data.Content["StaticConfig"]["General"]["RevealPotential"];
            int now = Server.Now();
            if (game.Potential.RevealedTime + (int)reveal["UnlockCooldown"] > now)
            {
                throw Economy.Refuse("reveal cooling down");
            }
            List<string> known = game.GetMaxOrUnlockedAttr();
            List<string> hidden = ConstAttribute.AttributeTypeList.Where(a => !known.Contains(a)).ToList();
            if (hidden.Count == 0)
            {
                hidden = ConstAttribute.AttributeTypeList.Where(a => !game.Potential.Revealed.Contains(a)).ToList();
            }
            if (hidden.Count == 0)
            {
                throw Economy.Refuse("all revealed");
            }
            Economy.Pay(context, "BCoins", (int)reveal["UnlockPotential"][game.RarityClass]["BCoins"]);
            string attr = hidden[Economy.Random(hidden.Count)];
            game.Potential.AddRevealed(attr, now);
            Economy.Store(game, player);
            return new JObject
            {
                { "PlayerID", playerID },
                { "BCoins", Economy.CharData(context)["BCoins"] },
                { "RevealPotential", attr },
                { "RevealedTime", now },
            };
        }

        /// <summary>Every attribute, for a free try (PotentialView) or UnlockPotential[class].Gems
        /// per attribute neither at its maximum nor revealed.</summary>
        private static JToken UnlockAllPotential(ActionContext context)
        {
            string playerID = Economy.Field(context, "PlayerID");
            JObject player = Economy.Player(context, playerID);
            SelfUserPlayerData game = Economy.GamePlayer(context, player);
            JObject additional = (JObject)Economy.CharData(context)["AdditionalData"];
            if ((int)additional["PotentialView"] > 0)
            {
                additional["PotentialView"] = (int)additional["PotentialView"] - 1;
            }
            else
            {
                int gems = (int)context.Server.Data.Content["StaticConfig"]["General"]["RevealPotential"]["UnlockPotential"][game.RarityClass]["Gems"];
                Economy.Pay(context, "Gems", gems * (9 - game.GetMaxOrUnlockedAttr().Count));
            }
            game.Potential.UnlockAll();
            Economy.Store(game, player);
            return new JObject { { "PlayerID", playerID }, { "Gems", Economy.CharData(context)["Gems"] } };
        }

        /// <summary>The sum of the current attributes (PlayerAttribute.GetOverall).</summary>
        private static int Overall(JObject player)
        {
            return ((JObject)player["CurrentAttr"]).Properties().Sum(p => (int)p.Value);
        }

        private static string RarityClass(ActionContext context, JObject player)
        {
            return (string)context.Server.Data.Content["StaticConfig"]["General"]["PlayerRarityClass"][(string)player["PlayerType"]];
        }

        /// <summary>The player leaves the list and the members, and takes off what they wore.</summary>
        private static void RemovePlayer(ActionContext context, JObject player)
        {
            string playerID = (string)player["PlayerID"];
            JObject inventory = Economy.Inventory(context);
            foreach (string list in new[] { "PellanoCostumeList", "MatchSkinList" })
            {
                foreach (JProperty entry in ((JObject)inventory[list]).Properties())
                {
                    JToken wearer = entry.Value["PlayerList"].FirstOrDefault(p => (string)p == playerID);
                    if (wearer != null)
                    {
                        wearer.Remove();
                    }
                }
            }
            JToken member = Economy.Team(context)["Members"].FirstOrDefault(m => (string)m == playerID);
            if (member != null)
            {
                member.Remove();
            }
            player.Remove();
        }
    }
}
