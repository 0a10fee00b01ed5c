using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// The match core: owns the two teams and their ten players and runs a round one tick of
    /// DELTA_TIME at a time, each time MatchScreen.FixedUpdate calls MatchUpdate. TeamList is
    /// indexed by side (0 Terrorist, 1 Counter-Terrorist); each round the match stats decide which
    /// data team (TeamIndex 0 home, 1 away) plays which side.
    /// </summary>
    public class MatchController
    {
        public enum GameState { Initialize, RoundStart, Running, Paused, Ended }

        /// <summary>
        /// Seconds of match time per MatchUpdate.
        /// </summary>
        public const float DELTA_TIME = ConstMatch.SecondsPerTick;

        /// <summary>
        /// Players per team; the start positions, billboards and stat slots all hold five.
        /// </summary>
        private const int TeamSize = 5;

        public static MatchController Instance { get; private set; }

        public GameState State { get; private set; }
        public DataMap Map { get; private set; }
        public MatchScreen Screen { get; private set; }
        public MatchView View { get; private set; }

        public List<TeamController> TeamList { get; private set; }
        public List<PlayerController> AllPlayerList { get; private set; }

        /// <summary>
        /// Traits applied this tick; each is shown in turn while the match pauses for
        /// ConstMatch.TraitAnimDuration.
        /// </summary>
        public List<PlayerTraitController> TraitAnimQueue { get; private set; }
        /// <summary>
        /// Billboards of players who died this tick, hidden at the end of the tick.
        /// </summary>
        public List<MatchBillboardPlayer> DeathBillboardQueue { get; private set; }
        /// <summary>
        /// Thrown explosives still in flight; each is stepped every tick until it has exploded.
        /// </summary>
        public List<ExplosiveController> LiveExplosives { get; private set; }

        /// <summary>
        /// Ticks since the round started; player tasks are scheduled on it.
        /// </summary>
        public int TurnCount { get; private set; }
        /// <summary>
        /// Seconds since the round started; the header shows 90 minus this.
        /// </summary>
        public float TimeCount { get; private set; }
        /// <summary>
        /// Seconds of match time over every round so far; a resumed sync match skips up to it.
        /// </summary>
        public float TimeElapsed { get; private set; }
        /// <summary>
        /// True while rounds are simulated at once without effects (SkipToRoundEnd, SkipToTime)
        /// until RefineSkipRound.
        /// </summary>
        public bool SkipMode { get; private set; }

        public MatchPool AssetPool { get { return View.AssetPool; } }
        public BombController Bomb { get { return View.Bomb; } }
        /// <summary>
        /// The screen's camera, whose focus and zoom callbacks the screen sets.
        /// </summary>
        public CameraController Cam { get { return Screen.Cam; } }
        public FormulaCurve AbilityCurve { get { return View.AbilityCurve; } }
        public Transform ExplosiveContainer { get { return View.ExplosiveContainer; } }

        /// <summary>
        /// Seconds left of the trait animation pause; zero when no trait is being shown.
        /// </summary>
        private float _traitAnimCount;

        /// <summary>
        /// The side that won the round, set when a rule ends it; -1 while the round goes on. The
        /// round is closed at the end of the tick, so players finish the tick first.
        /// </summary>
        private int _winSide;
        private bool _defuseWin;

        /// <summary>
        /// Builds the Terrorist and the Counter-Terrorist team, each with five players on the
        /// view's player viewers (0-4 Terrorist, 5-9 Counter-Terrorist). View.Initialize must have
        /// run.
        /// </summary>
        public MatchController(MatchScreen screen, MatchView view)
        {
            Instance = this;
            Screen = screen;
            View = view;
            State = GameState.Initialize;

            TraitAnimQueue = new List<PlayerTraitController>();
            DeathBillboardQueue = new List<MatchBillboardPlayer>();
            LiveExplosives = new List<ExplosiveController>();

            TeamController terrorist = new TeamController(TeamController.SideType.Terrorist);
            TeamController counterTerrorist = new TeamController(TeamController.SideType.CounterTerrorist);
            terrorist.SetOpponent(counterTerrorist);
            counterTerrorist.SetOpponent(terrorist);

            TeamList = new List<TeamController> { terrorist, counterTerrorist };
            AllPlayerList = new List<PlayerController>();

            for (int side = 0; side < TeamList.Count; side++)
            {
                TeamController team = TeamList[side];
                team.PlayerList = new List<PlayerController>();

                for (int i = 0; i < TeamSize; i++)
                {
                    PlayerController player = new PlayerController(this, team, View.PlayerList[side * TeamSize + i]);
                    team.PlayerList.Add(player);
                    AllPlayerList.Add(player);
                }
            }
        }

        /// <summary>
        /// Called by the map scene's DataMap when it wakes.
        /// </summary>
        public void SetMap(DataMap map)
        {
            Map = map;
        }

        #region Round

        /// <summary>
        /// Sets up the round that DataMatchStat.PrepareRound has just opened: sides and stats for
        /// both teams, start positions, the bomb carrier and the weapon pools; then the intro
        /// starts, which leads to StartGame. UtilRandom has been seeded with the round's seed.
        /// </summary>
        public void PrepareGame()
        {
            State = GameState.Initialize;

            DataMatchStat stat = DataMatchStat.GetInstance();

            TurnCount = 0;
            TimeCount = 0f;
            _traitAnimCount = 0f;
            _winSide = -1;
            _defuseWin = false;

            TraitAnimQueue.Clear();
            DeathBillboardQueue.Clear();
            LiveExplosives.Clear();

            Bomb.PrepareGame();

            // The home team plays the side in Stats.Side and the away team the other one.
            TeamList[stat.Side].TeamIndex = 0;
            TeamList[1 - stat.Side].TeamIndex = 1;

            // One Terrorist carries the bomb.
            int bomber = UtilRandom.Range(0, TeamSize);

            Dictionary<string, int> weaponCounter = new Dictionary<string, int>();

            foreach (TeamController team in TeamList)
            {
                team.PrepareGame();

                DataPlayerStats[] statList = (team.TeamIndex == 0) ? stat.PlayerList : stat.OppPlayerList;
                bool isTerrorist = team.TeamType == TeamController.SideType.Terrorist;
                List<Transform> startList = isTerrorist ? Map.TRStartPositions : Map.CTStartPositions;

                for (int i = 0; i < TeamSize; i++)
                {
                    team.PlayerList[i].PrepareGame(statList[i], startList[i], weaponCounter, isTerrorist && i == bomber);
                }
            }

            AssetPool.PrepareWeapon(weaponCounter);

            State = GameState.RoundStart;

            // A round reached while skipping to a resume time starts at once, without the intro.
            if (Screen.IsSkippingRound)
            {
                Screen.StartCoroutine(Screen.MatchIntroSkipped());
            }
            else
            {
                Screen.StartCoroutine(Screen.MatchIntroDelay());
            }
        }

        /// <summary>
        /// Places the camera at the spawn view of the local player's side, focused on that team's
        /// first player.
        /// </summary>
        public void PrepareCamera()
        {
            int sideVisual = DataMatchStat.GetInstance().SideVisual;

            Cam.Initialize(Map.SpawnCamPositions[sideVisual], TeamList[sideVisual].PlayerList[0], AllPlayerList);
        }

        /// <summary>
        /// Loads the teams' tactics, then the players' attributes and models, then gives the teams
        /// their group logic, and runs the round.
        /// </summary>
        public void StartGame()
        {
            foreach (TeamController team in TeamList)
            {
                team.StartGame();
            }

            foreach (PlayerController player in AllPlayerList)
            {
                player.StartGame();
            }

            foreach (TeamController team in TeamList)
            {
                team.StartLogic();
            }

            State = GameState.Running;

            Screen.PlaySFX(MatchPool.Sound.RoundStart);
        }

        /// <summary>
        /// Holds the match, for example under a connection-error popup. Nothing resumes it; the
        /// match is rejoined or left.
        /// </summary>
        public void PauseGame()
        {
            _traitAnimCount = 0f;
            State = GameState.Paused;

            foreach (PlayerController player in AllPlayerList)
            {
                player.Pause();
            }
        }

        /// <summary>
        /// One tick. While running: the bomb, the teams (groups, then players), thrown explosives,
        /// death billboards, the round rules and the trait animations. While paused for a trait,
        /// the pause counts down.
        /// </summary>
        public void MatchUpdate()
        {
            if (State == GameState.Paused)
            {
                if (_traitAnimCount > 0f)
                {
                    _traitAnimCount -= DELTA_TIME;

                    if (_traitAnimCount <= 0f)
                    {
                        EndTraitAnim();
                    }
                }

                return;
            }

            if (State != GameState.Running)
            {
                return;
            }

            TurnCount++;
            TimeCount += DELTA_TIME;
            TimeElapsed += DELTA_TIME;

            Bomb.MatchUpdate();

            // An exploded bomb ends the round before anyone moves again.
            if (_winSide < 0)
            {
                foreach (TeamController team in TeamList)
                {
                    team.MatchUpdate();
                }

                UpdateExplosives();
            }

            UpdateDeathBillboards();

            if (_winSide < 0)
            {
                CheckRoundEnd();
            }

            if (_winSide >= 0)
            {
                EndRound();
            }
            else
            {
                UpdateTraitAnim();
            }
        }

        /// <summary>
        /// Steps the live explosives; one that has exploded leaves the list and hides.
        /// </summary>
        private void UpdateExplosives()
        {
            for (int i = 0; i < LiveExplosives.Count; i++)
            {
                ExplosiveController explosive = LiveExplosives[i];
                explosive.MatchUpdate();

                if (!explosive.Live)
                {
                    explosive.HideItem(SkipMode);
                    LiveExplosives.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// While skipping, the billboards are left for MatchBillboardPlayer.SkipRound.
        /// </summary>
        private void UpdateDeathBillboards()
        {
            if (!SkipMode)
            {
                foreach (MatchBillboardPlayer billboard in DeathBillboardQueue)
                {
                    billboard.DeathHide();
                }
            }

            DeathBillboardQueue.Clear();
        }

        /// <summary>
        /// Elimination and time: with every Counter-Terrorist dead the Terrorists win; with every
        /// Terrorist dead, or the round time over, the Counter-Terrorists win, unless the bomb is
        /// planted, which then must be defused or explode.
        /// </summary>
        private void CheckRoundEnd()
        {
            bool terroristAlive = IsTeamAlive(TeamList[0]);
            bool counterTerroristAlive = IsTeamAlive(TeamList[1]);

            if (!counterTerroristAlive)
            {
                SetRoundWinner(0, false);
            }
            else if (!Bomb.IsActivated && (!terroristAlive || TimeCount >= ConstMatch.RoundDuration))
            {
                SetRoundWinner(1, false);
            }
        }

        private bool IsTeamAlive(TeamController team)
        {
            foreach (PlayerController player in team.PlayerList)
            {
                if (!player.Model.IsDead())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The first rule that ends the round decides the winner.
        /// </summary>
        private void SetRoundWinner(int winSide, bool defuseWin)
        {
            if (_winSide < 0)
            {
                _winSide = winSide;
                _defuseWin = defuseWin;
            }
        }

        /// <summary>
        /// Freezes the players' views and hands the result to the screen, which scores it and goes
        /// on to the next round or the end of the match.
        /// </summary>
        private void EndRound()
        {
            State = GameState.Ended;
            _traitAnimCount = 0f;

            if (!SkipMode)
            {
                foreach (PlayerController player in AllPlayerList)
                {
                    player.Viewer.EndGame();
                }
            }

            int winSide = _winSide;
            _winSide = -1;

            Screen.EndGame(winSide, _defuseWin, SkipMode);
        }

        #endregion

        #region Skip

        /// <summary>
        /// Simulates the rest of the round at once, without effects.
        /// </summary>
        public void SkipToRoundEnd()
        {
            SkipMode = true;
            EarlyTraitEnd();

            while (State == GameState.Running)
            {
                MatchUpdate();
            }
        }

        /// <summary>
        /// Simulates without effects until the match time reaches targetTime or the round ends.
        /// Returns true when the target was reached inside this round.
        /// </summary>
        public bool SkipToTime(float targetTime)
        {
            SkipMode = true;
            EarlyTraitEnd();

            while (State == GameState.Running && TimeElapsed < targetTime)
            {
                MatchUpdate();
            }

            return State == GameState.Running;
        }

        /// <summary>
        /// Ends skip mode and brings every player's view to the simulated state.
        /// </summary>
        public void RefineSkipRound()
        {
            SkipMode = false;

            foreach (PlayerController player in AllPlayerList)
            {
                player.Viewer.UpdateEndRound();
            }
        }

        #endregion

        #region Trait Animation

        /// <summary>
        /// Shows the first queued trait and pauses the match while it plays. While skipping, the
        /// traits only turn their effects on.
        /// </summary>
        private void UpdateTraitAnim()
        {
            if (TraitAnimQueue.Count == 0)
            {
                return;
            }

            if (SkipMode)
            {
                foreach (PlayerTraitController trait in TraitAnimQueue)
                {
                    trait.AdjustAura();
                }

                TraitAnimQueue.Clear();
                return;
            }

            PlayerTraitController traitController = TraitAnimQueue[0];
            TraitAnimQueue.RemoveAt(0);

            Screen.TraitUI.ShowTrait(traitController);
            traitController.ShowActivateAnim();
            traitController.ShowAffectedInfo();
            traitController.AdjustAura();

            State = GameState.Paused;
            _traitAnimCount = ConstMatch.TraitAnimDuration;

            foreach (PlayerController player in AllPlayerList)
            {
                player.Pause();
            }
        }

        private void EndTraitAnim()
        {
            _traitAnimCount = 0f;

            Screen.TraitUI.Active.FadeOut();

            foreach (PlayerController player in AllPlayerList)
            {
                player.Resume();
            }

            State = GameState.Running;
        }

        /// <summary>
        /// Cuts a trait animation pause short.
        /// </summary>
        public void EarlyTraitEnd()
        {
            if (State == GameState.Paused && _traitAnimCount > 0f)
            {
                EndTraitAnim();
            }
        }

        #endregion

        #region Players

        public PlayerController GetPlayer(DataPlayerStats stats)
        {
            foreach (PlayerController player in AllPlayerList)
            {
                if (player.Stats == stats)
                {
                    return player;
                }
            }

            return null;
        }

        /// <summary>
        /// The next living player after this one in its team, wrapping round; the player itself
        /// when it is the only one alive, null when none is.
        /// </summary>
        public PlayerController GetNextPlayer(PlayerController player)
        {
            List<PlayerController> playerList = player.Team.PlayerList;
            int index = playerList.IndexOf(player);

            for (int i = 1; i <= playerList.Count; i++)
            {
                PlayerController next = playerList[(index + i) % playerList.Count];

                if (!next.Model.IsDead())
                {
                    return next;
                }
            }

            return null;
        }

        #endregion

        #region Bomb

        /// <summary>
        /// Starts the bomb's tick sound.
        /// </summary>
        public void StartBombTick()
        {
            Bomb.SoundSource.clip = AssetPool.GetSound(MatchPool.Sound.BombTick);
            Bomb.SoundSource.Play();
        }

        /// <summary>
        /// The bomb is placed where the planter stands and starts counting down; both teams react
        /// on their next update.
        /// </summary>
        public void NotifyBombPlanted(PlayerController planter)
        {
            Bomb.PlaceBomb(planter);

            foreach (TeamController team in TeamList)
            {
                team.NotifyBombPlanted();
            }

            DataMatchStat stat = DataMatchStat.GetInstance();
            stat.Analytics.SetBomAnalytics(stat.Round, DataMatchAnalytics.BombState.IsPlanting);

            Screen.SetBombTimer();
            Screen.BombAlert.ShowPlantInfo();
            Screen.PlaySFX(MatchPool.Sound.BombPlanted);

            // While skipping, the music and the tick are left for MatchScreen.RefineSoundSkip.
            if (!Screen.IsSFXMuted)
            {
                Screen.PlayBGM(UtilSound.BGMType.MatchBombPlanted);
                StartBombTick();
            }
        }

        /// <summary>
        /// A defused bomb wins the round for the Counter-Terrorists.
        /// </summary>
        public void NotifyBombDefused()
        {
            Bomb.RemoveBomb();

            DataMatchStat stat = DataMatchStat.GetInstance();
            stat.Analytics.SetBomAnalytics(stat.Round, DataMatchAnalytics.BombState.IsDefuse);

            Screen.RemoveBombTimer();
            Screen.BombAlert.ShowDefuseInfo();

            SetRoundWinner(1, true);
        }

        /// <summary>
        /// An exploded bomb wins the round for the Terrorists.
        /// </summary>
        public void NotifyBombExplode()
        {
            DataMatchStat stat = DataMatchStat.GetInstance();
            stat.Analytics.SetBomAnalytics(stat.Round, DataMatchAnalytics.BombState.IsExplode);

            Screen.RemoveBombTimer();
            Screen.BombAlert.ShowExplodeInfo();

            SetRoundWinner(0, false);
        }

        /// <summary>
        /// The carrier died: the bomb lies where it fell and the carrier's team sends a group to
        /// fetch it.
        /// </summary>
        public void NotifyBombDropped(PlayerController dropper)
        {
            Bomb.DropBomb(dropper);

            dropper.Team.NotifyBombResponsibility();
        }

        public void NotifyBombRetrieved(PlayerController player)
        {
            Bomb.RetrieveBomb(player);
        }

        #endregion
    }
}
