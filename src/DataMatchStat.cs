/*
 * Keeps the state of one match in a static instance. SetupMatch creates it from MatchData.
 * InitializeRound fills teams, player stats and side data on its first call, and reseeds
 * UtilRandom for the coming round. Destroy saves a sync timestamp and clears the instance. Each
 * round runs PrepareRound, then EndRound, which credits the winning team and picks an MVP;
 * GetWinSide tells when a team has reached ScoreToWin, and EndMatch fills HighlightData. Team
 * index 0 is the home side (PlayerList) and 1 the away side (OppPlayerList), and PlayerIndex tells
 * which one the local user is.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
    public class DataMatchStat
    {
        public static DataMatchStat GetInstance()
        {
            // Null before SetupMatch and after Destroy.
            return Instance;
        }

        public static DataMatchStat SetupMatch(MatchData matchData, MatchRoomManager.MatchType matchType)
        {
            // Replaces any previous match; the new instance stays empty until InitializeRound
            // runs.
            Instance = new DataMatchStat(matchData, matchType);
            return Instance;
        }

        /// <summary>
        /// Must follow SetupMatch. On the first call Round is -1, so the seed read is RoundSeed[0].
        /// Later calls skip Initialize and reseed with RoundSeed[Round + 1], the seed for the round
        /// that the next PrepareRound starts.
        /// </summary>
        public static DataMatchStat InitializeRound()
        {
            Instance.Initialize();
            Instance.PrepareSeed();
            return Instance;
        }
    
        public static void Destroy()
        {
            int timeNow = UtilTime.GetCurrentTimestamp();
            // Advances the stored sync time by how long the match ran. With a last sync of 1000, a
            // start of 5000 and now 5300, 1300 is saved. When no sync was stored yet (0 or less),
            // the match start time is saved instead.
            int timeEllapse = timeNow - Instance._timestart;
            UserDataPersistenceSystem userData = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
            int syncStart = userData.Pellano.LastSyncTimestamp;
            int nextSync = Instance._timestart;
            if (syncStart > 0)
            {
                nextSync = userData.Pellano.LastSyncTimestamp + timeEllapse;
            }
            userData.Pellano.SaveLastSyncPellano(nextSync);
            // After this the static properties such as RoundCount would read a null instance.
            Instance = null;
            MatchPool.Destroy();
        }

        public static void SetupDebugMatch(MatchData matchData, int teamScore, int oppScore,
                                            Dictionary<string, int[]> kdaStats, Dictionary<string, int[]> oppKDAStats)
        {
            // Debug matches are always Ranked and are filled by InitializeDummyMatch, so the
            // seeds, sides, Analytics and Mission that Initialize sets stay unset.
            Instance = new DataMatchStat(matchData, MatchRoomManager.MatchType.Ranked);
            Instance.InitializeDummyMatch(teamScore, oppScore, kdaStats, oppKDAStats);
        }
    
        private static DataMatchStat Instance;

        /// <summary>
        /// Initialize sets -1, and PrepareRound increments it before each round.
        /// </summary>
        public int Round          { get; private set; }   //start from 0, proper with LastSide
        public int Side           { get; private set; }   //from source but not display side
        /// <summary>
        /// Equals Side unless the local user is the away team, in which case it is 1 - Side.
        /// </summary>
        public int SideVisual     { get; private set; }   //sync for display side
        /// <summary>
        /// The side that the next PrepareRound copies into Side; it starts at MatchData.FirstSide
        /// and is rewritten by AdjustSide.
        /// </summary>
        public int NextSide       { get; private set; }

        public int LastSide       { get; private set; }
        /// <summary>
        /// True only while preparing the round just before RoundSwitch or RoundLast, false
        /// otherwise.
        /// </summary>
        public bool ChangeSide    { get; private set; }   //flag when switch begin

        /// <summary>
        /// These static values read the current instance, so they need SetupMatch first. With
        /// RoundCount 30 they give RoundSwitch 15, RoundLast 29 and ScoreToWin 16; with 5 they give
        /// 2, 4 and 3.
        /// </summary>
        public static int RoundCount  { get { return Instance._matchData.RoundCount; }}
        public static int RoundSwitch { get { return Mathf.FloorToInt(RoundCount / 2f); } }
        public static int RoundLast   { get { return RoundCount - 1; } }
        public static int ScoreToWin  { get { return RoundSwitch + 1; } } //roundwin to win

        /// <summary>
        /// Round wins per team index, two entries.
        /// </summary>
        public int[] Score { get; private set; }

        /// <summary>
        /// Only true in Ranked, Cup or Friendly matches where the local user owns the away team.
        /// </summary>
        public bool IsPlayerOpponent { get; private set; }  //Home team equal 1 Away
        public int PlayerIndex       { get; private set; }  //if opopnent is team 1  else 0
        public int OpponentIndex     { get; private set; }  //rival team

        public bool NoSkip;

        /// <summary>
        /// Two-entry arrays in team-index order, home first.
        /// </summary>
        public MatchUserCharData[] TeamList     { get; private set; }
        public MatchData.MatchUserCard[] CardList         { get; private set; }
        public List<string>[] FurnitureList     { get; private set; }

        public DataPlayerStats[] PlayerList     { get; private set; } //team 1 list
        public DataPlayerStats[] OppPlayerList  { get; private set; } //rival list

        /// <summary>
        /// Filled by SetHighlight during EndMatch, one entry per HighlightType.
        /// </summary>
        public Dictionary<HighlightType, DataPlayerStats> HighlightData { get; private set; }

        public int[] ExpData { get; private set; }
        /// <summary>
        /// One seed per round, read at Round + 1 by PrepareSeed.
        /// </summary>
        public int[] RoundSeed { get; private set; }

        public DataMatchAnalytics Analytics { get; private set; }
        public DataMatchMission Mission { get; private set; }

        private MatchData _matchData;
        private MatchRoomManager.MatchType _matchType;
        public string MatchID;

        private bool _isInitialized = false;
        /// <summary>
        /// Match start time, set by BaseInitialize and read by Destroy.
        /// </summary>
        private int _timestart;
    
        #region Init
        /// <summary>
        /// Stores its inputs only; everything else waits for Initialize or InitializeDummyMatch.
        /// </summary>
        public DataMatchStat(MatchData matchData, MatchRoomManager.MatchType matchType)
        {
            _matchData = matchData;
            _matchType = matchType;
        }

        public bool IsRankedMatch()
        {
            return (_matchType == MatchRoomManager.MatchType.Ranked);
        }

        public bool IsMissionMatch()
        {
            return (_matchType == MatchRoomManager.MatchType.Mission);
        }

        public bool IsCupMatch()
        {
            return (_matchType == MatchRoomManager.MatchType.Cup);
        }

        /// <summary>
        /// In any other match type IsPlayerOpponent stays false, so the local user is treated as
        /// home.
        /// </summary>
        public bool CanBeAwayMatch()
        {
            return (_matchType == MatchRoomManager.MatchType.Ranked ||
                    _matchType == MatchRoomManager.MatchType.Cup ||
                    _matchType == MatchRoomManager.MatchType.Friendly);
        }
        #endregion

        public bool IsLastRound()
        {
            return (Round == RoundLast);
        }

        public MatchRoomManager.MatchType GetMatchType()
        {
            return _matchType;
        }

        private void PrepareSeed()
        {
            // Round is the last prepared round here, so Round + 1 is the one about to start.
            int seedNext = RoundSeed[Round + 1];
            UtilRandom.Init(seedNext);
        }

        /// <summary>
        /// Shared by both init paths. Setting _isInitialized here makes later Initialize and
        /// InitializeDummyMatch calls return early.
        /// </summary>
        private void BaseInitialize() //Basic data
        {
            _isInitialized = true;
            Score = new int[2];
            HighlightData = new Dictionary<HighlightType, DataPlayerStats>();
            ExpData = new int[5];
            _timestart = UtilTime.GetCurrentTimestamp();
        }

        private void Initialize()
        {
            if (_isInitialized) return;

            BaseInitialize();
            // -1 so the first PrepareRound yields round 0.
            Round = -1; //initial
            RoundSeed = _matchData.RandomSeeds;
            NextSide = _matchData.FirstSide;
            LastSide = _matchData.LastSide;
            MatchID = _matchData.MatchID;
            NoSkip = true;

            TeamList   = new MatchUserCharData[]{_matchData.UserData.Home.CharData, _matchData.UserData.Away.CharData};
            CardList   = new MatchData.MatchUserCard[]{_matchData.UserData.Home.SetCard, _matchData.UserData.Away.SetCard};
            FurnitureList = new List<string>[]{_matchData.UserData.Home.FurnitureList, _matchData.UserData.Away.FurnitureList};

            // Reads five players from each team's SetPlayer; fewer would throw.
            PlayerList = new DataPlayerStats[5];
            OppPlayerList = new DataPlayerStats[5];
            for (int i = 0; i < 5; i++)
            {
                PlayerList[i] = new DataPlayerStats(_matchData.UserData.Home.SetPlayer[i]);
                OppPlayerList[i] = new DataPlayerStats(_matchData.UserData.Away.SetPlayer[i]);
            }

            SelfUserData mainUserData = SelfUserData.GetInstance();
            IsPlayerOpponent = (CanBeAwayMatch() && (mainUserData.UserID == _matchData.UserData.Away.CharData.UserID));
            PlayerIndex = (IsPlayerOpponent) ? 1 : 0 ;
            OpponentIndex = 1 - PlayerIndex;

            // Created after PlayerIndex and the lists are set, since both are handed this.
            Analytics = new DataMatchAnalytics(true, _matchData, this);
            Mission = new DataMatchMission((IsMissionMatch()), this);
        }

        //Development Debug only
        private void InitializeDummyMatch( int teamScore, int oppScore, Dictionary<string, int[]> KDAStats, Dictionary<string, int[]> OppKDAStats )
        {
            if (_isInitialized) return;

            BaseInitialize();

            // Seeding with the first match seed makes mySide and each costume and weapon pick
            // repeat for the same MatchData.
            UtilRandom.Init(_matchData.RandomSeeds[0]);

            TeamList   = new MatchUserCharData[] { _matchData.UserData.Home.CharData, _matchData.UserData.Away.CharData };
            // The home team's skins use mySide, and the away team's use the other side.
            int mySide = UtilRandom.Range(0, 2);
            PlayerList = new DataPlayerStats[5];
            OppPlayerList = new DataPlayerStats[5];
            for (int i = 0; i < 5; i++)
            {
                PlayerList[i] = new DataPlayerStats(_matchData.UserData.Home.SetPlayer[i]);
                OppPlayerList[i] = new DataPlayerStats(_matchData.UserData.Away.SetPlayer[i]);

                // A new counter for each slot. It holds the picks of the home and away player at
                // index i and is passed to PrepareWeapon each time.
                Dictionary<string, int> weaponCounter = new Dictionary<string, int>();
                SetDummySkinData(PlayerList[i], mySide, weaponCounter);
                SetDummySkinData(OppPlayerList[i], 1 - mySide, weaponCounter);
                MatchPool.GetInstance().PrepareWeapon(weaponCounter);

                string myID = PlayerList[i].PlayerData.PlayerID;
                // Each entry is [kills, deaths, assists], keyed by PlayerID. Replaying them
                // through AddStat gives the same points as live play; for example, 3 kills and 1
                // assist make TotalScore 7. A missing PlayerID throws KeyNotFoundException.
                for (int k = 0; k < KDAStats[myID][0]; k++)
                    PlayerList[i].AddStat(DataPlayerStats.StatsType.Kill);
                for (int k = 0; k < KDAStats[myID][1]; k++)
                    PlayerList[i].AddStat(DataPlayerStats.StatsType.Death);
                for (int k = 0; k < KDAStats[myID][2]; k++)
                    PlayerList[i].AddStat(DataPlayerStats.StatsType.Assist);

                string oppID = OppPlayerList[i].PlayerData.PlayerID;
                for (int k = 0; k < OppKDAStats[oppID][0]; k++)
                    OppPlayerList[i].AddStat(DataPlayerStats.StatsType.Kill);
                for (int k = 0; k < OppKDAStats[oppID][1]; k++)
                    OppPlayerList[i].AddStat(DataPlayerStats.StatsType.Death);
                for (int k = 0; k < OppKDAStats[oppID][2]; k++)
                    OppPlayerList[i].AddStat(DataPlayerStats.StatsType.Assist);
            }

            MatchID = _matchData.MatchID;
            CardList = new MatchData.MatchUserCard[] { _matchData.UserData.Home.SetCard, _matchData.UserData.Away.SetCard };
            // Scores are set directly rather than through EndRound, so no MVP counts are added.
            Score[0] = teamScore;
            Score[1] = oppScore;
        }

        /// <summary>
        /// Chooses a costume and a weapon for one player on the given side and stores them in
        /// ResultCostume and ResultWeaponID. It also registers the costume with MatchPool and
        /// counts the weapon in weaponCounter.
        /// </summary>
        private void SetDummySkinData(DataPlayerStats stat, int side, Dictionary<string, int> weaponCounter)
        {
            //fix costume to avoid error
            BasePlayerData.MatchPlayerSpriteData spriteData = stat.PlayerData.MatchData;
            List<GameWeaponBase> weaponList = stat.PlayerMatch.WeaponSet;

            bool isCT = (side == 0);
            GameMatchCostumeData costume;
            string costumeID = (isCT) ? spriteData.Costume.Tero : spriteData.Costume.CT;
            // With no costume ID for that side, a new costume object with a fixed ID is built
            // instead of a collection lookup.
            if (string.IsNullOrEmpty(costumeID))
            {
                costumeID = (isCT) ? "CMT0001" : "CMC0001";
                costume = new GameMatchCostumeData();
                costume.CostumeID = costumeID;
                costume.Gender = true;
            }
            else
            {
                costume = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance().GetData(costumeID);
            }

            // The candidates are every non-null weapon in WeaponSet.
            List<string> randomList = new List<string>();
            foreach (GameWeaponBase weapon in weaponList)
            {
                if (weapon == null)
                {
                    continue;
                }

                randomList.Add(weapon.WeaponID);
            }

            //bug if you have only knife
            if (weaponList[2] == null)
            {
                // WeaponSet needs at least three entries. An empty third slot adds the default
                // knife, so the pick below has at least one candidate in that case.
                randomList.Add(ConstWeapon.DefaultKnife);
            }


            // One candidate is drawn with UtilRandom, so the result follows the seed set in
            // InitializeDummyMatch.
            string weaponID = randomList[UtilRandom.Range(0, randomList.Count)];
            stat.ResultCostume = costume;
            stat.ResultWeaponID = weaponID;

            MatchPool.GetInstance().PrepareCostume(costume.CostumeID);
            UtilGeneral.AddCounter(weaponID, weaponCounter);
        }
        #region NextRound Match

        public void PrepareRound()
        {
            // Goes from -1 to 0 on the first call.
            Round += 1;
        
            // RoundScore is cleared for all ten players, so EndRound's MVP ranking only counts
            // points earned this round.
            foreach (DataPlayerStats player in PlayerList.Concat(OppPlayerList))
            {
                player.ResetRoundScore();
            }

            // Runs after Round advances, because AdjustSide plans NextSide from Round + 1.
            AdjustSide();
        }

        public DataPlayerStats EndRound(int winSide, bool skipMode)
        {
            // winIndex is a team index: 0 home, 1 away.
            int winIndex = UtilMatch.GetWinnerIndex(Side, winSide);
            Score[winIndex]++;
			
            // The ranking is highest RoundScore, then most kills, then most assists, then fewest
            // deaths, then a random draw. Kills, assists and deaths are match totals, not this
            // round's. The random tie-break advances UtilRandom.
            DataPlayerStats mvpStat =
            (
                from player in (winIndex == 0) ? PlayerList : OppPlayerList
                orderby player.RoundScore descending, player.Kill descending, player.Assist descending, 
                player.Death ascending, UtilRandom.NextInt() ascending
                select player
            ).First();

            // Only the winning team's players can become MVP.
            mvpStat.AddStat(DataPlayerStats.StatsType.MVP);

            bool isWinner = UtilMatch.IsWinner(winIndex);

            Analytics.SetRoundWin(isWinner, skipMode);
            Mission.EndRound(isWinner);
            return mvpStat;
        }

        /// <summary>
        /// Must run after the last EndRound, since SetHighlight compares the final Score.
        /// </summary>
        public void EndMatch()
        {
            foreach( PlayerController player in MatchController.Instance.AllPlayerList )
                player.SetEndData();
            SetHighlight();
        }

        /// <summary>
        /// Example with RoundCount 30: preparing round 14 gives next 15, which is RoundSwitch, so
        /// round 15 plays on the other side. Preparing round 28 gives next 29, which is RoundLast,
        /// so the final round uses LastSide. When RoundSwitch equals RoundLast, as with RoundCount
        /// 2, the last-round branch wins.
        /// </summary>
        private void AdjustSide()
        {
            Side = NextSide;
            SideVisual = (IsPlayerOpponent) ? 1 - Side : Side ;
        
            int next = Round + 1;
            if (next == RoundLast) //Last round
            { //special case in SE/EM match (CT start last round)
                NextSide = LastSide; //label is stronger than source tag
                ChangeSide = true;
            }
            else if (next == RoundSwitch)
            { //change side for other team
                NextSide = 1 - Side;
                ChangeSide = true;
            }
            else
            {
                ChangeSide = false;
            }
        }

        public int GetWinSide()
        {
            // Returns a team index, not a side, and -1 while neither team has ScoreToWin wins,
            // which is 16 in a 30-round match.
            if (Mathf.Max(Score) < ScoreToWin) return -1;
            int winIndex = ( Score[0] > Score[1] ) ? 0 : 1 ;

            return winIndex;
        }
        #endregion
    
        /// <summary>
        /// The winner is the team with more round wins; on a tie the away team counts as the
        /// winner. Each pick breaks ties with a random draw. ATM is the losing player with the most
        /// deaths. MVP is the winning player with the highest TotalScore. JTR has the most kills
        /// and SDK the most assists on the winning team.
        /// </summary>
        private void SetHighlight()
        {
            int highlightIndex  = (Score[0] > Score[1]) ? 0 : 1;
            List<DataPlayerStats> winTeam;
            List<DataPlayerStats> loseTeam;
            if (highlightIndex == 0)
            {
                winTeam = new List<DataPlayerStats>(PlayerList);
                loseTeam = new List<DataPlayerStats>(OppPlayerList);
            } 
            else
            {
                winTeam = new List<DataPlayerStats>(OppPlayerList);
                loseTeam = new List<DataPlayerStats>(PlayerList);
            }
        
            HighlightData[HighlightType.ATM] = (
                from a in loseTeam 
                orderby a.Death descending, UtilRandom.NextInt() ascending
                select a).First(); 
        
            HighlightData[HighlightType.MVP] = (
                from a in winTeam 
                orderby a.TotalScore descending, UtilRandom.NextInt() ascending
                select a).First(); 
        
            HighlightData[HighlightType.JTR] = (
                from a in winTeam 
                orderby a.Kill descending, UtilRandom.NextInt() ascending
                select a).First();
        
            HighlightData[HighlightType.SDK] = (
                from a in winTeam 
                orderby a.Assist descending, UtilRandom.NextInt() ascending
                select a).First();
        }

        public enum HighlightType
        {
            ATM,
            MVP,
            JTR,
            SDK
        }
    }
}
