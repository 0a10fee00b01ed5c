/*
 * Adds a numeric MMR label and an upper-case rank name to the general MMR logo.
 */
using UnityEngine;
using System;

namespace TELVILIO {
    public class PlayerMMRLogo : GeneralMMRLogo {
        [Header("New")]
        public UILabel MMRLabel;

        public override ConfRankData DisplayMMR(int mmrValue) {
            // The base call resolves the rank for the value, and that rank is reused for the
            // labels.
            var rankData = base.DisplayMMR(mmrValue);
            DisplayNameLabel(mmrValue, rankData);
            return rankData;
        }

        /// <summary>
        /// This class only supports DisplayMMR; calling this throws.
        /// </summary>
        public override void DisplayRankData(ConfRankData rankData) {
            throw new Exception("Unavailable Methods for these Class, Please use DisplayMMR instead");
        }

        void DisplayNameLabel(int mmrValue, ConfRankData rankData) {
            MMRLabel.text = UtilTextFormat.FormatNumber(mmrValue);
            // RankName is optional and is filled only when it is assigned.
            if (RankName != null) {
                RankName.text = rankData.RankName.ToUpper();
            }
        }
    }
}
