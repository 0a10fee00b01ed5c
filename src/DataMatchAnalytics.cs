/*
 * Gathers match analytics round by round: the cards equipped and selected, each weapon's kills and
 * assists with round results weighted by user count, the bomb plant, defuse and explode flags, and
 * skip flags. SetRoundCard fills the current card record and SetRoundWin closes the round, so
 * SetRoundCard must come first in each round. FinalizeEvent runs the five Log steps in a fixed
 * order at the end. Every public method returns at once unless _enabled is set, and the
 * constructor sets it to false whatever its arguments.
 */
using System.Collections.Generic;
using TELVILIO;

namespace TELVILIO
{
    public class DataMatchAnalytics
    {
        public enum BombState
        {
            IsPlanting = 0,
            IsDefuse = 1,
            IsExplode = 2,
        }
        
        public class WeaponEffAnalyticsData
        {
            public int KillCount;
            public int AssistCount;
            public int NumRoundPlayed;
            public int NumRoundWin;
            public int NumRoundLose;
            /// <summary>
            /// Count of users holding this weapon. SetRoundWin adds it once per round to the played
            /// total and to either the won or the lost total.
            /// </summary>
            public int NumPerson;
        }

        public class CardAnalyticsData
        {
            public List<string> EquippedCardIDs;
            public string SelectedCardID;
            public bool RoundWin;

            public CardAnalyticsData()
            {
                this.EquippedCardIDs = new List<string>();
            }
        }
        
        public class BombAnalyticsData
        {
            public bool IsPlanting;
            public bool IsExplode;
            public bool IsDefuse;

            public BombAnalyticsData()
            {
                this.IsPlanting = false;
                this.IsExplode = false;
                this.IsDefuse = false;
            }
        }
        
        
        private bool _enabled;
        private List<OtherUserPlayerData> _playerList;
        /// <summary>
        /// Keyed by WeaponID. The kill and assist setters index it directly, so an ID that is
        /// missing from it makes them throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string,WeaponEffAnalyticsData> _weaponEffectiveness;
        
        private CardAnalyticsData _currentCard;
        private List<CardAnalyticsData> _cardRounds;

        /// <summary>
        /// Indexed by round number in SetBomAnalytics, so the round must lie within the array.
        /// </summary>
        private BombAnalyticsData[] _bombAnalytics;
        private List<bool> _skipState;

        public DataMatchAnalytics(bool active, MatchData matchData, DataMatchStat stat)
        {
            _enabled = false;
        }

        public void FinalizeEvent()
        {
            if (!_enabled) return;
            
            this.LogWeaponEffectiveness();
            this.LogEquip();
            this.LogCard();
            this.LogBomb();
            this.LogSkip();
        }

        public void SetRoundCard(List<BaseUserCards> equippedCard, BaseUserCards selectedCard)
        {
            if (!_enabled) return;
            
            // A null selected card is recorded as FREEROAM, and so is each null equipped entry.
            _currentCard.SelectedCardID = selectedCard != null ? selectedCard.CardID : "FREEROAM";
            
            _currentCard.EquippedCardIDs.Clear();
            foreach (BaseUserCards card in equippedCard)
            {
                _currentCard.EquippedCardIDs.Add(card != null ? card.CardID : "FREEROAM");
            }
        }
        
        public void SetRoundWin(bool isWin, bool isSkip)
        {
            if (!_enabled) return;
            
            _skipState.Add(isSkip);
            
            _currentCard.RoundWin = isWin;
            // The finished record is stored and then replaced with a fresh one, so the next
            // SetRoundCard does not overwrite it.
            _cardRounds.Add(_currentCard); 
            _currentCard = new CardAnalyticsData();

            int winValue = (isWin) ? 1 : 0;
            int loseValue = (isWin) ? 0 : 1;

            foreach (KeyValuePair<string,WeaponEffAnalyticsData> data in _weaponEffectiveness)
            {
                int numPerson = data.Value.NumPerson;
                
                // Round totals grow by NumPerson, not by 1. With NumPerson 3 and a win,
                // NumRoundPlayed and NumRoundWin each rise by 3 and NumRoundLose by 0.
                data.Value.NumRoundPlayed += numPerson;
                data.Value.NumRoundWin += winValue * numPerson;
                data.Value.NumRoundLose += loseValue * numPerson;
            }
        }
        
        public void SetWeaponKillAnalytics(PlayerController shooter, GameWeaponBase weapon)
        {
            // Only shooters on team index 0 are counted.
            if(!(_enabled && shooter.Team.TeamIndex == 0)) return;
            
            _weaponEffectiveness[weapon.WeaponID].KillCount++;
        }
        
        public void SetWeaponAssistAnalytics(PlayerController shooter, GameWeaponBase weapon)
        {
            if(!(_enabled && shooter.Team.TeamIndex == 0)) return;
            
            _weaponEffectiveness[weapon.WeaponID].AssistCount++;
        }
        
        public void SetBomAnalytics(int round, BombState state)
        {
            if (!_enabled) return;

            switch (state)
            {
                case BombState.IsPlanting :
                    _bombAnalytics[round].IsPlanting = true;
                    break;
                case BombState.IsDefuse :
                    _bombAnalytics[round].IsDefuse = true;
                    break;
                case BombState.IsExplode :
                    _bombAnalytics[round].IsExplode = true;
                    break;
            }
        }

        private void LogWeaponEffectiveness()
        {
        }
        
        private void LogEquip()
        {
        }

        private void LogCard()
        {
            foreach (CardAnalyticsData data in _cardRounds)
            {
            }
        }

        private void LogBomb()
        {
        }

        private void LogSkip()
        {
        }

        private void InitializeWeaponEff()
        {
            _weaponEffectiveness = new Dictionary<string, WeaponEffAnalyticsData>();
        }
    }
}
