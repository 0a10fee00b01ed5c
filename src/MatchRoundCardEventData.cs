/*
 * Records which round card was picked from the equipped set and whether it won. Each equipped card
 * gets one analytics entry and a popularity key that is 1 only for the selected card. Then a
 * single effective key for the selected card holds the win flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class MatchRoundCardEventData : EventData
    {
        private const string SubEventSelected = "selected";
        private const string SubEventWin = "win";

        public MatchRoundCardEventData(List<string> equippedCardIDs, string selectedCardID, bool isWin) : base(string.Empty)
        {
            this.EventKey = "match_card";
            string extraKey = string.Empty;

            foreach (string cardID in equippedCardIDs)
            {
                bool isSelected = cardID.Equals(selectedCardID);

                // With cards A, B and C, B selected and isWin true, B gets selected 1 and win 1
                // while A and C get 0 and 0; a loss gives win 0 to every card.
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
                {
                    { "id", cardID },
                    { SubEventSelected, isSelected ? 1 : 0 },
                    { SubEventWin, isSelected && isWin ? 1 : 0 }
                }));

                GaDict.Add(UtilTextFormat.Join(":", EventKey, "popularity", cardID), isSelected ? 1 : 0);
                GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, "popularity", cardID), isSelected ? 1 : 0);
            }

            GaDict.Add(UtilTextFormat.Join(":", EventKey, "effective", selectedCardID), isWin ? 1 : 0);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, "effective", selectedCardID), isWin ? 1 : 0);
        }
    }
}
