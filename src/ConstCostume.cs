namespace TELVILIO
{
    public class ConstCostume
    {
        #region IDName

        
        /// <summary>
        /// These ids number the pellano costume slots from 1, so 0 is not a valid slot.
        /// </summary>
        public const int PellanoHead = 1;
        public const int PellanoTorso = 2;
        public const int PellanoBottom = 3;
        public const int PellanoFootwear = 4;

        #endregion

        #region MatchTeam
        //Match team for script ini kalo me maluin head di DoE buat beda2 team, hati2 jangan di ganti stringnya. itu id head.
        public const string MatchTeamCT = "CT";
        /// <summary>
        /// The T team head id is the single letter "T", not "TR", even though the member name ends
        /// in TR.
        /// </summary>
        public const string MatchTeamTR = "T";

        #endregion

        #region Default //needed int header

        /// <summary>
        /// Each default below is chosen by its rarity name, so changing one of these strings
        /// changes which default is found.
        /// </summary>
        public const string PellanoDefaultOrdinary = "Ordinary";
        public const string PellanoDefaultBronze = "Bronze";
        public const string PellanoDefaultSilver = "Silver";
        public const string PellanoDefaultGold = "Gold";
        /// <summary>
        /// The Super and God defaults share "Platinum", so both rarities get the same default
        /// costume.
        /// </summary>
        public const string PellanoDefaultSuper = "Platinum";
        public const string PellanoDefaultGod = "Platinum";

        /// <summary>
        /// Match costume ids pair up by their number: CMC is the CT side and CMT is the T side,
        /// with 0001 as the default and 0024 and 0025 as the gold and platinum pair.
        /// </summary>
        public const string MatchDefaultCT = "CMC0001"; //CT Costume head pertama
        public const string MatchDefaultTR = "CMT0001"; //T Costume head pertama
        public const string MatchGoldCT = "CMC0024"; //Gold CT costume
        public const string MatchGoldTR = "CMT0024"; //Gold T costume
        public const string MatchPlatinumCT = "CMC0025"; 
        public const string MatchPlatinumTR = "CMT0025"; 


        /// <summary>
        /// These are colour indices, so 0 is a real first choice and does not mean unset.
        /// </summary>
        public const int DefaultSkinColor = 0;
        public const int DefaultHairColor = 1;
        #endregion

        #region type Costume

        /// <summary>
        /// The costume type starts at 1, and the two match types follow the CT and T split above.
        /// </summary>
        public const int PellanoCostume = 1;
        public const int MatchCostumeCT = 2;
        public const int MatchCostumeTR = 3;


        #endregion


    }

}
