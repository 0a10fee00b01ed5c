using System.Linq;
using System.Collections.Generic;
using UnityEngine;


namespace TELVILIO
{

    /// <summary>
    /// A squad of one team's players that moves and fights together. The group runs one main logic
    /// (plant, defend, defuse, defuse rush, retrieve, skirmish or sweeping); when one of its
    /// members spots an enemy the main logic is paused and a battle logic takes over until the
    /// battle ends, after which the main logic resumes.
    /// </summary>
    public class GroupController
    {
        public TeamController Team;
        public List<PlayerController> PlayerList;
        /// <summary>
        /// Set by the team when the group has no living member left or was merged into another
        /// group; the team drops dead groups on its next update.
        /// </summary>
        public bool DeadGroup;

        private LogicBaseController _logic;
        private LogicBattleController _battle;
        /// <summary>
        /// The bomb reaction came while the group was fighting; it runs when the battle ends.
        /// </summary>
        private bool _plantReactPending;
        private DataBomb _bombSitePending;

        public GroupController(TeamController team)
        {
            this.Team = team;
            this.PlayerList = new List<PlayerController>();
            this.DeadGroup = false;
        }

        /// <summary>
        /// True while one of the members carries the bomb.
        /// </summary>
        public bool HaveBomb
        {
            get {
                foreach (var player in this.PlayerList) {
                    if (player.Model.HaveBomb) {
                        return true;
                    }
                }
                return false;
            }
        }

        //===================================
        // members
        //===================================
        /// <summary>
        /// The first member leads; null for an empty group.
        /// </summary>
        public PlayerController GetLeader()
        {
            if (this.PlayerList.Count == 0) {
                return null;
            }
            return this.PlayerList[0];
        }

        /// <summary>
        /// Every member but the leader, in formation order, as a new list the caller may change.
        /// </summary>
        public List<PlayerController> GetFollowers()
        {
            var followers = new List<PlayerController>(this.PlayerList);
            if (followers.Count > 0) {
                followers.RemoveAt(0);
            }
            return followers;
        }

        public void JoinGroup(PlayerController player)
        {
            if (!this.PlayerList.Contains(player)) {
                this.PlayerList.Add(player);
            }
            player.Group = this;
        }

        public void JoinGroup(List<PlayerController> players)
        {
            foreach (var player in players) {
                JoinGroup(player);
            }
        }

        /// <summary>
        /// The player leaves this group; the group it joins next takes it over.
        /// </summary>
        public void SplitGroup(PlayerController player)
        {
            this.PlayerList.Remove(player);
        }

        public void SplitGroup(List<PlayerController> players)
        {
            foreach (var player in players) {
                SplitGroup(player);
            }
        }

        /// <summary>
        /// Takes in the players of a group arriving at this group's bomb site; the bomb logic gives
        /// them camp spots (and the bomb carrier the way to the bomb).
        /// </summary>
        public void MergeBombGroup(List<PlayerController> players)
        {
            var arriving = new List<PlayerController>(players);
            JoinGroup(arriving);
            var bombLogic = this._logic as LogicBombBase;
            if (bombLogic != null) {
                bombLogic.AddPlayers(arriving);
            }
        }

        /// <summary>
        /// Puts the given member at the head of the group.
        /// </summary>
        public void AdjustLeader(PlayerController leader)
        {
            if (this.PlayerList.Remove(leader)) {
                this.PlayerList.Insert(0, leader);
            }
        }

        /// <summary>
        /// Orders the followers for a team move. Each follower trails the member before it, so
        /// they are ranked by their distance to the leader, nearest first; the leader stays.
        /// </summary>
        public void RearrangeFormation()
        {
            var leader = GetLeader();
            if (leader == null) {
                return;
            }
            var pos = leader.MovePosition;
            var followers = GetFollowers().OrderBy(p => UtilMatch.GetXZDistance(pos, p.MovePosition)).ToList();
            this.PlayerList.Clear();
            this.PlayerList.Add(leader);
            this.PlayerList.AddRange(followers);
        }

        //===================================
        // logic
        //===================================
        /// <summary>
        /// Replaces the main logic. The logic classes start themselves when built; a logic that is
        /// handed back (sweeping returning to the previous logic) is resumed by its caller.
        /// </summary>
        public void SetLogic(LogicBaseController logic)
        {
            this._logic = logic;
        }

        /// <summary>
        /// Runs the battle logic while fighting, the main logic otherwise. A group emptied during
        /// this turn waits for the team to drop it.
        /// </summary>
        public void MatchUpdate()
        {
            if (this.DeadGroup || this.PlayerList.Count == 0) {
                return;
            }
            if (this._battle != null) {
                this._battle.LogicUpdate();
            } else if (this._logic != null) {
                this._logic.LogicUpdate();
            }
        }

        /// <summary>
        /// Terrorists push to a site at the start of the round.
        /// </summary>
        public void StartRush(DataBomb bombSite)
        {
            SetLogic(new LogicPlantController(this, bombSite));
        }

        /// <summary>
        /// Carrier of the bomb with no plan: the site of its own area (or a random one), reached
        /// over a random step.
        /// </summary>
        public void StartRandomBomb()
        {
            SetLogic(new LogicPlantController(this, true));
        }

        /// <summary>
        /// Counter-terrorists hold a site at the start of the round.
        /// </summary>
        public void StartDefend(DataBomb bombSite)
        {
            SetLogic(new LogicDefendController(this, bombSite));
        }

        public void StartSkirmish()
        {
            SetLogic(new LogicSkirmishController(this));
        }

        public void StartSkirmish(DataBomb bombSite)
        {
            SetLogic(new LogicSkirmishController(this, bombSite));
        }

        /// <summary>
        /// A player split off from prevGroup roams near prevGroup's bomb site, if it had one.
        /// </summary>
        public void StartSkirmish(GroupController prevGroup)
        {
            SetLogic(new LogicSkirmishController(this, prevGroup));
        }

        /// <summary>
        /// The rushing defuser leaves whatever fight or camp its former group had it in.
        /// </summary>
        public void DefuseRush(DataBomb bombSite)
        {
            foreach (var player in this.PlayerList) {
                player.ClearTask();
                player.ClearFocus();
            }
            SetLogic(new LogicDefuseRushController(this, bombSite));
        }

        /// <summary>
        /// The bomb was planted: counter-terrorists go to check the sites and defuse, terrorists go
        /// to guard the planted site. A fighting group reacts once its battle ends.
        /// </summary>
        public void SetPlantReact()
        {
            if (this._battle != null) {
                this._plantReactPending = true;
                return;
            }
            this._plantReactPending = false;
            this._bombSitePending = null;
            if (this.Team.TeamType == TeamController.SideType.CounterTerrorist) {
                SetLogic(new LogicDefuseController(this));
            } else {
                StartDefend(MatchController.Instance.Bomb.PlantSite);
            }
        }

        /// <summary>
        /// Another group found the planted site; a defusing group heads there.
        /// </summary>
        public void NotifyBombSite(DataBomb bombSite)
        {
            if (this._battle != null) {
                this._bombSitePending = bombSite;
                return;
            }
            var defuse = this._logic as LogicDefuseController;
            if (defuse != null) {
                defuse.NotifyBombSite(bombSite);
            }
        }

        public void ChangePlantTarget(DataBomb bombSite)
        {
            var plant = this._logic as LogicPlantController;
            if (plant != null) {
                plant.ChangePlantTarget(bombSite);
            }
        }

        private GameObject GetDefendArea()
        {
            if (this._logic == null) {
                return null;
            }
            return this._logic.GetDefendArea();
        }

        //===================================
        // battle
        //===================================
        /// <summary>
        /// A member spotted an enemy: the main logic pauses and the battle logic starts with the
        /// spotter as leader. Groups without the spotter, and groups already fighting, ignore it.
        /// </summary>
        public void InitiateBattle(PlayerController spotter, PlayerController opponent)
        {
            if (this.DeadGroup || this._battle != null || !this.PlayerList.Contains(spotter)) {
                return;
            }
            if (this._logic != null) {
                this._logic.LogicPause();
            }
            this._battle = new LogicBattleController(this, spotter, opponent, GetDefendArea);
        }

        public void NewBattleTag(PlayerController opponent)
        {
            if (this._battle != null) {
                this._battle.NewBattleTag(opponent);
            }
        }

        /// <summary>
        /// Called by the battle logic when it is over, and by the team when the group died.
        /// Living members close the battle (weapon change or reload) after the delay the battle
        /// gave them, then the group hunts the target that still lives, or resumes its logic
        /// (chaseOnly when the battle never got past chasing).
        /// </summary>
        public void EndBattle(bool isInTask, PlayerController target, bool chaseOnly)
        {
            this._battle = null;
            if (!isInTask || this.DeadGroup) {
                return;
            }

            foreach (var player in this.PlayerList) {
                if (!player.Model.IsDead()) {
                    // The battle's delay is kept for the task the logic gives next.
                    player.AddTask(new PlayerTaskEndBattle(), 0, false);
                }
            }

            if (this._plantReactPending) {
                SetPlantReact();
                return;
            }

            if (this._logic == null) {
                return;
            }
            if (this._bombSitePending != null) {
                var bombSite = this._bombSitePending;
                this._bombSitePending = null;
                this._logic.LogicResume(chaseOnly);
                NotifyBombSite(bombSite);
            } else if (target != null) {
                SetLogic(new LogicSweepingController(this, target.MovePosition, this._logic));
            } else {
                this._logic.LogicResume(chaseOnly);
            }
        }

        public bool IsBattle()
        {
            return this._battle != null;
        }

        /// <summary>
        /// Fighting in place (battle or camp), not chasing.
        /// </summary>
        public bool IsBattleMode()
        {
            return this._battle != null && this._battle.IsBattleMode();
        }

        public PlayerController GetBattleTarget(PlayerController player)
        {
            if (this._battle == null || !this._battle.IsBattleMode()) {
                return null;
            }
            return this._battle.GetBattleTarget(player);
        }

        public Vector3 GetBattlePosition(PlayerController player)
        {
            if (this._battle == null || !this._battle.IsBattleMode()) {
                return player.MoveTarget;
            }
            return this._battle.GetBattlePosition(player);
        }

        /// <summary>
        /// A member's magazine runs low in battle: it falls back to reload.
        /// </summary>
        public void ReloadReroute(PlayerController player)
        {
            if (this._battle != null && player.FocusBattle != null) {
                player.FocusBattle.ReloadReroute();
            }
        }

        /// <summary>
        /// A member finished its reload (or weapon change) and returns to the fight.
        /// </summary>
        public void ReloadExecute(PlayerController player)
        {
            if (this._battle != null && player.FocusBattle != null) {
                player.FocusBattle.ReloadExecute();
            }
        }

        //===================================
        // questions on the main logic
        //===================================
        public bool IsBombGroup()
        {
            var bombLogic = this._logic as LogicBombBase;
            return bombLogic != null && bombLogic.GetBombData() != null;
        }

        public List<SpotCamp> GetBombCampSpots()
        {
            var bombLogic = this._logic as LogicBombBase;
            if (bombLogic == null || bombLogic.GetBombData() == null) {
                return new List<SpotCamp>();
            }
            return bombLogic.GetBombData().BombCampSpots;
        }

        public List<MatchWaypoint> GetBombSkirmishSpots()
        {
            var bombLogic = this._logic as LogicBombBase;
            if (bombLogic == null || bombLogic.GetBombData() == null) {
                return this.Team.Route.ListWaypoint;
            }
            return bombLogic.GetBombData().BombSkirmishPoint;
        }

        /// <summary>
        /// A plant group still on its way to the site.
        /// </summary>
        public bool IsPlantRoute()
        {
            var plant = this._logic as LogicPlantController;
            return plant != null && plant.IsPlantRoute();
        }

        public bool IsPlantGroup(DataBomb bombSite)
        {
            var plant = this._logic as LogicPlantController;
            return plant != null && plant.IsPlantLogic(bombSite);
        }

        /// <summary>
        /// The plant group that has reached a site (any site).
        /// </summary>
        public bool IsMainPlantGroup()
        {
            var plant = this._logic as LogicPlantController;
            return plant != null && plant.IsMainPlantLogic();
        }

        /// <summary>
        /// The plant group that has reached the given site.
        /// </summary>
        public bool IsMainPlantGroup(DataBomb bombSite)
        {
            var plant = this._logic as LogicPlantController;
            return plant != null && plant.IsMainPlantLogic(bombSite);
        }

        /// <summary>
        /// The defend group camping at the given site.
        /// </summary>
        public bool IsMainCampGroup(DataBomb bombSite)
        {
            var defend = this._logic as LogicDefendController;
            return defend != null && defend.IsMainCampLogic(bombSite);
        }

        public bool IsDefuseGroup(DataBomb bombSite)
        {
            var defuse = this._logic as LogicDefuseController;
            return defuse != null && defuse.IsDefuseLogic(bombSite);
        }

        /// <summary>
        /// The defuse group that has reached the given site.
        /// </summary>
        public bool IsMainDefuseGroup(DataBomb bombSite)
        {
            var defuse = this._logic as LogicDefuseController;
            return defuse != null && defuse.IsMainDefuseLogic(bombSite);
        }

        public PlayerController GetDefuser()
        {
            var defuse = this._logic as LogicDefuseController;
            if (defuse == null) {
                return null;
            }
            return defuse.GetDefuser();
        }

        public bool IsDefuseRush()
        {
            return this._logic is LogicDefuseRushController;
        }

        public DataBomb GetDefuseRushTarget()
        {
            var rush = this._logic as LogicDefuseRushController;
            if (rush == null) {
                return null;
            }
            return rush.BombData;
        }
    }
}
