/*
 * Training configuration: base exp per rarity name and a cost keyed by an integer.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfTraining
    {
        public Dictionary<string, int> BaseExpRarity;
        public Dictionary<int, int> TrainingCost;
    }
}
