/*
 * Holds the chosen sort key, one of the constants below, and its direction.
 */
using UnityEngine;

namespace TELVILIO
{
    public class SortData
    {
        public const int SortName = 1;
        public const int SortRarity = 2;
        public const int SortOverall = 3;
        public const int SortStamina = 4;
        public const int SortCost = 5;

        public int SortValue;
        public bool IsAscending;

        /// <summary>
        /// Leaves SortValue at 0, which matches no key, with IsAscending false.
        /// </summary>
        public SortData()
        {

        }

        public SortData(int sortValue, bool isAscending)
        {
            SortValue = sortValue;
            IsAscending = isAscending;
        }

        /// <summary>
        /// Choosing a new key starts descending, and choosing the same key again flips direction.
        /// For example, Overall then Overall gives descending, then ascending.
        /// </summary>
        public void SetData(int newValue)
        {
            if (SortValue != newValue)
            {
                SortValue = newValue;
                IsAscending = false;
            }
            else
            {
                IsAscending = !IsAscending;
            }
        }
    }
}
