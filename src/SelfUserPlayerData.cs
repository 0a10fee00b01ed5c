/*
 * Holds the local player's own progression on top of the shared player data: experience, pending
 * experience, stamina and a potential budget (PA) that level-ups spend (CP). ModifyExp adds
 * experience and calls ValidateLevelUp, which turns the combined experience into a level count for
 * AddLevel. For each level, AddLevel asks AddStatusOneLevel for seeded, weighted attribute points,
 * using DefineAttrInc, SetWeight and GetRandomIdx, then advances Potential.RandCount by the draws
 * used. CalculateMax and ShowAttrLevelUp run the same level step from the stored seed and count to
 * preview gains without writing Potential.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    [System.Serializable]
    public class SelfUserPlayerData : OtherUserPlayerData
    {
        /// <summary>
        /// PA is the total attribute points level-ups can grant and CP the points granted so far;
        /// every level-up path returns early once CP reaches PA.
        /// </summary>
        public PotentialStats Potential;
        /// <summary>
        /// Counted by CurrentExp and the level-up loop but kept apart from Exp; ValidateLevelUp
        /// clears it only when at least one level is gained.
        /// </summary>
        public int PendingExp;

        public SelfUserPlayerData() : base()
        {

        }

        public override int CurrentExp
        {
            get
            {
                return Exp+PendingExp;
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, so reference fields such as CurrentAttr and
        /// Potential are shared with the original.
        /// </summary>
        public SelfUserPlayerData ShallowClone()
        {
            var clonedData = (SelfUserPlayerData)this.MemberwiseClone();
            return clonedData;
        }

        /// <summary>
        /// Gives the copy its own CurrentAttr and Potential objects, so level-ups on the copy don't
        /// change the original's; other reference fields stay shared.
        /// </summary>
        public SelfUserPlayerData DeepClone()
        {
            SelfUserPlayerData clonedData = ShallowClone();

            PlayerAttribute clonedCurrentAttr = CurrentAttr.ShallowClone();
            clonedData.CurrentAttr = clonedCurrentAttr;

            PotentialStats clonedPotential = Potential.ShallowClone();
            clonedData.Potential = clonedPotential;
            return clonedData;
        }

        /// <summary>
        /// Only accumulates; no level-up check runs until the next ModifyExp call.
        /// </summary>
        public void AddPendingExp(int amount)
        {
            PendingExp += amount;
        }

        public void ModifyExp(int amount)
        {
            // Experience is dropped entirely once the potential budget is spent.
            var remainingAttribute = Potential.PA - Potential.CP;
            if (remainingAttribute <= 0)
            {
                return;
            }

            Exp += amount;

            ValidateLevelUp();
        }

        private void ValidateLevelUp()
        {
            ConfGeneral confGeneral = BaseInstanceSystem<SystemStatic>.GetInstance().General;

            int currentExp = Exp+PendingExp;
            int levelUp = 0;
            int expRequired;

            // Each level costs BaseExp + IncrementExp * level. For example, with BaseExp 100,
            // IncrementExp 50, Level 2 and 500 experience, paying 200 leaves 300 and paying 250
            // leaves 50. The next cost of 300 is too much, so this gives two levels with 50 left
            // over.
            while (currentExp > 0)
            {
                expRequired = confGeneral.BaseExp + (confGeneral.IncrementExp * (Level+levelUp));
                if (currentExp >= expRequired)
                {
                    currentExp -= expRequired;
                    levelUp++;
                }
                else
                {
                    break;
                }
            }

            if (levelUp == 0)
            {
                return;
            }

            AddLevel(levelUp);
            PendingExp = 0;
            // AddLevel can stop early when the budget runs out; then Exp is set to BaseExp +
            // IncrementExp * Level, the loop's cost for the next level, instead of keeping the
            // remainder.
            int remainingAttribute = Potential.PA - Potential.CP;
            if (remainingAttribute <= 0)
            {
                Exp = Level * BaseInstanceSystem<SystemStatic>.GetInstance().General.IncrementExp + BaseInstanceSystem<SystemStatic>.GetInstance().General.BaseExp;
            }
            else
            {
                Exp = currentExp;
            }
        }

        public void AddLevel(int numLevel)
        {
            var remainingAttribute = Potential.PA - Potential.CP;
            if (remainingAttribute <= 0)
            {
                return;
            }

            int maxIncreasedStats = GetLimitAttrInc();
            // The seed stays fixed while RandCount advances by each level's draws, so previews
            // that start from the stored seed and count pass the same inputs as the next real
            // level.
            int randseed = Potential.RandSeeds;
            for(int level = 0; level < numLevel; level++)
            {
                int randCount = Potential.RandCount;
                AttrIncReturn atrIncRet = AddStatusOneLevel(CurrentAttr, maxIncreasedStats,randseed,randCount, remainingAttribute);
                var randInc = atrIncRet.RandInc;
                var attrList = atrIncRet.AttrList;
                var totalFocus = atrIncRet.TotalAttr;

                Potential.RandCount += randInc;
                Potential.CP += totalFocus;
                Level++;
                CurrentAttr += attrList;
                // A level can grant fewer points than the per-level limit, so the budget is
                // reduced by what was actually added.
                remainingAttribute -= totalFocus;
                if(remainingAttribute <= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up PlayerType's rarity class, then that class's per-level attribute point limit.
        /// </summary>
        private int GetLimitAttrInc()
        {
            var conf = BaseInstanceSystem<SystemStatic>.GetInstance().General;
            string playerRarityClass = conf.PlayerRarityClass[PlayerType];
            int maxIncreasedStats = conf.LevelupAttrInc[playerRarityClass];
            return maxIncreasedStats;
        }

        /// <summary>
        /// Result of one level step: draws consumed, points per attribute, and their sum.
        /// </summary>
        class AttrIncReturn
        {
            public int RandInc;
            public PlayerAttribute AttrList;
            public int TotalAttr;
        }
        
        /// <summary>
        /// Chooses up to three attributes, then hands out statInc points among them one draw at a
        /// time, focus attributes five times as likely. currentAttr is only read, so the result can
        /// be previewed or applied.
        /// </summary>
        private AttrIncReturn AddStatusOneLevel(PlayerAttribute currentAttr, int statInc, int randSeed, int randCount, int paRemain)
        {
            var randClass = new UtilRandom(randSeed, randCount);
            SelectedAttrReturn selectedAttrRet = DefineAttrInc(currentAttr, Potential.FocusStats, randClass);
            var selectedAttr = selectedAttrRet.SelectedAttr;
            int randInc = selectedAttrRet.RandInc;

            PlayerAttribute attrInc = new PlayerAttribute();
            int total = 0;
            int limit = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxAttr;
            // The last level can only spend what is left of the budget; for example, a limit of 4
            // with 2 remaining gives 2 points.
            if (paRemain < statInc)
            {
                statInc = paRemain;
            }

            if (selectedAttr.Count > 0)
            {
                List<int> weightList = SetWeight(selectedAttr, Potential.FocusStats);

                for (int i = 0; i < statInc; i++)
                {
                    if (selectedAttr.Count == 0)
                    {
                        break;
                    }

                    var idx = GetRandomIdx(weightList, randClass);
                    // Every draw is counted, on top of the selection draws, so the caller can
                    // advance RandCount past all of them.
                    randInc++;

                    var attKey = selectedAttr[idx];
                    attrInc[attKey]++;
                    total++;
                    // An attribute reaching MaxAttr leaves the pool, and its weight is removed at
                    // the same index to keep both lists aligned. If all chosen attributes leave,
                    // the loop ends early with fewer points.
                    if (attrInc[attKey] + currentAttr[attKey] >= limit)
                    {
                        selectedAttr.RemoveAt(idx);
                        weightList.RemoveAt(idx);
                    }
                }
            }

            return new AttrIncReturn
            {
                AttrList = attrInc,
                RandInc = randInc,
                TotalAttr = total,
            };
        }

        class SelectedAttrReturn
        {
            public List<string> SelectedAttr;
            public int RandInc;
        }

        /// <summary>
        /// Draws up to three distinct attributes still below MaxAttr; each pick is removed so it
        /// can't repeat, and fewer than three come back when fewer are pickable.
        /// </summary>
        private SelectedAttrReturn DefineAttrInc(PlayerAttribute currentStats, List<string> focus, UtilRandom randClass)
        {
            List<string> pickable = new List<string>();
            int limit = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxAttr;

            foreach (string key in ConstAttribute.AttributeTypeList)
            {
                if (currentStats[key] < limit)
                {
                    pickable.Add(key);
                }
            }

            List<int> weightList = SetWeight(pickable, focus);
            List<string> selectedAttribute = new List<string>();
            int randInc = 0;

            for (int i = 0; i < 3; i++)
            {
                if (pickable.Count == 0)
                {
                    break;
                }

                var idx=GetRandomIdx(weightList, randClass);
                randInc++;

                var picked = pickable[idx];
                selectedAttribute.Add(picked);

                pickable.RemoveAt(idx);
                weightList.RemoveAt(idx);
            }

            return new SelectedAttrReturn
            {
                SelectedAttr = selectedAttribute,
                RandInc = randInc,
            };
        }


        /// <summary>
        /// Weights match the key list by index: 5 for a focus attribute, 1 otherwise; for example,
        /// three keys with the second in focus give [1,5,1].
        /// </summary>
        private List<int> SetWeight(List<string> attributeKeyList, List<string> focus)
        {
            List<int> weightList = new List<int>();
            foreach(var attributeKey in attributeKeyList)
            {
                if (focus.Contains(attributeKey))
                {
                    weightList.Add(5);
                }
                else
                {
                    weightList.Add(1);
                }
            }
            return weightList;
        }

        /// <summary>
        /// Walks running totals and returns the first index whose total exceeds the draw: with
        /// [1,5,1], a draw of 0 gives 0, 1 to 5 give 1, and 6 gives 2. Returns -1 if no total
        /// exceeds it.
        /// </summary>
        private int GetRandomIdx(List<int> weightList, UtilRandom randClass)
        {
            int totalWeight = 0;
            foreach(int weight in weightList)
            {
                totalWeight += weight;
            }
            var randInt = randClass.Next(0, totalWeight -1);
            totalWeight = 0;

            
            for (int i = 0; i < weightList.Count; i++)
            {
                totalWeight += weightList[i];
                if(totalWeight > randInt)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Predicts final attributes by repeating the level step until the budget is spent,
        /// carrying its own randCount so Potential isn't written.
        /// </summary>
        public PlayerAttribute CalculateMax()
        {
            var paRemain = Potential.PA - Potential.CP;
            int maxIncreasedStats = GetLimitAttrInc();
            var totalIncrease = CurrentAttr.ShallowClone();
            var randSeed = Potential.RandSeeds;
            var randCount = Potential.RandCount;

            while (paRemain > 0)
            {
                // Cap checks see the points added in earlier simulated levels, as AddLevel's do.
                AttrIncReturn addStatRet = AddStatusOneLevel(totalIncrease, maxIncreasedStats, randSeed, randCount, paRemain);
                // A level that adds nothing has every attribute at MaxAttr, and so would the next.
                if (addStatRet.TotalAttr == 0)
                {
                    break;
                }
                paRemain -= addStatRet.TotalAttr;
                var focusArr = addStatRet.AttrList;
                foreach(string str in ConstAttribute.AttributeTypeList)
                {
                    totalIncrease[str] += focusArr[str];
                }
                randCount += addStatRet.RandInc;
            }

            return totalIncrease;
        }

        /// <summary>
        /// Union also drops duplicates, so an attribute that is both capped and revealed appears
        /// once.
        /// </summary>
        public List<string> GetMaxOrUnlockedAttr()
        {
            List<string> attrMax = GetAttrMax();
            List<string> maxOrRevealed = (attrMax.Union(Potential.Revealed.ToList())).ToList();
            return maxOrRevealed;
        }

        /// <summary>
        /// Attributes whose predicted final value equals the current one, so no further level-up
        /// raises them.
        /// </summary>
        public List<string> GetAttrMax()
        {
            var attrMax = new List<string>();
            var total = CalculateMax();
            foreach(string str in ConstAttribute.AttributeTypeList)
            {
                if(total[str] - CurrentAttr[str] == 0)
                {
                    attrMax.Add(str);
                }
            }
            return attrMax;
        }

        /// <summary>
        /// Clamps the change so Stamina stays between 0 and MaxStamina: 90 + 30 with a max of 100
        /// adds 10, and 5 - 20 subtracts only 5.
        /// </summary>
        public void ModifyStamina(int amount)
        {
            var confGeneral = BaseInstanceSystem<SystemStatic>.GetInstance().General;
            if (Stamina + amount > confGeneral.MaxStamina)
            {
                amount = confGeneral.MaxStamina - Stamina;
            }

            if (Stamina + amount < 0)
            {
                amount = -Stamina;
            }

            Stamina += amount;
        }

        public bool CanLevelUp()
        {
            // True only when the budget isn't spent and CurrentExp, pending included, reaches
            // GetMaxExp.
            return !(IsMaxLevel() || (this.CurrentExp < this.GetMaxExp()));
        }

        public bool IsMaxLevel()
        {
            return Potential.CP >= Potential.PA;
        }

        /// <summary>
        /// Previews the next level's gains from the stored seed and count without changing any
        /// state; returns an empty attribute set when the budget is spent.
        /// </summary>
        public PlayerAttribute ShowAttrLevelUp()
        {
            var remaining = Potential.PA - Potential.CP;
            if (remaining <= 0)
            {
                return new PlayerAttribute();
            }

            var limitAttrInc = GetLimitAttrInc();
            var randCount = Potential.RandCount;
            var atrIncRet = AddStatusOneLevel(CurrentAttr, limitAttrInc, Potential.RandSeeds, randCount, remaining);
            return atrIncRet.AttrList;
        }
    }
}
