/*
 * Extends team data with a seat lineup and per-side card sets. Its lookups search the seats to
 * list seated players, find a player's seat index and find which player holds a weapon by its GID.
 * The CardSet indexer returns CT when passed true and TR otherwise.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ProfileTeamData : BaseUserCharData.BaseUserTeamData
    {
        public int MaxMembers;
        public List<TeamSeat> SeatLineup;
        public TeamCard CardLineup;

        public class TeamSeat
        {
            public string PlayerID;
            public List<string> Weapon;
        }

        public class TeamCard
        {
            public CardSet Eligible;
            public CardSet CardList;
        }

        public class CardSet
        {
            public List<string> CT;
            public List<string> TR;
            public List<string> this[bool isCT] { get {
                    if (isCT) return (CT);
                    else return (TR);
            } }
        }

        public List<string> GetLineupList()
        {
            var lst = new List<string>();
            foreach (var player in SeatLineup)
            {
                // Skips seats with no player ID and keeps seat order.
                if (string.IsNullOrEmpty(player.PlayerID))
                    continue;
                lst.Add(player.PlayerID);
            }

            return lst;
        }

        public bool IsInLineup(string playerID)
        {
            foreach (var pair in SeatLineup)
            {
                // A seat whose PlayerID is null is compared without throwing.
                if (string.Equals(pair.PlayerID, playerID))
                    return true;
            }

            return false;
        }

        public bool IsWeaponEquipped(string weaponGID)
        {
            foreach (var pair in SeatLineup)
            {
                // Each seat's Weapon list and its entries must be non-null for this scan.
                foreach (var weapon in pair.Weapon)
                {
                    if (weapon.Equals(weaponGID))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public string GetEquippingPlayer(string weaponGID)
        {
            foreach (var pair in SeatLineup)
            {
                foreach (var weapon in pair.Weapon)
                {
                    if (weapon.Equals(weaponGID))
                    {
                        // Returns the first seat in order that holds the GID, or string.Empty when
                        // none does.
                        return pair.PlayerID;
                    }
                }
            }

            return string.Empty;
        }

        public int GetLineupIndex(string playerID)
        {
            // Checks exactly the first five seats, so SeatLineup needs at least five entries.
            // Returns -1 when the player is not found.
            for (int i = 0; i < 5; i++)
            {
                if (string.Equals(SeatLineup[i].PlayerID, playerID))
                    return i;
            }
            return -1;
        }
    }
}
