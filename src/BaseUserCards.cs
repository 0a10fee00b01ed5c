/*
 * Represents one owned card with a level and a collected amount, and works out its capacity,
 * upgrade cost, level cap and bonus effects from the card definition and from rarity-by-level
 * tables in the shared static config. Level is used as a 1-based index into those tables (Level -
 * 1), so it must be at least 1 and within each table's length. The definition is set either
 * directly through CardData or by ID through CardID, and every derived property reads CardData, so
 * one of them must be set first. LevelUp and GetNextLevel both spend UpgradeAmount from Amount and
 * raise Level by one.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class BaseUserCards
    {
        // DATA
        public int Level;
        public int Amount;

        // Collection
        private ConfCards _confCards;
        private GameCardsData _cardData;

        public BaseUserCards()
        {
            // Caches the cards config from the static instance, so that instance must already be
            // loaded when a card is built.
            _confCards = BaseInstanceSystem<SystemStatic>.GetInstance().Cards;
        }

        /// <summary>
        /// Builds a separate copy one level up and leaves the input unchanged. Unlike LevelUp it
        /// checks neither IsCardLevelUp nor IsMaxLevel, so the caller decides whether the step is
        /// allowed.
        /// </summary>
        public static BaseUserCards GetNextLevel(BaseUserCards card)
        {
            BaseUserCards data = new BaseUserCards();
            data.CardData = card.CardData;
            data.Amount = card.Amount - card.UpgradeAmount;
            data.Level = card.Level + 1;
            return data;
        }

        public string CardID
        {
            get { return (_cardData.CardID); }
            // The getter reads the stored definition. The setter replaces it with the definition
            // that the cards collection returns for the given ID.
            set { _cardData = BaseCollectionSystem<CollectionCards, GameCardsData>.GetInstance().GetData(value); }
        }
        public GameCardsData CardData
        {
            get { return (_cardData); }
            set { _cardData = value; }
        }
        public int Capacity
        {
            get
            {
                // Adds the cost scaled by the table multiplier to the base cost and rounds to the
                // nearest int. For example, cost 10 with multiplier 0.5 gives 10 + 5 = 15.
                return UnityEngine.Mathf.RoundToInt(CardData.Cost + CardData.Cost
                                                    * _confCards.Capacity[CardData.Rarity][Level - 1]);
            }
        }
        public int LevelLimit
        {
            get { return (_confCards.LevelLimit[CardData.Rarity]); }
        }
        public int UpgradeAmount
        {
            get
            {
                // At max level the cost is 0, so IsCardLevelUp is true for any non-negative
                // Amount.
                if (IsMaxLevel)
                    return 0;
                else
                    return _confCards.UpgradeAmount[CardData.Rarity][Level - 1];
            }
        }
        public int UpgradeBCoins
        {
            // Reads the coin cost for this rarity at index Level - 1, with no max-level check.
            get { return (_confCards.UpgradeBCoins[CardData.Rarity][Level - 1]); }
        }
        // get bonus effects (static + dynamic)
        public List<GameCardsData.CardsEffectBonus> Effects
        {
            get
            {
                var rarity = CardData.Rarity;
                // Builds a new list through the CardsEffectBonus constructor, and the level
                // increment below is added to these new entries.
                var newEffects = new List<GameCardsData.CardsEffectBonus>();
                foreach (var cst in CardData.BonusEffects)
                    newEffects.Add(new GameCardsData.CardsEffectBonus(cst));
                foreach (var entr in newEffects)
                {
                    var incr = false;
                    // Only the Stats and Effect types get the level increment. Every other type
                    // keeps its base value.
                    switch (entr.Type)
                    {
                        case "Stats":
                        case "Effect":
                            incr = true;
                            break;
                        default:
                            break;
                    }
                    if (incr)
                    {
                        // The increment comes from the "BonusEffect" table by rarity and level.
                        // For example, a base value of 3 with an increment of 2 gives 5.
                        var bonus = BaseInstanceSystem<SystemStatic>.GetInstance().Cards["BonusEffect"];
                        var effectIncrement = bonus[rarity][Level - 1];
                        entr.Value += effectIncrement;
                    }
                }
                return newEffects;
            }
        }
        public PlayerAttribute TotalAttribute
        {
            get
            {
                var sum = new PlayerAttribute();
                // Adds each Stats effect into the attribute named by Attr through the string
                // indexer. Names the indexer does not know read as 0 and their writes are dropped.
                foreach (var entry in Effects)
                    if (entry.Type.Equals("Stats"))
                        sum[entry.Attr] += entry.Value;
                return sum;
            }
        }
        public int TotalAmor
        {
            get
            {
                var sum = 0;
                // Only Effect entries whose Attr is "Armor" count toward the total.
                foreach (var entry in Effects)
                    if (entry.Type.Equals("Effect") && entry.Attr.Equals("Armor"))
                        sum += entry.Value;
                return sum;
            }
        }
        public bool IsTerroristCard
        {
            get { return (CardData.IsTerrorist); }
        }
        public bool IsCounterCard
        {
            get { return (!CardData.IsTerrorist); }
        }
        public bool IsMaxLevel
        {
            get { return (Level >= LevelLimit); }
        }
        public bool IsCardLevelUp
        {
            get { return (Amount >= UpgradeAmount); }
        }


        /// <summary>
        /// Upgrade level if amount is enough and not maxed
        /// </summary>
        public void LevelUp()
        {
            // Both conditions must hold. For example, Amount 12, UpgradeAmount 10 and Level 2
            // under a limit of 5 give Amount 2 and Level 3.
            if (IsCardLevelUp && !IsMaxLevel)
            {
                Amount -= UpgradeAmount;
                Level += 1;
            }
        }


        // METHOD
        /// <summary>
        /// Check whether a card is available for ct or tr
        /// </summary>
        public bool IsCardAvailable(bool isTerrorist)
        {
            // A card belongs to exactly one side: IsCounterCard is the negation of
            // IsTerroristCard.
            return ((isTerrorist && IsTerroristCard) || (!isTerrorist && IsCounterCard));
        }
    }
}
