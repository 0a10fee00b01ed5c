/*
 * Holds the active filters, each a FilterType subclass tagged with an integer kind: a rarity, a
 * line-up flag, or a player ID carried as NotPlayerID. Filters can be added and cleared freely,
 * and they are removed by kind.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class FilterData
    {
        public FilterData()
        {
            Types = new List<FilterType>();
        }

        public List<FilterType> Types { get; private set; }

        public void AddFilter(FilterType type)
        {
            // No duplicate check is made, so the same kind can be added more than once.
            Types.Add(type);
        }

        /// <summary>
        /// Removes only the first filter of the given kind and stops. Later filters of that kind
        /// stay, and a kind not in the list changes nothing.
        /// </summary>
        public void RemoveFilter(int filterType)
        {
            for (int i = 0; i < Types.Count; i++)
            {
                if (Types[i].Type == filterType)
                {
                    Types.RemoveAt(i);
                    break;
                }
            }
        }

        public void ClearFilters()
        {
            Types.Clear();
        }
    }

    public abstract class FilterType
    {
        /// <summary>
        /// Kind tags matched by RemoveFilter; each subclass passes its own tag to the base
        /// constructor.
        /// </summary>
        public const int FilterRarity = 0;
        public const int FilterLineup = 1;
        public const int FilterPlayerID = 2;

        public FilterType(int type)
        {
            Type = type;
        }

        public int Type { get; private set; }
    }

    public class FilterTypeRarity : FilterType
    {
        public FilterTypeRarity(string rarity) : base(FilterRarity)
        {
            Rarity = rarity;
        }

        public string Rarity { get; private set; }
    }

    public class FilterTypeLineup : FilterType
    {
        public FilterTypeLineup(bool isLineUp) : base(FilterLineup)
        {
            IsLineUp = isLineUp;
        }

        public bool IsLineUp { get; private set; }
    }

    public class FilterTypePlayerID : FilterType
    {
        public FilterTypePlayerID(string notPlayerID) : base(FilterPlayerID)
        {
            NotPlayerID = notPlayerID;
        }

        public string NotPlayerID { get; private set; }
    }
}
