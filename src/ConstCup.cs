/*
 * Constant tables and display strings for the cup (tournament) screens: stage names indexed by
 * round, tier names, status and timer labels, and format templates filled with string.Format. The
 * arrays are read by index, and the text templates carry numbered placeholders that callers must
 * supply in order.
 */
using System;

namespace TELVILIO
{
    public class ConstCup
    {

        /// <summary>
        /// Index n names the round that starts with 2^n entrants: 1 is the final (2), 2 the semi
        /// final (4), 3 the quarter final (8) and 4 the round of 16 (16). Index 0 is the fallback,
        /// and StageNameUndefined repeats it.
        /// </summary>
        public static readonly string[] StageNames = new string[]
        { "Undefined Stage"
        , "Final Stage"
        , "Semi Final"
        , "Quarter Final"
        , "Round of 16" 
        };

        /// <summary>
        /// Lower-case twin of StageNames in the same index order, for use mid-sentence as in
        /// TextCupResultLost; element 0 equals StageNamesJourneyUndefined.
        /// </summary>
        public static readonly string[] StageNamesJourney = new string[]
        { "undefined stage"
        , "the finals"
        , "the semi finals"
        , "the quarter finals"
        , "round of 16"
        };

        /// <summary>
        /// Cup tier identifiers, all upper case; comparisons against them are exact-string.
        /// </summary>
        public const string TypeBronze = "BRONZE";
        public const string TypeSilver = "SILVER";
        public const string TypeGold = "GOLD";
        public const string TypePlatinum = "PLATINUM";
        public const string TypeDiamond = "DIAMOND";
        public const string TypeMaster = "MASTER";
        public const string TypeFFA = "FFA";

        public const string TextStatusUpcoming = "UPCOMING";
        public const string TextStatusLive = "LIVE";
        public const string TextStatusClosed = "CLOSED";
        public const string TextTimerOpen = "Opens in";
        public const string TextTimerClose = "Ends in";
        public const string TextTimerNone = "-";
        public const string TextProgressUnregistered = "Unregistered";
        public const string TextProgressEliminated = "Eliminated";
        /// <summary>
        /// The bracketed [c][...][-][/c] parts in these templates are rich-text markup kept as
        /// written; only the brace placeholders are filled, and passing fewer arguments than the
        /// highest index makes string.Format throw FormatException.
        /// </summary>
        public const string TextProgress = "Cup Progress - {0}";
        public const string TextCupCategory = "{0} TOURNAMENTS";
        public const string TextCupCategoryInvite = "You have been invited to play in the {0} cup category";
        public const string TextCupInfoOpen = "{0} will open in {1}";
        public const string TextCupInfoEnded = "This cup is over already";
        public const string TextCupResultLost = "[c][FF00EDFF]{0}[-][/c]'s journey to the {1} stopped at {2}.";
        public const string TextCupResultWin = "Congratulations to [c][FF00EDFF]{0}[-][/c] who won the {1} finals last night, becoming the champion of the tournament.";
        public const string TextFFA = "Free for All";
        public const string TextRewardTitlePlayMatch = "You Got a Participation Bonus!";
        public const string TextRewardDescPlayMatch = "Regardless of the result, you are still rewarded for playing in cup matches";
        public const string TextGalleryTitle = "CUP GALLERY ({0}/{1})";
        public const string TextRejoinConfirmationHeader = "{0} Re-Entry";
        /// <summary>
        /// Needs three arguments: {0} the cup, and {1} and {2} shown together inside the coloured
        /// span.
        /// </summary>
        public const string TextRejoinConfirmationContent = "Do you want to reenter {0} for [c][ff447f]{1} {2}[-][/c]?";

        /// <summary>
        /// Identifier strings rather than display text, so two timers can be told apart by key.
        /// </summary>
        public const string TimerCupInfoID = "CupInfo";
        public const string TimerCupFooterID = "CupFooter";
        public const string StageNameUndefined = "Undefined Stage";
        public const string StageNamesJourneyUndefined = "undefined stage";
    }
}
